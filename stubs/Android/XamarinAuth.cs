// A stand-in for Xamarin.Auth's Account and AccountStore: accounts per service, kept in a file of the device's data
// folder, so a stored sign-in survives a restart of the app.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace Xamarin.Auth
{
    public class Account
    {
        public string Username { get; set; }
        public Dictionary<string, string> Properties { get; set; } = new Dictionary<string, string>();
    }

    public class AccountStore
    {
        readonly string path = Path.Combine(Android.Device.Current.DataFolder, "accounts.json");

        AccountStore() { }

        public static AccountStore Create() => new AccountStore();

        public IEnumerable<Account> FindAccountsForService(string serviceId) =>
            Load().TryGetValue(serviceId, out var accounts) ? accounts : Enumerable.Empty<Account>();

        /// <summary>Saves the account, replacing one of the same user name for that service.</summary>
        public void Save(Account account, string serviceId)
        {
            var all = Load();
            if (!all.TryGetValue(serviceId, out var accounts)) all[serviceId] = accounts = new List<Account>();
            accounts.RemoveAll(a => a.Username == account.Username);
            accounts.Add(account);
            File.WriteAllText(path, JsonSerializer.Serialize(all));
        }

        public void Delete(Account account, string serviceId)
        {
            var all = Load();
            if (all.TryGetValue(serviceId, out var accounts)) accounts.RemoveAll(a => a.Username == account.Username);
            File.WriteAllText(path, JsonSerializer.Serialize(all));
        }

        Dictionary<string, List<Account>> Load() => File.Exists(path)
            ? JsonSerializer.Deserialize<Dictionary<string, List<Account>>>(File.ReadAllText(path))
            : new Dictionary<string, List<Account>>();
    }
}
