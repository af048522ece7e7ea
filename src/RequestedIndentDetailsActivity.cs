/*
 * Shows one pending indent request and lets the signed-in user accept or decline it against a web
 * API. OnCreate reads the plant, date and transporter from the launching intent, loads the stored
 * account's token and user id, then fetches the full indent details and fills the truck-type and
 * vehicle fields. Accept posts the acknowledged vehicle count to AcknowledgeIndent; Decline posts
 * the indent id to DeleteIndent. Both ask for confirmation first and on success return to
 * IndentRequestActivity as a fresh task. The details object, token and user id are shared between
 * the load and both button handlers.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Linq;
using Android.App;
using Android.OS;
using Android.Widget;
using Android.Views;
using Android.Content;
using Android.Graphics;
using Truck_Planner.Models;
using Newtonsoft.Json;
using Xamarin.Auth;
using Android.Net;

namespace Truck_Planner
{
    /// <summary>
    /// Registers the screen with Android; the label here is replaced at runtime by the action bar
    /// title set in OnCreate.
    /// </summary>
    [Activity(Label = "IndentDetailsActivity", Theme = "@style/CustomTheme")]
    public class RequestedIndentDetailsActivity : Activity
    {

        /// <summary>
        /// API root read from string resources; every request URL is built by appending a relative
        /// path to it.
        /// </summary>
        private string baseAddress;
        private EditText sourceValue;
        /// <summary>
        /// Filled from the stored account in OnCreate and sent as AcknowledgedBy or CreatedBy; they
        /// stay null when no account with a user id is found.
        /// </summary>
        private string UserID, UserName;
        /// <summary>
        /// Id passed in by the launching activity; it becomes a query parameter of the details
        /// request.
        /// </summary>
        private string IndentID;
        /// <summary>
        /// Starts as an empty object and is replaced only when the details response is
        /// deserialized; both button handlers read and change its IndentInfos.
        /// </summary>
        IndentDetail indentDetail;

        EditText SourceValue, DestinationValue, DispatchDateValue, TransporterValue;
        EditText TruckTypeValue, ExpNoOfVehiclesValue, AckOnValue, AckNoOfVehiclesValue;
        Button AcceptBtn, DeclineBtn;

        /// <summary>
        /// The method is async, so everything after the awaited details request, including wiring
        /// the two buttons, runs only once that request completes or fails.
        /// </summary>
        protected override async void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);

                // Create your application here
                SetContentView(Resource.Layout.RequestedIndentDetail);

                sourceValue = FindViewById<EditText>(Resource.Id.source1);
                baseAddress = Resources.GetString(Resource.String.baseAddress);
                // When the extra is missing, the fallback text is sent as the IndentID query
                // value.
                IndentID = Intent.GetStringExtra("IndentID") ?? "Data not available";

                // Together with the Home case in OnOptionsItemSelected this makes the up arrow act
                // as back.
                ActionBar.SetHomeButtonEnabled(true);
                ActionBar.SetDisplayHomeAsUpEnabled(true);

                SourceValue = FindViewById<EditText>(Resource.Id.source1);
                DestinationValue = FindViewById<EditText>(Resource.Id.destination1);
                DispatchDateValue = FindViewById<EditText>(Resource.Id.dispatchDate1);
                TransporterValue = FindViewById<EditText>(Resource.Id.transporter1);

                TruckTypeValue = FindViewById<EditText>(Resource.Id.truckType1);
                ExpNoOfVehiclesValue = FindViewById<EditText>(Resource.Id.expectedVehicles1);
                AckOnValue = FindViewById<EditText>(Resource.Id.ackOn1);
                AckNoOfVehiclesValue = FindViewById<EditText>(Resource.Id.ackVehicles1);
                AcceptBtn = FindViewById<Button>(Resource.Id.acceptButton1);
                DeclineBtn = FindViewById<Button>(Resource.Id.declineButton1);
                // These four values come from the intent rather than the API, so they show even if
                // the details request fails; "--" marks a missing extra.
                SourceValue.Text = Intent.GetStringExtra("SourcePlant") ?? "--";
                DestinationValue.Text = Intent.GetStringExtra("DestinationPlant") ?? "--";
                DispatchDateValue.Text = Intent.GetStringExtra("DispatchDate") ?? "--";
                TransporterValue.Text = Intent.GetStringExtra("Transporter") ?? "--";
                ActionBar.Title = "Ack. Pendings";

                indentDetail = new IndentDetail();
                // The first account stored for the app's service supplies the bearer token and
                // user fields.
                Account account = AccountStore.Create().FindAccountsForService("FENNELIXTruckManagement").FirstOrDefault();
                var token = "";
                // An account without a userId is treated as signed out: token stays empty, so
                // requests are sent with no Authorization header.
                if (account != null && !String.IsNullOrEmpty(account.Properties["userId"]))
                {
                    token = account.Properties["access_token"];
                    UserID = account.Properties["userId"];
                    UserName = account.Properties["userName"];
                }
                // GetSystemService returns Java.Lang.Object, so the cast is needed to reach
                // network state.
                ConnectivityManager cm = (ConnectivityManager)GetSystemService(Context.ConnectivityService);
                NetworkInfo activeNetwork = cm.ActiveNetworkInfo;
                try
                {
                    if (activeNetwork.IsAvailable)
                    {
                        bool isOnline = activeNetwork.IsConnected;
                        bool isWiFi = activeNetwork.Type == ConnectivityType.Wifi;
                        bool isRoaming = activeNetwork.IsRoaming;
                        // Any one of connected, Wi-Fi or roaming is enough to try the request; if
                        // none holds, the fetch is skipped silently and indentDetail keeps its
                        // empty default.
                        if (isOnline || isWiFi || isRoaming)
                        {
                            try
                            {
                                // GET with the indent id in the query string; the response body is
                                // expected to be JSON for one IndentDetail.
                                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(baseAddress + "api/Indents/GetIndentDetails?IndentID=" + IndentID);
                                request.Method = "GET";
                                request.ContentType = "application/json";
                                if (!String.IsNullOrEmpty(token))
                                {
                                    request.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                                }

                                // Awaiting here yields the UI thread, so the screen is visible
                                // while the details load.
                                using (HttpWebResponse response = (HttpWebResponse)await request.GetResponseAsync())
                                {
                                    using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                                    {
                                        string content = reader.ReadToEnd();
                                        // Only a body containing the indentID key is deserialized;
                                        // anything else leaves the previous indentDetail in place.
                                        if (content.Contains("indentID"))
                                        {
                                            indentDetail = JsonConvert.DeserializeObject<IndentDetail>(content);
                                        }
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Errors of the request itself are shown as a toast and loading
                                // continues with whatever indentDetail holds.
                                Toast toast = Toast.MakeText(this, ex.Message, ToastLength.Short);
                                toast.View.Background = GetDrawable(Resource.Drawable.alertdrawable);
                                toast.Show();
                            }
                        }
                    }
                }
                catch (Exception ex)
                {

                    Toast toast = Toast.MakeText(this, ex.Message, ToastLength.Short);
                    toast.View.Background = GetDrawable(Resource.Drawable.alertdrawable);
                    toast.Show();
                    // ActiveNetworkInfo is null when no network is active.
                    networkError();
                }

                // These fields come from the API response, unlike the four filled from the intent
                // above.
                TruckTypeValue.Text = indentDetail.IndentInfos.TruckType ?? "--";
                ExpNoOfVehiclesValue.Text = indentDetail.IndentInfos.ExpectedVehicle.ToString() ?? "--";
                // Acknowledgement date is always today on the device, in day/month/four-digit-year
                // form.
                AckOnValue.Text = DateTime.Now.ToString("dd/MM/yyyy");
                // Acknowledged count starts equal to the expected count, so accepting without
                // editing acknowledges all requested vehicles.
                AckNoOfVehiclesValue.Text = indentDetail.IndentInfos.ExpectedVehicle.ToString() ?? "--";

                AcceptBtn.Click += (object sender, EventArgs args) =>
                {
                   

                    // The user may edit this field before accepting; its text is read at click
                    // time, not at load.
                    var AckValue = AckNoOfVehiclesValue.Text;
                    // An empty, non-numeric or too large value becomes 0, which the range check
                    // below then rejects.
                    indentDetail.IndentInfos.AcknowledgedVehicle = int.TryParse(AckValue, out int ackCount) ? ackCount : 0;
                    // AcknowledgedBy is set before validation, so it is already on the object even
                    // when the check below rejects the count.
                    indentDetail.IndentInfos.AcknowledgedBy = UserID;

                    // Valid counts run from 1 up to ExpectedVehicle. With 5 expected: entering 6
                    // is rejected, 0 is rejected, 3 proceeds to the confirmation dialog.
                    if (indentDetail.IndentInfos.AcknowledgedVehicle > indentDetail.IndentInfos.ExpectedVehicle || indentDetail.IndentInfos.AcknowledgedVehicle <= 0)
                    {

                        Toast toast = Toast.MakeText(this, "No of vehicles must not be zero or greater than requested vehicles", ToastLength.Short);
                        toast.View.Background = GetDrawable(Resource.Drawable.alertdrawable);
                        toast.Show();
                        return;
                    }
                    
                    // Disabled while the confirmation is open or the post is running so a second
                    // tap cannot start another submission; NO, a failure or success turn it back
                    // on.
                    AcceptBtn.Enabled = false;
                    AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    {
                        AlertDialog alertDialog = alert.Create();
                        alertDialog.SetTitle("Confirmation");
                        alertDialog.SetIcon(Resource.Drawable.Question);
                        alertDialog.SetMessage("Are you sure you want to Accept the request ?");
                        // YES posts the acknowledgement; the delegate is async so the network
                        // calls do not block the dialog's UI thread.
                        alertDialog.SetButton("YES", async delegate (object e, DialogClickEventArgs s)
                        {
                            try
                            {
                                var httpRequest = (HttpWebRequest)WebRequest.Create(new System.Uri(baseAddress + "api/Indents/AcknowledgeIndent"));

                                httpRequest.ContentType = "application/json";
                                httpRequest.Method = "POST";
                                if (!String.IsNullOrEmpty(token))
                                {
                                    httpRequest.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                                }
                                // The whole IndentInfos object is sent, carrying the
                                // AcknowledgedVehicle and AcknowledgedBy values set in the click
                                // handler above.
                                string str = JsonConvert.SerializeObject(indentDetail.IndentInfos);

                                Byte[] bytes = Encoding.UTF8.GetBytes(str);

                                // The body must be fully written to the request stream before
                                // GetResponseAsync sends the request and reads the reply.
                                using (var stream = await httpRequest.GetRequestStreamAsync())
                                {
                                    stream.Write(bytes, 0, bytes.Length);
                                    stream.Close();
                                }

                                using (HttpWebResponse response = (HttpWebResponse)await httpRequest.GetResponseAsync())
                                {
                                    // HttpWebRequest raises WebException for error statuses, so
                                    // those go to the catch below; only 200 counts as success
                                    // here.
                                    if (response.StatusCode == HttpStatusCode.OK)
                                    {
                                        
                                        Toast toast = Toast.MakeText(this, "Accepted successfully", ToastLength.Short);
                                        toast.View.Background = GetDrawable(Resource.Drawable.successdrawable);
                                        toast.Show();
                                        AcceptBtn.Enabled = true;

                                        // ClearTask with NewTask starts the list as a new task and
                                        // drops the back stack, so back cannot return to this
                                        // handled request.
                                        Intent intent = new Intent(this, typeof(IndentRequestActivity)).SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                                        StartActivity(intent);
                                        this.Finish();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Re-enabling lets the user retry after a network or server error
                                // reported in the toast.
                                AcceptBtn.Enabled = true;
                                Toast toast = Toast.MakeText(this, ex.Message, ToastLength.Short);
                                toast.View.Background = GetDrawable(Resource.Drawable.alertdrawable);
                                toast.Show();

                            }

                        });
                        // NO only re-enables Accept; the entered count and indentDetail stay as
                        // they are.
                        alertDialog.SetButton2("NO", delegate (object e, DialogClickEventArgs s)
                        {
                            AcceptBtn.Enabled = true;
                        });
                        alertDialog.Show();


                    };
                    

                };

                // Decline asks for confirmation straight away; unlike Accept it has no count check
                // and disables its button only once YES is tapped.
                DeclineBtn.Click += (object sender, EventArgs args) =>
                {

                    AlertDialog.Builder alert = new AlertDialog.Builder(this);
                    {
                        AlertDialog alertDialog = alert.Create();
                        alertDialog.SetTitle("Confirmation");
                        alertDialog.SetIcon(Resource.Drawable.Question);
                        alertDialog.SetMessage("Are you sure you want to decline the request ?");
                        alertDialog.SetButton("YES", async delegate (object e, DialogClickEventArgs s)
                        {
                            try
                            {
                                DeclineBtn.Enabled = false;
                                // Only the indent id and the acting user are sent for a decline,
                                // not the full details.
                                T_IndentHeader model = new T_IndentHeader();
                                model.IndentID = indentDetail.IndentInfos.IndentID;
                                model.CreatedBy = UserID;

                                // Declining posts to the DeleteIndent endpoint with the same JSON
                                // and bearer-token handling as Accept.
                                var httpRequest = (HttpWebRequest)WebRequest.Create(new System.Uri(baseAddress + "api/Indents/DeleteIndent"));

                                httpRequest.ContentType = "application/json";
                                httpRequest.Method = "POST";
                                if (!String.IsNullOrEmpty(token))
                                {
                                    httpRequest.Headers[HttpRequestHeader.Authorization] = "Bearer " + token;
                                }
                                string str = JsonConvert.SerializeObject(model);

                                Byte[] bytes = Encoding.UTF8.GetBytes(str);

                                using (var stream = await httpRequest.GetRequestStreamAsync())
                                {
                                    stream.Write(bytes, 0, bytes.Length);
                                    stream.Close();
                                }

                                using (HttpWebResponse response = (HttpWebResponse)await httpRequest.GetResponseAsync())
                                {
                                    if (response.StatusCode == HttpStatusCode.OK)
                                    {

                                        // Success follows the same path as Accept: toast, then a
                                        // fresh task at the request list.
                                        Toast toast = Toast.MakeText(this, "Declined successfully", ToastLength.Short);
                                        toast.View.Background = GetDrawable(Resource.Drawable.successdrawable);
                                        toast.Show();
                                        AcceptBtn.Enabled = true;

                                        Intent intent = new Intent(this, typeof(IndentRequestActivity)).SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                                        StartActivity(intent);
                                        this.Finish();
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                // Turned back on so the user can try the decline again after the
                                // error shown below.
                                DeclineBtn.Enabled = true;
                                Toast toast = Toast.MakeText(this, ex.Message, ToastLength.Short);
                                toast.View.Background = GetDrawable(Resource.Drawable.alertdrawable);
                                toast.Show();

                            }

                        });
                        alertDialog.SetButton2("NO", delegate (object e, DialogClickEventArgs s)
                        {
                            DeclineBtn.Enabled = true;
                        });
                        alertDialog.Show();
                    };

                };
            }
            catch (Exception ex)
            {

                // Catches any failure not handled inside the network blocks during setup; only a
                // plain toast is shown and the activity stays open.
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
            }
            
        }
        /// <summary>
        /// HomeMenu to Logout
        /// </summary>
        /// <param name="menu"></param>
        /// <returns></returns>
        public override bool OnCreateOptionsMenu(IMenu menu)
        {
            // Create your application here
            MenuInflater.Inflate(Resource.Menu.HomeMenu, menu);
            // HomeMenu supplies the logout item handled in OnOptionsItemSelected.
            return base.OnCreateOptionsMenu(menu);
        }
        /// <summary>
        /// Logout function
        /// </summary>
        /// <param name="item"></param>
        /// <returns></returns>
        public override bool OnOptionsItemSelected(IMenuItem item)
        {
            try
            {
                // Home is the action-bar up arrow enabled in OnCreate; action_logout signs the
                // user out.
                switch (item.ItemId)
                {
                    case Android.Resource.Id.Home:
                        OnBackPressed();
                        return true;
                    case Resource.Id.action_logout:
                        // Logout deletes the same stored account OnCreate reads the token from, so
                        // later screens find no credentials.
                        Account account = AccountStore.Create().FindAccountsForService("FENNELIXTruckManagement").FirstOrDefault();
                        AccountStore.Create().Delete(account, "FENNELIXTruckManagement");
                        Intent intent = new Intent(this, typeof(MainActivity));
                        // MainActivity is started as a new task with the old stack cleared, so
                        // back cannot reach screens of the signed-out user.
                        intent.SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask | ActivityFlags.NoAnimation | ActivityFlags.ExcludeFromRecents);
                        StartActivity(intent);
                        Toast toast = Toast.MakeText(this, "Signed out successfully", ToastLength.Short);
                        toast.View.Background = GetDrawable(Resource.Drawable.successdrawable);
                        toast.Show();
                        return true;
                    default:
                        return base.OnOptionsItemSelected(item);
                }
            }
            catch (Exception ex)
            {

                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();
                // Returning false reports the item as not handled after an error.
                return false;
            }
        }
        /// <summary>
        /// Back always lands on a fresh IndentRequestActivity task, so that list is started again
        /// rather than an earlier screen being resumed.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                // The base call finishes this activity as usual; the intent below then replaces
                // the back stack.
                base.OnBackPressed();
                Intent intent = new Intent(this, typeof(IndentRequestActivity)).SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                StartActivity(intent);
                this.Finish();
            }
            catch (Exception ex)
            {
                Toast.MakeText(this, ex.Message, ToastLength.Short).Show();

            }
        }
        /// <summary>
        /// Called from OnCreate's outer network catch, which is reached when ActiveNetworkInfo is
        /// null; OK closes this screen, since without the details nothing can be acknowledged.
        /// </summary>
        public void networkError()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            {
                AlertDialog alertDialog = alert.Create();
                alertDialog.SetTitle("Connection Problem!");
                alertDialog.SetIcon(Resource.Drawable.NoInternet);
                alertDialog.SetMessage("Make sure internet connection is on");

                alertDialog.SetButton("OK", delegate (object e, DialogClickEventArgs s)
                {
                    Finish();
                });

                alertDialog.Show();
            }
        }
    }
}
