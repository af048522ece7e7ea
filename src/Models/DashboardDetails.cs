/*
 * Pairs a display title with an integer count.
 */
namespace Truck_Planner.Models
{
    public class DashboardDetails
    {
        public string Title { get; set; }
        public int CountNo { get; set; }
    }
}
