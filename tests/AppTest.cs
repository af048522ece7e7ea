using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Android;
using Android.Widget;
using TruckApi;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Truck_Planner.Tests
{
    /// <summary>
    /// Starts as a user does: the web API stand-in on the address of strings.xml, the app launched from its launcher
    /// activity on a stand-in device with its own temporary data folder.
    /// </summary>
    public abstract class AppTest : IAsyncLifetime
    {
        protected readonly string folder = Path.Combine(Path.GetTempPath(), "truck-planner-test-" + Guid.NewGuid());
        protected Device device;
        IAsyncDisposable api;

        public Task InitializeAsync() => Task.CompletedTask;

        public async Task DisposeAsync()
        {
            if (api != null) await api.DisposeAsync();
            Directory.Delete(folder, true);
        }

        /// <summary>Starts the API (unless told not to) with the seed data, changed by the test if it likes, then launches the app.</summary>
        protected async Task Launch(Action<JsonNode> change = null, bool startApi = true)
        {
            device = new Device(Assembly.Load("Truck_Planner"), folder);
            if (startApi)
            {
                var data = JsonNode.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "data.json")));
                change?.Invoke(data);
                var file = Path.Combine(folder, "data.json");
                File.WriteAllText(file, data.ToJsonString());
                api = await TruckApiServer.Start(device.Resources.GetString(Resource.String.baseAddress), file);
            }
            device.Launch();
        }

        /// <summary>The app again on the same device data, as after a restart of the app.</summary>
        protected void Relaunch(bool network = true)
        {
            device = new Device(device.App, folder) { NetworkOn = network };
            device.Launch();
        }

        protected void SignIn(string user = "ravi", string password = "ravi@123")
        {
            device.Type("userName", user);
            device.Type("password", password);
            device.Tap("signIn");
        }

        /// <summary>Opens the add dialog and fills it in with a valid driver.</summary>
        protected void AddTruck(string number)
        {
            device.Tap("addBtnImage");
            foreach (var (id, text) in new[] { ("etTruckNumber", number), ("etDriverName", "Anil Rao"), ("etDriverLicense", "KA0520200004321"), ("etContactnumber", "+91 9123456789") })
                device.Type(id, text);
            device.Tap("btnAdd");
        }

        /// <summary>Taps a truck row and changes its number in the dialog.</summary>
        protected void EditTruck(int row, string number)
        {
            device.Tap("rootLinearLayout", row);
            device.Type("etTruckNumber", number);
            device.Tap("btnAdd");
        }

        protected List<string> Trucks => device.Rows("rootLinearLayout");

        protected string Text(string id) => device.Find<TextView>(id).Text;

        protected string Error(string id) => device.Find<TextView>(id).Error;

        protected string LastToast => device.Toasts.LastOrDefault();

        /// <summary>Opens a dashboard tile's list and a row of it.</summary>
        protected void Open(int tile, string list, int? row = null)
        {
            device.Tap("DashboardList", tile);
            if (row != null) device.Tap(list, row);
        }

        protected void AssertSignInForm()
        {
            Assert.Null(device.Crash);
            Assert.Equal("FENNELIX Truck Planner", device.Title);
            Assert.Equal("User Name", device.Find<EditText>("userName").Hint);
        }
    }
}
