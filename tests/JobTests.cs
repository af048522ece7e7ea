using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Threading.Tasks;
using Android.Widget;
using Truck_Planner.Adapter;
using Truck_Planner.Models;
using Xunit;

namespace Truck_Planner.Tests
{
    /// <summary>One test for each job of the app, as a user does it.</summary>
    public class JobTests : AppTest
    {
        [Fact]
        public async Task StartShowsSignInWithVersionAndAStoredAccountOpensTheDashboard()
        {
            await Launch();
            AssertSignInForm();
            Assert.Equal("Version 1.1", Text("copyright"));

            SignIn();
            Relaunch();
            Assert.Equal("ravi", device.Title);
        }

        [Fact]
        public async Task SignInOpensTheDashboardWithAWelcome()
        {
            await Launch();
            SignIn();
            Assert.Equal("ravi", device.Title);
            Assert.Equal("Welcome ravi", LastToast);
            Assert.Single(device.Stack);

            // The same on a device whose decimal separator is a comma
            device.Menu("action_logout");
            var culture = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo("fr-FR");
            try
            {
                Relaunch();
                SignIn();
                Assert.Equal("ravi", device.Title);
            }
            finally { CultureInfo.CurrentCulture = culture; }
        }

        [Fact]
        public async Task BackOnSignInClosesTheApp()
        {
            await Launch();
            device.Back();
            Assert.Equal("Exit successfully", LastToast);
            Assert.True(device.Closed);
        }

        [Fact]
        public async Task DashboardShowsCountsAndOpensATileWithACount()
        {
            await Launch();
            SignIn();
            Assert.Equal(new[] { "Acknowledgement-Pending | 2", "Truck Details-Pending | 1", "Declined | 1", "Performance | 0" }, device.Rows("DashboardList"));

            device.Tap("DashboardList", 3);
            Assert.Equal("No records found for Performance", LastToast);
            device.Tap("DashboardList", 0);
            Assert.Equal("Ack. Pendings", device.Title);
        }

        [Fact]
        public async Task BackOnTheDashboardAsksBeforeClosing()
        {
            await Launch();
            SignIn();
            device.Back();
            Assert.Equal("Are you sure you want to Exit?", device.Dialog.Message);
            device.Press("NO");
            Assert.Equal("ravi", device.Title);

            device.Back();
            device.Press("YES");
            Assert.True(device.Closed);
        }

        [Fact]
        public async Task SignOutFromEachScreensMenu()
        {
            await Launch();
            var screens = new (int tile, string list, int? row, string item)[]
            {
                (-1, null, null, "action_logout"), (0, "recyclerView", null, "logout"), (0, "recyclerView", 0, "action_logout"),
                (1, "indentsView", null, "Logout"), (1, "indentsView", 0, "Logout"), (2, "recyclerView", null, "logout"),
            };
            foreach (var screen in screens)
            {
                SignIn();
                if (screen.tile >= 0) Open(screen.tile, screen.list, screen.row);
                device.Menu(screen.item);
                AssertSignInForm();
                Assert.Single(device.Stack);
                Assert.Equal("Signed out successfully", LastToast);
                Relaunch();
                AssertSignInForm();
            }
        }

        [Fact]
        public async Task AcknowledgementPendingListOpensARowAndReturnsToTheDashboard()
        {
            await Launch();
            SignIn();
            Open(0, "recyclerView");
            Assert.Equal(new[] { "5001 | Pune Plant to Mumbai Depot | 3 number of truck | Container 20 ft | 20/12/2026", "5002 | Nashik Plant to Nagpur Depot | 2 number of truck | Open Body | 22/12/2026" },
                device.Rows("recyclerView"));

            device.Tap("recyclerView", 1);
            Assert.Equal("Nashik Plant", Text("source1"));
            device.Back();
            device.Back();
            Assert.Equal("ravi", device.Title);
            Open(0, "recyclerView");
            device.Up();
            Assert.Equal("ravi", device.Title);
            Assert.Single(device.Stack);
        }

