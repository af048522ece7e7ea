/*
 * Holds an access token and its metadata, together with the user's name, id and role. Every
 * property, including expires_in and the issue and expiry times, is a string, so callers must
 * parse any number or time themselves.
 */
namespace Truck_Planner.Models
{
    public class TokenResponse
    {
        public string access_token { get; set; }
        public string token_type { get; set; }
        public string expires_in { get; set; }
        public string client_id { get; set; }
        public string userName { get; set; }
        public string userId { get; set; }
        public string userRole { get; set; }
        public string issued { get; set; }
        public string expires { get; set; }
    }
}
