/*
 * Fetches the signed-in user's pending indents and shows them in a RecyclerView. OnCreate reads
 * the user id from the stored account, requests the list when the network is up, and picks
 * IndentAcknowledgedAdapter or NoRecordsAdapter depending on whether any indent came back.
 * Connection problems show networkError, whose OK finishes the activity. The options menu and Back
 * lead to sign-out or the dashboard.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Support.V7.Widget;
using Truck_Planner.Adapter;
using System;
using System.Net;
using System.IO;
using System.Text;
using Truck_Planner.Models;
using Newtonsoft.Json;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Net.Security;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Xamarin.Auth;
using System.Linq;
using Android.Graphics;
using Android.Net;

namespace Truck_Planner
{
    /// <summary>
    /// Lists the signed-in user's indents whose truck details are pending. When none come back, it
    /// shows a single "No records found" row.
    /// </summary>
    [Activity(Label = "IndentAcknowledgedActivity", Theme = "@style/CustomTheme")]
    public class IndentAcknowledgedActivity : Activity
    {
        string baseAddress;
        private string UserID;
        private string UserName;

        private RecyclerView mRecyclerView;
        private RecyclerView.LayoutManager mLayoutManager;
        private RecyclerView.Adapter mAdapter;
        private List<IndentData> IndentDataList;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Create your application here

                SetContentView(Resource.Layout.IndentAcknowledged);

                ActionBar.SetHomeButtonEnabled(true);
                ActionBar.SetDisplayHomeAsUpEnabled(true);

                baseAddress = Resources.GetString(Resource.String.baseAddress);

                //Let's get some data
                var account = AccountStore.Create().FindAccountsForService("FENNELIXTruckManagement").FirstOrDefault();
                string accessToken = "";
                // UserID stays null when no account with a userId is stored, and the request below
                // then sends an empty UserID value.
                if (account != null && !string.IsNullOrEmpty(account.Properties["userId"]))
                {
                    accessToken = account.Properties["access_token"];
                    UserID = account.Properties["userId"];
                    UserName = account.Properties["userName"];
                }

                ActionBar.Title = "Details Pending";
                mRecyclerView = FindViewById<RecyclerView>(Resource.Id.indentsView);
                IndentDataList = new List<IndentData>();

                ConnectivityManager cm = (ConnectivityManager)GetSystemService(ConnectivityService);
                NetworkInfo activeNetwork = cm.ActiveNetworkInfo;

                try
                {
                    // A null ActiveNetworkInfo throws here and lands in the catch below, which
                    // also shows networkError.
                    if (activeNetwork.IsAvailable)
                    {
                        bool isOnline = activeNetwork.IsConnected;
                        bool isWifi = activeNetwork.Type == ConnectivityType.Wifi;
                        bool isRoaming = activeNetwork.IsRoaming;

                        // A network that is available but is neither connected, Wi-Fi nor roaming
                        // gets the same dialog as having no network.
                        if (isOnline || isWifi || isRoaming)
                        {
                            try
                            {
                                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(baseAddress + "api/Indents/GetPendingIndentDetailByUser?UserID=" + UserID);
                                httpRequest.Method = "GET";

                                httpRequest.ContentType = "application/json";

                                HttpWebResponse httpResponse = (HttpWebResponse)await httpRequest.GetResponseAsync();
                                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                                {
                                    string rawJson = streamReader.ReadToEnd();
                                    // Only a body containing the "indentID" key text is
                                    // deserialized; anything else leaves IndentDataList empty.
                                    if (rawJson.Contains("indentID"))
                                    {
                                        IndentDataList = JsonConvert.DeserializeObject<List<IndentData>>(rawJson);
                                    }
                                }

                            }
                            catch (Exception err)
                            {
                                // Request failures show a toast only, not the connection dialog,
                                // and the page still builds with an empty list.
                                Toast toast = Toast.MakeText(this, err.Message, ToastLength.Short);
                                toast.View.Background = GetDrawable(Resource.Drawable.toast_drawable_red);
                                toast.Show();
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
               
                // This runs even after networkError, because the dialog doesn't block; the list is
                // built behind it.
                mLayoutManager = new LinearLayoutManager(this);
                mRecyclerView.SetLayoutManager(mLayoutManager);

                // Example: a reply of two indents gives two rows from IndentAcknowledgedAdapter,
                // while an empty or skipped fetch gives the single-row NoRecordsAdapter.
                if (IndentDataList.Count > 0)
                {
                    mAdapter = new IndentAcknowledgedAdapter(IndentDataList, mRecyclerView, this);
                }
                else
                {
                    mAdapter = new NoRecordsAdapter(new List<string>{ "No records found" }, mRecyclerView, this);
                }

                mRecyclerView.SetAdapter(mAdapter);

            }
            catch (Exception err)
            {
                Toast.MakeText(this, err.Message, ToastLength.Short).Show();
            }
        }

        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            MenuInflater.Inflate(Resource.Menu.options_menu, menu);
            return base.OnCreateOptionsMenu(menu);
        }

        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                int id = item.ItemId;
                if (id == Android.Resource.Id.Home)
                {
                    OnBackPressed();
                    return true;
                }
                if (id == Resource.Id.Logout)
                {
                    // Sign-out deletes the stored account and opens MainActivity on a cleared task
                    // that is kept out of recents.
                    var account = AccountStore.Create().FindAccountsForService("FENNELIXTruckManagement").FirstOrDefault();
                    AccountStore.Create().Delete(account, "FENNELIXTruckManagement");
                    var mainIntent = new Intent(this, typeof(MainActivity));
                    mainIntent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.ExcludeFromRecents | ActivityFlags.NoAnimation | ActivityFlags.NewTask);
                    this.StartActivity(mainIntent);
                    Toast toast = Toast.MakeText(this, "Signed out successfully", ToastLength.Short);
                    toast.View.Background = GetDrawable(Resource.Drawable.toast_drawable);
                    toast.Show();
                    return true;
                }

                return base.OnOptionsItemSelected(item);
            }
            catch (Exception err)
            {
                Toast.MakeText(this, err.Message, ToastLength.Short).Show();
                return false;
            }
        }

        public override void OnBackPressed()
        {
            try
            {
                base.OnBackPressed();
                // Back goes to DashboardActivity on a cleared task, not to whatever screen opened
                // this one.
                Intent intent = new Intent(this, typeof(DashboardActivity)).SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask); //Dashboard Activity
                StartActivity(intent);
                this.Finish();
            }
            catch (Exception err)
            {
                Toast.MakeText(this, err.Message, ToastLength.Short).Show();
            }
        }

        public void networkError()
        {
            AlertDialog.Builder builder = new AlertDialog.Builder(this);
            AlertDialog alert = builder.Create();
            alert.SetTitle("Connection Problem!");
            alert.SetIcon(Resource.Drawable.noInternetIcon);
            alert.SetMessage("Make sure internet connection is on");
            // OK closes the activity; nothing retries the fetch.
            alert.SetButton("OK", (e, s) =>
            {
                this.Finish();
                return;
            });
            alert.Show();
        }
    }
}