        [Fact]
        public async Task AcceptingAnIndentMovesItToTruckDetails()
        {
            await Launch();
            SignIn();
            Open(0, "recyclerView", 0);
            Assert.Equal(new[] { "Pune Plant", "Mumbai Depot", "20/12/2026", "Swift Road Carriers", "Container 20 ft", "3", "3" },
                new[] { "source1", "destination1", "dispatchDate1", "transporter1", "truckType1", "expectedVehicles1", "ackVehicles1" }.Select(Text));

            device.Type("ackVehicles1", "2");
            device.Tap("acceptButton1");
            Assert.Equal("Are you sure you want to Accept the request ?", device.Dialog.Message);
            device.Press("YES");
            Assert.Equal("Accepted successfully", LastToast);
            Assert.Equal("Ack. Pendings", device.Title);
            Assert.DoesNotContain(device.Rows("recyclerView"), r => r.StartsWith("5001"));

            device.Up();
            Open(1, "indentsView");
            Assert.Contains(device.Rows("indentsView"), r => r.StartsWith("5001"));
        }

        [Fact]
        public async Task DecliningAnIndentMovesItToTheDeclinedList()
        {
            await Launch();
            SignIn();
            Open(0, "recyclerView", 1);
            device.Tap("declineButton1");
            Assert.Equal("Are you sure you want to decline the request ?", device.Dialog.Message);
            device.Press("YES");
            Assert.Equal("Declined successfully", LastToast);
            Assert.DoesNotContain(device.Rows("recyclerView"), r => r.StartsWith("5002"));

            device.Up();
            Open(2, "recyclerView");
            Assert.Contains(device.Rows("recyclerView"), r => r.StartsWith("5002"));
        }

        [Fact]
        public async Task TruckDetailsPendingListOpensItsIndent()
        {
            await Launch();
            SignIn();
            Open(1, "indentsView");
            Assert.Equal(new[] { "5003 | Pune Plant to Goa Depot | 3 number of truck | Trailer | 18/12/2026" }, device.Rows("indentsView"));

            device.Tap("indentsView", 0);
            Assert.Equal("Details Pending", device.Title);
            Assert.Equal("Goa Depot", Text("destinationValue"));
            Assert.Equal("2", Text("ackNoOfVehiclesValue"));
        }

        [Fact]
        public async Task EnteredTrucksAreSavedAndComeBack()
        {
            await Launch();
            SignIn();
            Open(1, "indentsView", 0);
            Assert.Equal(new[] { "MH 12 AB 1234" }, Trucks);

            device.Tap("rootLinearLayout", 0);
            Assert.Equal("Suresh Patil", Text("etDriverName"));
            device.Type("etTruckNumber", "mh 12 ab 5678");
            device.Tap("btnAdd");
            Assert.Equal(new[] { "MH 12 AB 5678" }, Trucks);
            device.Tap("submitBtn");
            device.Press("YES");
            Assert.Equal("Submitted successfully", LastToast);
            device.Tap("indentsView", 0);
            Assert.Equal(new[] { "MH 12 AB 5678" }, Trucks);

            AddTruck("KA 05 MN 4321");
            Assert.Equal(new[] { "MH 12 AB 5678", "KA 05 MN 4321" }, Trucks);
            device.Tap("submitBtn");
            device.Press("YES");
            Assert.Equal(new[] { "No records found" }, device.Rows("indentsView"));
        }

        [Fact]
        public async Task DeclinedListShowsTheDateOfDecline()
        {
            await Launch();
            SignIn();
            Open(2, "recyclerView");
            Assert.Equal(new[] { "5004 | Chakan Plant to Surat Depot | 1 number of truck | Open Body | 16/12/2026 | 09/12/2026 -Date of declined" }, device.Rows("recyclerView"));
        }

        [Fact]
        public async Task TappingNoRecordsFoundRepeatsIt()
        {
            await Launch();
            SignIn("meena", "meena@123");
            Open(0, "recyclerView", 0);
            device.Tap("acceptButton1");
            device.Press("YES");
            Assert.Equal(new[] { "No records found" }, device.Rows("recyclerView"));

            device.Tap("recyclerView", 0);
            Assert.Equal("No records found", LastToast);
        }

        [Fact]
        public async Task TruckDetailsListAdapterShowsTruckAndDriver()
        {
            await Launch();
            var adapter = new TruckDetailsListAdapter(device.Top, new List<T_Indent_Description>
            {
                new T_Indent_Description { TruckID = "MH 12 AB 1234", DriverName = "Suresh Patil" },
                new T_Indent_Description { TruckID = "KA 05 MN 4321", DriverName = "Anil Rao" },
            });
            var row = adapter.GetView(1, null, null);
            Assert.Equal("KA 05 MN 4321", row.FindViewById<TextView>(Resource.Id.truck_number).Text);
            Assert.Equal("Anil Rao", row.FindViewById<TextView>(Resource.Id.driver_name).Text);
            Assert.Equal(2, adapter.Count);
        }
    }
}
