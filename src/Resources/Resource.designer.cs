// Generated the way Xamarin.Android keeps it: one constant per resource name that the app uses.
[assembly: global::Android.Runtime.ResourceDesignerAttribute("Truck_Planner.Resource", IsApplication = true)]

namespace Truck_Planner
{
    public partial class Resource
    {
        public partial class Animation
        {
            public const int animator1 = 0x7f000000;
            public const int slide_in = 0x7f000001;
        }

        public partial class Drawable
        {
            public const int acknowledged = 0x7f000002;
            public const int alertdrawable = 0x7f000003;
            public const int colorGray = 0x7f000004;
            public const int colorRaspberry = 0x7f000005;
            public const int declined = 0x7f000006;
            public const int delivered = 0x7f000007;
            public const int error = 0x7f000008;
            public const int fennelixLogo = 0x7f000009;
            public const int info = 0x7f00000a;
            public const int information = 0x7f00000b;
            public const int NoInternet = 0x7f00000c;
            public const int noInternetIcon = 0x7f00000d;
            public const int Question = 0x7f00000e;
            public const int requests = 0x7f00000f;
            public const int success = 0x7f000010;
            public const int successdrawable = 0x7f000011;
            public const int toast_background = 0x7f000012;
            public const int toast_drawable = 0x7f000013;
            public const int toast_drawable_red = 0x7f000014;
            public const int toastdesign = 0x7f000015;
            public const int toastdesign4 = 0x7f000016;
        }

        public partial class Id
        {
            public const int acceptButton1 = 0x7f000017;
            public const int ackNoOfVehiclesValue = 0x7f000018;
            public const int ackOn1 = 0x7f000019;
            public const int ackOnValue = 0x7f00001a;
            public const int ackVehicles1 = 0x7f00001b;
            public const int action_logout = 0x7f00001c;
            public const int addBtnImage = 0x7f00001d;
            public const int all_vehicles = 0x7f00001e;
            public const int btnAdd = 0x7f00001f;
            public const int btnClose = 0x7f000020;
            public const int copyright = 0x7f000021;
            public const int DashboardList = 0x7f000022;
            public const int declineButton1 = 0x7f000023;
            public const int declined_date = 0x7f000024;
            public const int destination1 = 0x7f000025;
            public const int destinationValue = 0x7f000026;
            public const int dispatchDate1 = 0x7f000027;
            public const int dispatchDateValue = 0x7f000028;
            public const int driver_name = 0x7f000029;
            public const int etContactnumber = 0x7f00002a;
            public const int etDriverLicense = 0x7f00002b;
            public const int etDriverName = 0x7f00002c;
            public const int etTruckNumber = 0x7f00002d;
            public const int expectedVehicles1 = 0x7f00002e;
            public const int expNoOfVehiclesValue = 0x7f00002f;
            public const int imgProduct = 0x7f000030;
            public const int indent_date = 0x7f000031;
            public const int indent_from_to = 0x7f000032;
            public const int indent_id = 0x7f000033;
            public const int indentsView = 0x7f000034;
            public const int Logout = 0x7f000035;
            public const int logout = 0x7f000036;
            public const int password = 0x7f000037;
            public const int progressBar1 = 0x7f000038;
            public const int recyclerView = 0x7f000039;
            public const int rootLinearLayout = 0x7f00003a;
            public const int signIn = 0x7f00003b;
            public const int source1 = 0x7f00003c;
            public const int sourceValue = 0x7f00003d;
            public const int submitBtn = 0x7f00003e;
            public const int transporter1 = 0x7f00003f;
            public const int transporterValue = 0x7f000040;
            public const int truck_number = 0x7f000041;
            public const int truck_type = 0x7f000042;
            public const int truckType1 = 0x7f000043;
            public const int truckTypeValue = 0x7f000044;
            public const int txtName = 0x7f000045;
            public const int txtSubject = 0x7f000046;
            public const int userName = 0x7f000047;
        }

        public partial class Layout
        {
            public const int AcknowledgedIndentDetails = 0x7f000048;
            public const int add_truck_details = 0x7f000049;
            public const int Dashboard = 0x7f00004a;
            public const int Dashboard_Template = 0x7f00004b;
            public const int decline_indent_item_layout = 0x7f00004c;
            public const int indent_item_layout = 0x7f00004d;
            public const int IndentAcknowledged = 0x7f00004e;
            public const int Login = 0x7f00004f;
            public const int NoRecords_Template = 0x7f000050;
            public const int RequestedIndentDetail = 0x7f000051;
            public const int truck_detail_item = 0x7f000052;
            public const int trucksection_scr = 0x7f000053;
        }

        public partial class Menu
        {
            public const int HomeMenu = 0x7f000054;
            public const int logout_menu = 0x7f000055;
            public const int mymenu = 0x7f000056;
            public const int options_menu = 0x7f000057;
        }

        public partial class String
        {
            public const int baseAddress = 0x7f000058;
            public const int version = 0x7f000059;
        }

        public partial class Style
        {
            public const int DownToUpSlideAnimation = 0x7f00005a;
        }
    }
}
