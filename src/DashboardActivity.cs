/*
 * Shows a signed-in user's dashboard with four rows: counts of indents awaiting acknowledgement,
 * indents awaiting truck details, declined indents, and a performance figure. OnCreate reads the
 * stored account for the user ID and checks connectivity. It then awaits three GET requests in
 * turn, each filling one IndentData list and its count, builds the row list, and hands it to
 * DashboardAdapter in a RecyclerView. A connectivity failure routes to networkError, whose OK
 * button closes the screen. Signing out deletes the stored account and restarts at MainActivity,
 * and Back asks for confirmation before closing the task's activities.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.Net;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System.IO;
using System.Net;
using System.Globalization;
using Xamarin.Auth;
using Truck_Planner.Models;
using Truck_Planner.Adapter;

namespace Truck_Planner
{
    [Activity(Label = "DashboardActivity", Theme = "@style/CustomTheme")]
    public class DashboardActivity : Activity
    {
        /// <summary>
        /// Root URL read from a string resource. Endpoint paths are appended straight to it with no
        /// separator, so it must end with a slash for the request URLs to form correctly.
        /// </summary>
        string baseAddress = null;
        String UserID;
        String UserName;
        double CurrentVersion;
        TextView copyright;

        RecyclerView mRecyclerView;
        RecyclerView.LayoutManager mLayoutManager;
        RecyclerView.Adapter mAdapter;
        List<DashboardDetails> mDashboardDetails;

        /// <summary>
        /// Counts shown in the dashboard rows. Each stays 0 unless its request returns a body
        /// containing indentID, and nothing in the code shown assigns PerformanceCount, so that row
        /// shows its default.
        /// </summary>
        int AckPendingCount;
        int VehPendingCount;
        int RejectedCount;
        int PerformanceCount;

        /// <summary>
        /// Deserialized results of the three requests. OnCreate creates them empty and replaces one
        /// only when its response is parsed, so a failed request leaves that list empty rather than
        /// null.
        /// </summary>
        List<IndentData> AckIndentDataList;
        List<IndentData> VehIndentDataList;
        List<IndentData> RejIndentDataList;
        /// <summary>
        /// OnCreate is async void, so each await hands control back to Android and the screen
        /// appears before the requests finish. The adapter is attached only after all three awaits
        /// complete, so the list area stays blank until then.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                SetContentView(Resource.Layout.Dashboard);
                copyright = FindViewById<TextView>(Resource.Id.copyright);
                // version must parse as a double (a dot separates its decimals on every device),
                // or the outer catch fires before the API address, lists and screen are set up.
                CurrentVersion = double.Parse(this.Resources.GetString(Resource.String.version), CultureInfo.InvariantCulture);
                copyright.Text = "Version " + CurrentVersion;
                baseAddress = this.Resources.GetString(Resource.String.baseAddress);
                AckIndentDataList = new List<IndentData>();
                VehIndentDataList = new List<IndentData>();
                RejIndentDataList = new List<IndentData>();
                // Only the first stored account for the service is read. Without one, or with an
                // empty userId, UserID and UserName stay null, and the requests go out with an
                // empty UserID query value because concatenating null yields an empty string.
                var account = AccountStore.Create().FindAccountsForService("FENNELIXTruckManagement").FirstOrDefault();
                string accessToken = "";
                if (account != null && !String.IsNullOrEmpty(account.Properties["userId"]))
                {
                    accessToken = account.Properties["access_token"];
                    UserID = account.Properties["userId"];
                    UserName = account.Properties["userName"];
                }
                ActionBar.Title = UserName;

                mRecyclerView = FindViewById<RecyclerView>(Resource.Id.DashboardList);

                mDashboardDetails = new List<DashboardDetails>();

                // ActiveNetworkInfo is null when no network is active. Reading IsAvailable on it
                // then throws, and the catch around this block turns that into the networkError
                // dialog.
                ConnectivityManager connectivityManager = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
                NetworkInfo activeNetworkInfo = connectivityManager.ActiveNetworkInfo;
                try
                {
                    if (activeNetworkInfo.IsAvailable)
                    {
                        bool isOnline = activeNetworkInfo.IsConnected;
                        bool isWiFi = activeNetworkInfo.Type == ConnectivityType.Wifi;
                        bool isRoaming = activeNetworkInfo.IsRoaming;
                        // Any one of these three flags lets the requests proceed. A connected
                        // mobile network therefore qualifies even when it is not Wi-Fi.
                        if (isOnline || isWiFi || isRoaming)
                        {
                            // Each request has its own try, so a failure shows only its message in
                            // a toast and leaves that list and count unchanged. The following
                            // requests still run, and the rows are still built.
                            try
                            {
                                var request = (HttpWebRequest)WebRequest.Create(baseAddress + "api/Indents/GetPendingIndentsByUser?UserID=" + UserID);
                                request.Method = "GET";
                                request.ContentType = "application/json";

                                var response = await request.GetResponseAsync();
                                using (var streamReader = new StreamReader(response.GetResponseStream()))
                                {
                                    var result = streamReader.ReadToEnd();
                                    // Only a body containing the text indentID is parsed. An empty
                                    // JSON array or an error body leaves the list empty and the
                                    // count at 0 without throwing.
                                    if (result.Contains("indentID"))
                                    {
                                        AckIndentDataList = JsonConvert.DeserializeObject<List<IndentData>>(result);
                                        AckPendingCount = AckIndentDataList.Count;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Toast cusToast = Toast.MakeText(this, ex.Message, ToastLength.Short);
                                cusToast.View.Background = this.GetDrawable(Resource.Drawable.colorGray);
                                cusToast.Show();
                            }

                            try
                            {
                                // Same steps as the first request, but for indents still waiting
                                // on truck details. The result fills VehIndentDataList and
                                // VehPendingCount.
                                var request = (HttpWebRequest)WebRequest.Create(baseAddress + "api/Indents/GetPendingIndentDetailByUser?UserID=" + UserID);
                                request.Method = "GET";
                                request.ContentType = "application/json";

                                var response = await request.GetResponseAsync();
                                using (var streamReader = new StreamReader(response.GetResponseStream()))
                                {
                                    var result = streamReader.ReadToEnd();
                                    if (result.Contains("indentID"))
                                    {
                                        VehIndentDataList = JsonConvert.DeserializeObject<List<IndentData>>(result);
                                        VehPendingCount = VehIndentDataList.Count;
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                Toast cusToast = Toast.MakeText(this, ex.Message, ToastLength.Short);
                                cusToast.View.Background = this.GetDrawable(Resource.Drawable.colorGray);
                                cusToast.Show();
                            }
                            try
                            {
                                // Same steps again for declined indents, filling RejIndentDataList
                                // and RejectedCount.
                                var request = (HttpWebRequest)WebRequest.Create(baseAddress + "api/Indents/GetDeclinedIndentsByUser?UserID=" + UserID);
                                request.Method = "GET";
                                request.ContentType = "application/json";

                                var response = await request.GetResponseAsync();
                                using (var streamReader = new StreamReader(response.GetResponseStream()))
                                {
                                    var result = streamReader.ReadToEnd();
                                    if (result.Contains("indentID"))
                                    {
                                        RejIndentDataList = JsonConvert.DeserializeObject<List<IndentData>>(result);
                                        RejectedCount = RejIndentDataList.Count;
                                    }
                                }
                            }
                            catch (Exception e)
                            {
                                Toast cusToast = Toast.MakeText(this, e.Message, ToastLength.Short);
                                cusToast.View.Background = this.GetDrawable(Resource.Drawable.colorGray);
                                cusToast.Show();
                            }
                            try
                            {
                                // Rows are added in this fixed order, and the adapter shows them
                                // top to bottom. For example, with 3 pending acknowledgements, 1
                                // awaiting truck details and none declined, the rows read 3, 1, 0,
                                // then the performance count.
                                mDashboardDetails.Add(new DashboardDetails { Title = "Acknowledgement-Pending", CountNo= AckPendingCount});
                                mDashboardDetails.Add(new DashboardDetails { Title = "Truck Details-Pending", CountNo = VehPendingCount });
                                mDashboardDetails.Add(new DashboardDetails { Title = "Declined", CountNo = RejectedCount });
                                mDashboardDetails.Add(new DashboardDetails { Title = "Performance", CountNo = PerformanceCount });

                            }
                            catch (Exception ex)
                            {
                                Toast cusToast = Toast.MakeText(this, ex.Message, ToastLength.Short);
                                cusToast.View.Background = this.GetDrawable(Resource.Drawable.colorGray);
                                cusToast.Show();
                            }
                        }
                        else
                        {
                            networkError();
                        }
                    }
                    else
                    {
                        networkError();
                    }
                }
                catch (Exception)
                {
                    networkError();
                }

                // Runs after the network block whatever its outcome. On a network error, the
                // adapter receives an empty row list behind the dialog.
                mLayoutManager = new LinearLayoutManager(this);
                mRecyclerView.SetLayoutManager(mLayoutManager);

                mAdapter = new DashboardAdapter(mDashboardDetails, mRecyclerView, this);
                mRecyclerView.SetAdapter(mAdapter);
            }
            catch (Exception ex)
            {
                // Catches any failure before the adapter is attached, including a version string
                // that will not parse. In that case only a toast appears and the RecyclerView
                // never receives a layout manager or adapter.
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
        }
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.logout_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                int id = item.ItemId;
                // Only the logout item is handled here. Every other menu item goes to the base
                // implementation.
                if (id == Resource.Id.action_logout)
                {
                    // Deleting the stored account means the next OnCreate finds no user. ClearTask
                    // together with NewTask empties the back stack, so Back cannot return to this
                    // dashboard after signing out.
                    var account = AccountStore.Create().FindAccountsForService("FENNELIXTruckManagement").FirstOrDefault();
                    AccountStore.Create().Delete(account, "FENNELIXTruckManagement");
                    Intent intent = new Intent(this, typeof(MainActivity));
                    intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask | ActivityFlags.NoAnimation | ActivityFlags.ExcludeFromRecents);
                    StartActivity(intent);
                    Toast cusToast = Toast.MakeText(this, "Signed out successfully", ToastLength.Short);
                    cusToast.View.Background = this.GetDrawable(Resource.Drawable.colorRaspberry);
                    cusToast.Show();
                    return true;
                }
                else
                {
                    return base.OnOptionsItemSelected(item);
                }
            }
            catch (Exception e)
            {
                Toast.MakeText(this, e.Message, ToastLength.Short).Show();
                // Returning false reports the item as unhandled after the error toast.
                return false;
            }

        }
        /// <summary>
        /// Does not call the base method, so Back never closes the screen directly. Only YES does,
        /// through FinishAffinity, which finishes this activity and those below it in the current
        /// task that share its affinity.
        /// </summary>
        public override void OnBackPressed()
        {

            try
            {
                AlertDialog.Builder alertBuilder = new AlertDialog.Builder(this);
                AlertDialog alertDialog = alertBuilder.Create();
                alertDialog.SetMessage("Are you sure you want to Exit?");
                alertDialog.SetButton("YES", (s, e) =>
                {
                    Toast cusToast = Toast.MakeText(this, "Exit successfully", ToastLength.Short);
                    cusToast.View.Background = this.GetDrawable(Resource.Drawable.colorRaspberry);
                    cusToast.Show();
                    FinishAffinity();
                });
                // NO does nothing beyond the dialog dismissing itself, which leaves the dashboard
                // as it was.
                alertDialog.SetButton2("NO", (s, e) =>
                {
                    return;
                });
                alertDialog.Show();

            }
            catch (Exception e)
            {
                Toast.MakeText(this, e.Message, ToastLength.Short).Show();
            }
        }
        /// <summary>
        /// The dialog's OK button finishes only this activity, returning to whatever lies beneath
        /// it in the back stack. The dialog remains cancelable by default, so dismissing it another
        /// way keeps the dashboard open with whatever rows it has.
        /// </summary>
        public void networkError()
        {
            AlertDialog.Builder alertBuilder = new AlertDialog.Builder(this);
            AlertDialog alertDialog = alertBuilder.Create();
            alertDialog.SetTitle("Connection Problem!");
            alertDialog.SetIcon(Resource.Drawable.information);
            alertDialog.SetMessage("Make sure internet connection is on");
            alertDialog.SetButton("OK", (s, e) =>
            {
                Finish();
            });
            alertDialog.Show();
        }
    }
}
