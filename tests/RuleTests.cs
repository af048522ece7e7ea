using System.Linq;
using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

namespace Truck_Planner.Tests
{
    /// <summary>The rules and error paths that the jobs rest on.</summary>
    public class RuleTests : AppTest
    {
        const string Download = "Please download latest version";

        [Fact]
        public async Task AnOlderAllowedVersionWarnsThenLetsIn()
        {
            await Launch(data => data["latestVersion"] = 1.2);
            Assert.Equal(Download, device.Dialog.Message);
            device.Press("OK");
            SignIn();
            Assert.Equal("ravi", device.Title);

            Relaunch();
            Assert.Equal(Download, device.Dialog.Message);
            device.Press("OK");
            Assert.Equal("ravi", device.Title);
        }

        [Fact]
        public async Task ATooOldVersionIsRefused()
        {
            await Launch(data => { data["latestVersion"] = 1.3; data["minimumVersion"] = 1.2; });
            Assert.Equal(Download, LastToast);
            SignIn();
            Assert.Equal(new[] { Download, Download }, device.Toasts);
            AssertSignInForm();
        }

        [Fact]
        public async Task NoNetworkOrNoApiIsReported()
        {
            await Launch(startApi: false);
            Assert.Contains("refused", LastToast);
            AssertSignInForm();
            SignIn();
            Assert.Equal("Connection Problem!", device.Dialog.Title);

            Relaunch(network: false);
            Assert.Equal("Connection Problem!", device.Dialog.Title);
            Assert.Equal("Make sure internet connection is on", device.Dialog.Message);
        }

        [Fact]
        public async Task SignInChecksItsFieldsAndTheServersAnswer()
        {
            await Launch();
            device.Tap("signIn");
            Assert.Equal("Please fill user name", Error("userName"));
            device.Type("userName", "ravi");
            device.Go("password");
            Assert.Equal("Please fill user password", Error("password"));

            SignIn("ravi", "wrong");
            Assert.Contains("400", LastToast);
            SignIn("arjun", "arjun@123");
            Assert.Equal("Only transporter and sub-transporter have access", LastToast);
            AssertSignInForm();
            Assert.True(device.Find<Android.Widget.Button>("signIn").Enabled);

            SignIn("meena", "meena@123");
            Assert.Equal("meena", device.Title);
        }

        [Fact]
        public async Task TheAcceptedCountMustBeFromOneToExpected()
        {
            await Launch();
            SignIn();
            Open(0, "recyclerView", 0);
            foreach (var count in new[] { "0", "4", "abc" })
            {
                device.Type("ackVehicles1", count);
                device.Tap("acceptButton1");
                Assert.Equal("No of vehicles must not be zero or greater than requested vehicles", LastToast);
                Assert.Null(device.Dialog);
            }
            device.Type("ackVehicles1", "3");
            device.Tap("acceptButton1");
            device.Press("NO");
            Assert.True(device.Find<Android.Widget.Button>("acceptButton1").Enabled);
        }

        [Fact]
        public async Task TheTruckDialogChecksEachField()
        {
            await Launch(data => data["indentDescriptions"] = new JsonArray());
            SignIn();
            Open(1, "indentsView", 0);
            device.Tap("addBtnImage");
            var cases = new[]
            {
                ("etTruckNumber", "", "Please fill Truck Number"),
                ("etTruckNumber", "MH12AB1234", "Please fill valid Truck Number"),
                ("etDriverName", "John2", "Please fill valid Driver Name"),
                ("etDriverLicense", "", "Please fill Driver License"),
                ("etContactnumber", "5876543210", "Please fill valid Contact Number"),
            };
            var good = new[] { ("etTruckNumber", "MH 12 AB 1234"), ("etDriverName", "O'Brien-Smith"), ("etDriverLicense", "L-1"), ("etContactnumber", "09876543210") };
            foreach (var (field, value, error) in cases)
            {
                foreach (var (id, text) in good) device.Type(id, id == field ? value : text);
                device.Tap("btnAdd");
                Assert.Equal(error, Error(field));
                Assert.Empty(Trucks);
            }
        }

        [Fact]
        public async Task TrucksAreUniqueAndNoMoreThanAcknowledged()
        {
            await Launch();
            SignIn();
            Open(1, "indentsView", 0);
            AddTruck("mh 12 ab 1234");
            Assert.Equal("mh 12 ab 1234 already exists", LastToast);
            AddTruck("KA 05 MN 4321");
            device.Tap("addBtnImage");
            Assert.Equal("No more Truck Detail is needed", LastToast);
            Assert.Null(device.Fragment);

            EditTruck(0, "ka 05 mn 4321");
            Assert.Equal("ka 05 mn 4321 already exists", LastToast);
            Assert.Equal(new[] { "MH 12 AB 1234", "KA 05 MN 4321" }, Trucks);

            // Each edit replaces the tapped row
            EditTruck(0, "MH 12 AB 5678");
            EditTruck(1, "MH 12 AB 9999");
            Assert.Equal(new[] { "KA 05 MN 4321", "MH 12 AB 9999" }, Trucks);
        }

        [Fact]
        public async Task SubmitNeedsATruck()
        {
            await Launch(data => data["indentDescriptions"] = new JsonArray());
            SignIn();
            Open(1, "indentsView", 0);
            device.Tap("submitBtn");
            Assert.Equal("No of vehicles must not be zero or greater than acknowledged vehicles", LastToast);
            Assert.Null(device.Dialog);
        }
    }
}
