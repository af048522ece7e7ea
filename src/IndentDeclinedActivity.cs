/*
 * Shows the signed-in user's declined indents in a list. OnCreate takes the user ID from the first
 * stored account and checks connectivity. It then fetches the declined indents from the server and
 * binds either IndentDeclineAdapter or a single "No records found" row to the RecyclerView.
 * Network failures show a dialog whose OK button closes the screen, while request errors show a
 * toast and leave the list empty. The Home menu item goes back to the dashboard through
 * OnBackPressed, and logout deletes the stored account and restarts at MainActivity.
 */
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Net;
using Android.OS;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using Truck_Planner.Adapter;
using Truck_Planner.Models;
using Xamarin.Auth;

namespace Truck_Planner
{
    [Activity(Label = "IndentDeclinedActivity", Theme = "@style/CustomTheme")]
    public class IndentDeclinedActivity : Activity
    {
        /// <summary>
        /// Server root read from string resources. Request paths are appended to it with no
        /// separator, so it is expected to end with a slash.
        /// </summary>
        string baseAddress;
        /// <summary>
        /// Filled from the stored account and stays null when there is none, which leaves the
        /// request's UserID query value empty.
        /// </summary>
        string UserID;
        string UserName;
        RecyclerView mRecyclerView;
        RecyclerView.LayoutManager mLayoutManager;
        RecyclerView.Adapter mAdapter;
        /// <summary>
        /// Starts empty in OnCreate and is replaced only when deserialization succeeds. Its count
        /// decides which adapter is bound.
        /// </summary>
        List<IndentData> IndentDataList;
        /// <summary>
        /// Marked async so the HTTP call can be awaited. The adapter is set only after the response
        /// arrives or fails, so the list stays blank until then.
        /// </summary>
        protected async override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            // Create your application here
            SetContentView(Resource.Layout.trucksection_scr);
            ActionBar.SetHomeButtonEnabled(true);
            ActionBar.SetDisplayHomeAsUpEnabled(true);

            baseAddress = Resources.GetString(Resource.String.baseAddress);

            IEnumerable<Account> accounts = AccountStore.Create().FindAccountsForService("FENNELIXTruckManagement");
            var account = accounts.FirstOrDefault();

            string token = "";

            // Only an account with a non-empty userId fills the user fields.
            if (account != null && !string.IsNullOrEmpty(account.Properties["userId"]))
            {
                token = account.Properties["access_token"];
                UserID = account.Properties["userId"];
                UserName = account.Properties["userName"];
            }

            ActionBar.Title = "Declined";

            mRecyclerView = FindViewById<RecyclerView>(Resource.Id.recyclerView);

            IndentDataList = new List<IndentData>();

            ConnectivityManager con = (ConnectivityManager)GetSystemService(Context.ConnectivityService);

            // ActiveNetworkInfo is null when no network is active. The NullReferenceException from
            // reading it is caught by the outer handler, which shows the network dialog.
            NetworkInfo netInfo = con.ActiveNetworkInfo;
            try
            {
                if (netInfo.IsAvailable)
                {
                    // Passes when connected, and also for any Wi-Fi or roaming network even if it
                    // is not yet connected.
                    if (netInfo.IsConnected || netInfo.Type == ConnectivityType.Wifi || netInfo.IsRoaming)
                    {
                        try
                        {
                            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(baseAddress + "api/Indents/GetDeclinedIndentsByUser?UserID=" + UserID);
                            request.Method = "GET";
                            request.ContentType = "application/json";

                            using (WebResponse response = await request.GetResponseAsync())
                            using (StreamReader sr = new StreamReader(response.GetResponseStream()))
                            {
                                string result = sr.ReadToEnd();
                                // A body without the indentID key, for example an empty array
                                // "[]", is not parsed. The list then stays empty and the
                                // no-records row is shown.
                                if (result.Contains("indentID"))
                                {
                                    IndentDataList = JsonConvert.DeserializeObject<List<IndentData>>(result);
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            // Request and parse failures are reported here and then fall through
                            // to the empty-list adapter below.
                            Toast toast = Toast.MakeText(this, ex.Message, ToastLength.Short);
                            toast.View.Background = this.GetDrawable(Resource.Drawable.error);
                            toast.Show();
                        }
                    }else
                        networkError();
                }else
                    networkError();
            }
            catch (Exception)
            {
                networkError();
            }
            // Runs on every path, even after the network dialog is shown, because the dialog does
            // not block. The screen closes only when OK is pressed.
            mLayoutManager = new LinearLayoutManager(this);
            mRecyclerView.SetLayoutManager(mLayoutManager);
            if (IndentDataList.Count > 0)
            {
                mAdapter = new IndentDeclineAdapter(IndentDataList, mRecyclerView, this);
            }else
            {
                mAdapter = new NoRecordsAdapter(new List<string> { "No records found"}, mRecyclerView, this);
            }
            mRecyclerView.SetAdapter(mAdapter);
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.mymenu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            int id = item.ItemId;
            switch (id)
            {
                case Android.Resource.Id.Home:
                    // The Up arrow reuses the back handling, so both lead to the dashboard.
                    OnBackPressed();
                    return true;
                case Resource.Id.logout:
                    IEnumerable<Account> accounts = AccountStore.Create().FindAccountsForService("FENNELIXTruckManagement");
                    var account = accounts.FirstOrDefault();

                    // Removing the first stored account for the service is what signs the user
                    // out.
                    AccountStore.Create().Delete(account, "FENNELIXTruckManagement");

                    var intent = new Intent(this, typeof(MainActivity));
                    // ClearTask with NewTask drops this activity and the rest of the task, so back
                    // cannot return to signed-in screens. ExcludeFromRecents keeps the new task
                    // out of the recents list.
                    intent.SetFlags(ActivityFlags.NewTask | ActivityFlags.ClearTask | ActivityFlags.NoAnimation | ActivityFlags.ExcludeFromRecents);
                    StartActivity(intent);
                    Toast toast = Toast.MakeText(this, "Signed out successfully", ToastLength.Short);
                    toast.View.Background = this.GetDrawable(Resource.Drawable.success);
                    toast.Show();
                    return true;
            }
            return base.OnOptionsItemSelected(item);
        }

        /// <summary>
        /// Returns true only when certificate validation reported no SSL policy errors.
        /// </summary>
        public bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        public override void OnBackPressed()
        {
            base.OnBackPressed();
            // base.OnBackPressed already finishes this activity. The dashboard is then started in
            // a cleared task, so it becomes the only screen left.
            Intent intent = new Intent(this, typeof(DashboardActivity)).SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
            StartActivity(intent);
            Finish();
        }

        public void networkError()
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            AlertDialog alert = builder.Create();
            alert.SetTitle("Connection Problem!");
            alert.SetIcon(Resource.Drawable.info);
            alert.SetMessage("Make sure internet connection is on");
            // OK finishes this activity; the return inside the lambda has no further effect.
            alert.SetButton("OK", (c, ev) =>
            {
                Finish();
                return;
            });
            alert.Show();
        }

    }
}
