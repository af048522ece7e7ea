/*
 * Shows one acknowledged indent, loads its truck rows from the server, and lets the user add, edit
 * and submit truck details for it. OnCreate fills the header fields from the launching intent's
 * extras, fetches the indent by IndentID, and adds one clickable TextView per truck to
 * RootLinearLayout. indent_DescriptionList and those row views are kept in step. Both the add icon
 * and a row tap open TruckDetailsDialogFragment, and its result goes to
 * TruckDetailsDialogFragment_mAddDetailsComplete. The Selected* fields carry which row is being
 * edited from the tap to that handler, so they must be set before the dialog opens. Submit posts
 * the whole list and returns to IndentAcknowledgedActivity.
 */
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Newtonsoft.Json;
using Truck_Planner.Models;
using Truck_Planner.Adapter;
using System;
using System.Net;
using System.IO;
using System.Text;
using System.Collections.Generic;
using Android.Graphics.Drawables;
using Android.Graphics;
using Xamarin.Auth;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using Android.Support.V4.View;
using Android.Text;
using Android.Util;
using Java.Util;
using static Android.App.DatePickerDialog;
using Android.Accounts;
using Android.Support.V4.Content;
using Android.Net;

namespace Truck_Planner
{
    [Activity(Label = "AcknowledgedIndentDetailsActivity", Theme = "@style/CustomTheme")]
    public class AcknowledgedIndentDetailsActivity : Activity
    {
        string baseAddress;
        EditText sourceValue;
        private string UserID;
        private string UserName;
        private string IndentID;

        IndentDetail indentDetail;
        private EditText SourceValue;
        private EditText DestinationValue;
        private EditText DispatchDateValue;
        private EditText TransporterValue;
        private EditText TruckTypeValue;
        private EditText ExpNoOfVehiclesValue;
        private EditText AckOnValue;
        private EditText AckNoOfVehiclesValue;

        private Button SubmitBtn;
        private ImageView AddBtnImage;
        private LinearLayout RootLinearLayout;

        /// <summary>
        /// Trucks entered for this indent, in display order. It is the body posted on submit, and
        /// its Count is checked against AcknowledgedVehicle both when adding and when submitting.
        /// </summary>
        private List<T_Indent_Description> indent_DescriptionList;

        //temp variables
        private string SelectedTruckNumber;
        /// <summary>
        /// Server id of the row being edited, or 0 for a new truck. It is copied onto the dialog's
        /// result before that result is stored.
        /// </summary>
        private int SelectedIndent_DescriptionID;
        /// <summary>
        /// Generated view Id of the tapped row, used to find and remove that TextView when its edit
        /// comes back.
        /// </summary>
        private int SelectedTextViewID;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            try
            {
                base.OnCreate(savedInstanceState);
                // Create your application here
                SetContentView(Resource.Layout.AcknowledgedIndentDetails);

                sourceValue = FindViewById<EditText>(Resource.Id.sourceValue);

                baseAddress = Resources.GetString(Resource.String.baseAddress);

                // Used as it stands in the GET query, and parsed with int.Parse when the add
                // dialog opens.
                IndentID = Intent.GetStringExtra("IndentID") ?? "Data not available";

                ActionBar.SetHomeButtonEnabled(true);
                ActionBar.SetDisplayHomeAsUpEnabled(true);

                RootLinearLayout = FindViewById<LinearLayout>(Resource.Id.rootLinearLayout);

                SourceValue = FindViewById<EditText>(Resource.Id.sourceValue);
                DestinationValue = FindViewById<EditText>(Resource.Id.destinationValue);
                DispatchDateValue = FindViewById<EditText>(Resource.Id.dispatchDateValue);
                TransporterValue = FindViewById<EditText>(Resource.Id.transporterValue);
                TruckTypeValue = FindViewById<EditText>(Resource.Id.truckTypeValue);
                ExpNoOfVehiclesValue = FindViewById<EditText>(Resource.Id.expNoOfVehiclesValue);
                AckOnValue = FindViewById<EditText>(Resource.Id.ackOnValue);
                AckNoOfVehiclesValue = FindViewById<EditText>(Resource.Id.ackNoOfVehiclesValue);

                SubmitBtn = FindViewById<Button>(Resource.Id.submitBtn);
                AddBtnImage = FindViewById<ImageView>(Resource.Id.addBtnImage);

                SourceValue.Text = Intent.GetStringExtra("SourcePlant") ?? "--";
                DestinationValue.Text = Intent.GetStringExtra("DestinationPlant") ?? "--";
                DispatchDateValue.Text = Intent.GetStringExtra("DispatchDate") ?? "--";
                TransporterValue.Text = Intent.GetStringExtra("Transporter") ?? "--";
                ActionBar.Title = "Details Pending";

                // indentDetail stays this empty instance unless a response containing "indentID"
                // is deserialized below. The list starts empty either way.
                indentDetail = new IndentDetail();
                indent_DescriptionList = new List<T_Indent_Description>();

                //Let's get some data
                var account = AccountStore.Create().FindAccountsForService("FENNELIXTruckManagement").FirstOrDefault();
                string accessToken = "";
                // Credentials are copied only when a stored account has a non-empty userId;
                // otherwise UserID and UserName stay null.
                if (account != null && !string.IsNullOrEmpty(account.Properties["userId"]))
                {
                    accessToken = account.Properties["access_token"];
                    UserID = account.Properties["userId"];
                    UserName = account.Properties["userName"];
                }

                ConnectivityManager cm = (ConnectivityManager)GetSystemService(ConnectivityService);
                NetworkInfo activeNetwork = cm.ActiveNetworkInfo;

                try
                {
                    // With no active network, ActiveNetworkInfo is null. The
                    // NullReferenceException is caught below, which shows the connection dialog.
                    if (activeNetwork.IsAvailable)
                    {
                        bool isOnline = activeNetwork.IsConnected;
                        bool isWifi = activeNetwork.Type == ConnectivityType.Wifi;
                        bool isRoaming = activeNetwork.IsRoaming;

                        // The request is made when the network is connected, is Wi-Fi or is
                        // roaming. If none of these holds, or IsAvailable is false, nothing is
                        // fetched and no dialog is shown.
                        if (isOnline || isWifi || isRoaming)
                        {
                            try
                            {
                                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(baseAddress + "api/Indents/GetIndentDetails?IndentID=" + IndentID);
                                httpRequest.Method = "GET";

                                httpRequest.ContentType = "application/json";

                                using (HttpWebResponse httpResponse = (HttpWebResponse)await httpRequest.GetResponseAsync())
                                using (var streamReader = new StreamReader(httpResponse.GetResponseStream()))
                                {
                                    string rawJson = streamReader.ReadToEnd();
                                    // Deserializes only when the body contains the "indentID" key
                                    // text; any other body leaves indentDetail and the list as
                                    // created above.
                                    if (rawJson.Contains("indentID"))
                                    {
                                        indentDetail = JsonConvert.DeserializeObject<IndentDetail >(rawJson);
                                        if(indentDetail.IndentDescription.Count > 0)
                                        {
                                            // Each server row is both stored in the list and given
                                            // a view, so the list and RootLinearLayout start with
                                            // the same trucks.
                                            foreach (T_Indent_Description indentDescriptionInfo in indentDetail.IndentDescription)
                                            {
                                                // Each row gets a generated Id of its own.
                                                indent_DescriptionList.Add(indentDescriptionInfo);
                                                RootLinearLayout.AddView(AddTextView(indentDescriptionInfo));
                                            }
                                        }
                                        
                                    }
                                }
                            }
                            catch(Exception err)
                            {
                                // Request or parse failures show only a toast; the connection
                                // dialog comes only from the outer catch.
                                Toast toast = Toast.MakeText(this, err.Message, ToastLength.Short);
                                toast.View.Background = GetDrawable(Resource.Drawable.toast_drawable_red);
                                toast.Show();
                            }
                        }
                    }
                }
                catch (Exception err)
                {
                    // Reached when ActiveNetworkInfo is null, among other failures. Both the toast
                    // and the networkError dialog show, and OK on that dialog finishes the
                    // activity.
                    Toast toast = Toast.MakeText(this, err.Message, ToastLength.Short);
                    toast.View.Background = GetDrawable(Resource.Drawable.toast_drawable_red);
                    toast.Show();
                    networkError();
                }

                TruckTypeValue.Text = indentDetail.IndentInfos.TruckType ?? "--";
                ExpNoOfVehiclesValue.Text = indentDetail.IndentInfos.ExpectedVehicle.ToString() ?? "--";
                // AcknowledgedOn is nullable. A value prints day first, then month, then the
                // four-digit year, and a missing value prints "--".
                AckOnValue.Text = indentDetail.IndentInfos.AcknowledgedOn.HasValue? indentDetail.IndentInfos.AcknowledgedOn.Value.ToString("dd/MM/yyyy") : "--";
                AckNoOfVehiclesValue.Text = indentDetail.IndentInfos.AcknowledgedVehicle.ToString() ?? "--";

                SubmitBtn.Click += (sender, args) =>
                {
                    // Example: with AcknowledgedVehicle 3, submitting 0 or 4 trucks shows this
                    // toast, while 1 to 3 trucks go on to the confirmation.
                    if (indent_DescriptionList.Count == 0 || indent_DescriptionList.Count > indentDetail.IndentInfos.AcknowledgedVehicle)
                    {
                        Toast toast = Toast.MakeText(this, "No of vehicles must not be zero or greater than acknowledged vehicles", ToastLength.Short);
                        toast.View.Background = GetDrawable(Resource.Drawable.toast_drawable_red);
                        toast.Show();
                    }
                    else
                    {
                        // Disabled until the dialog is answered or the post ends, so further taps
                        // can't open a second confirmation. NO, a caught exception and an OK
                        // response each enable it again.
                        SubmitBtn.Enabled = false;
                        AlertDialog.Builder alert = new AlertDialog.Builder(this);
                        AlertDialog alertDialog = alert.Create();
                        alertDialog.SetTitle("Confirmation");
                        alertDialog.SetIcon(Resource.Drawable.fennelixLogo);
                        alertDialog.SetMessage("Are you sure you want to submit ?");
                        alertDialog.SetButton("YES", async delegate
                        {
                            try
                            {
                                HttpWebRequest httpRequest = (HttpWebRequest)WebRequest.Create(new System.Uri(baseAddress + "api/Indents/SaveIndentDetails"));
                                httpRequest.ContentType = "application/json";
                                httpRequest.Method = "POST";

                                // The whole list is sent, server rows and new ones alike. New
                                // trucks carry T_Indent_DescriptionID 0, and edited ones keep the
                                // id of the row they replaced.
                                string data = JsonConvert.SerializeObject(indent_DescriptionList);

                                var bytes = Encoding.UTF8.GetBytes(data);

                                // The body is written first; GetResponseAsync then sends the
                                // request and awaits the reply.
                                using (Stream s = await httpRequest.GetRequestStreamAsync())
                                {
                                    s.Write(bytes, 0, bytes.Length);
                                    s.Close();
                                }

                                using (HttpWebResponse httpResponse = (HttpWebResponse)await httpRequest.GetResponseAsync())
                                {
                                    if (httpResponse.StatusCode == HttpStatusCode.OK)
                                    {
                                        Toast toast = Toast.MakeText(this, "Submitted successfully", ToastLength.Short);
                                        toast.View.Background = GetDrawable(Resource.Drawable.toast_drawable);
                                        toast.Show();
                                        SubmitBtn.Enabled = true;

                                        // ClearTask with NewTask starts the list on a fresh task,
                                        // so it loads its data again and Back can't return here.
                                        Intent intent = new Intent(this, typeof(IndentAcknowledgedActivity)).SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask); // Indent Acknowledged Activity
                                        StartActivity(intent);
                                        Finish();
                                    }
                                }

                            }
                            catch (Exception err)
                            {
                                SubmitBtn.Enabled = true;
                                Toast toast = Toast.MakeText(this, err.Message, ToastLength.Short);
                                toast.View.Background = GetDrawable(Resource.Drawable.toast_drawable_red);
                                toast.Show();
                            }
                        });
                        alertDialog.SetButton2("NO", (e, s) => {
                            SubmitBtn.Enabled = true;
                        return; });
                        alertDialog.Show();
                    }
                };

                AddBtnImage.Click += (sender, args) =>
                {
                    // Clickable is turned off while the dialog is opened and turned back on right
                    // after Show, so the guard covers only this handler's run.
                    AddBtnImage.Clickable = false;
                    // Clearing the selection makes the dialog's result count as a new truck with
                    // id 0, not as an edit of the last tapped row.
                    SelectedTruckNumber = null;
                    SelectedIndent_DescriptionID = 0;
                    // Example: with AcknowledgedVehicle 2 and two trucks listed, the dialog does
                    // not open and the toast below shows.
                    if (indent_DescriptionList.Count < indentDetail.IndentInfos.AcknowledgedVehicle)
                    {
                        var transaction = FragmentManager.BeginTransaction();
                        var dialogFragment = new TruckDetailsDialogFragment(int.Parse(IndentID), this);
                        dialogFragment.Show(transaction, "dialog fragment");
                        AddBtnImage.Clickable = true;
                        // The handler is attached to this dialog instance and runs when the dialog
                        // reports its result, after Show has returned.
                        dialogFragment.mAddDetailsComplete += TruckDetailsDialogFragment_mAddDetailsComplete;
                    }
                    else
                    {
                        Toast toast = Toast.MakeText(this, "No more Truck Detail is needed", ToastLength.Short);
                        toast.View.Background = GetDrawable(Resource.Drawable.toast_drawable_red);
                        toast.Show();
                        AddBtnImage.Clickable = true;
                    }
                };
            }
            catch (Exception err)
            {
                Toast.MakeText(this, err.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Handles the add/edit dialog result. For an edit, the old entry and row are removed
        /// first, unless another row holds the new number. The duplicate check then runs against
        /// the remaining trucks, so saving an unchanged number passes.
        /// </summary>
        private void TruckDetailsDialogFragment_mAddDetailsComplete(object sender, OnAddDetailsEventArgs e)
        {
            try{
                //Add text view dynamically if truck number does not exist
                if (SelectedTruckNumber != null && (e.t_Indent_Description.TruckID.ToUpper().Equals(SelectedTruckNumber.ToUpper()) || !indent_DescriptionList.Exists(tr => tr.TruckID.ToUpper().Equals(e.t_Indent_Description.TruckID.ToUpper())))) //Editing TruckDetail
                {
                    // Finds the old entry by the number the row was tapped with, ignoring case.
                    int truckIndex = indent_DescriptionList.FindIndex(tr => tr.TruckID.ToUpper().Equals(SelectedTruckNumber.ToUpper()));
                    indent_DescriptionList.RemoveAt(truckIndex);
                    // The row is found by the Id saved at tap time, since that generated Id is the
                    // only link from a list entry to its view.
                    TextView truckTextView = FindViewById<TextView>(SelectedTextViewID);
                    if (truckTextView != null)
                        RootLinearLayout.RemoveView(truckTextView);
                }

                // Cleared here so this edit state is not reused by the next dialog result.
                SelectedTruckNumber = null;

                // The comparison ignores case, so "ab12" is rejected when "AB12" is already
                // listed.
                var index = indent_DescriptionList.FindIndex(tru => tru.TruckID.ToUpper().Equals(e.t_Indent_Description.TruckID.ToUpper()));
                if (index < 0)
                {
                    // Stored uppercased, so the row text and later lookups use one form.
                    e.t_Indent_Description.TruckID = e.t_Indent_Description.TruckID.ToUpper();
                    // This is 0 after the add icon, or the replaced row's server id after a row
                    // tap.
                    e.t_Indent_Description.T_Indent_DescriptionID = SelectedIndent_DescriptionID;
                    indent_DescriptionList.Add(e.t_Indent_Description);
                    // An edited truck is appended, so it moves to the end of both the list and the
                    // layout.
                    RootLinearLayout.AddView(AddTextView(e.t_Indent_Description));
                }
                else
                {
                    Toast toast = Toast.MakeText(this, e.t_Indent_Description.TruckID + " already exists", ToastLength.Short);
                    toast.View.Background = GetDrawable(Resource.Drawable.toast_drawable_red);
                    toast.Show();
                }
            }
            catch (Exception err)
            {
                Toast.MakeText(this, err.Message, ToastLength.Short).Show();
            }
        }
       
        /// <summary>
        /// Builds a clickable row for one truck, with a generated Id that no other row holds.
        /// </summary>
        public TextView AddTextView(T_Indent_Description indentDescription)
        {
            try
            {
               
                // The edit handler later passes this generated Id to FindViewById to remove the
                // row.
                TextView textView = new TextView(this)
                {
                    Text = indentDescription.TruckID,
                    Id = View.GenerateViewId() //A view must have a valid Id property which is greater than the View.NoId value
                };
               
                var layoutParams = new LinearLayout.LayoutParams(
            ViewGroup.LayoutParams.MatchParent,
            ViewGroup.LayoutParams.WrapContent);
                textView.LayoutParameters = layoutParams;
               
                textView.SetPadding(15, 15, 15, 15);
                textView.SetTextSize(ComplexUnitType.Sp, 18);
                textView.SetTextColor(Color.ParseColor("black"));
                textView.SetBackgroundColor(Color.ParseColor("white"));

                textView.Clickable = true; //Enable the Clickable property of the TextView
                // The lambda captures this row's entry and view, so each row opens the dialog with
                // its own data.
                textView.Click += (sender, args) =>
                {
                    textView.Clickable = false;
                    // These three fields must be set before the dialog opens, because the result
                    // handler reads them to treat the result as an edit.
                    SelectedTruckNumber = indentDescription.TruckID;
                    SelectedIndent_DescriptionID = indentDescription.T_Indent_DescriptionID;
                    SelectedTextViewID = textView.Id;
                    var transaction = FragmentManager.BeginTransaction();
                    var dialogFragment = new TruckDetailsDialogFragment(indentDescription, this);
                    dialogFragment.Show(transaction, "dialog fragment");
                    textView.Clickable = true;
                    dialogFragment.mAddDetailsComplete += TruckDetailsDialogFragment_mAddDetailsComplete;
                };

               
                return textView;
            }
            catch (Exception err)
            {
                Toast.MakeText(this, err.Message, ToastLength.Short).Show();
                return null;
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
                // The action bar's Up arrow behaves like Back and returns to the indent list.
                if (id == Android.Resource.Id.Home)
                {
                    OnBackPressed();
                    return true;
                }
                if (id == Resource.Id.Logout)
                {
                    // Deletes the stored account, then opens MainActivity on a cleared task that
                    // is kept out of recents.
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

        public bool AcceptAllCertifications(object sender, X509Certificate certification, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }
        public override void OnBackPressed()
        {
            try
            {
                // After the default back handling, the indent list is started on a cleared task,
                // so it loads its data again.
                base.OnBackPressed();
                Intent intent = new Intent(this, typeof(IndentAcknowledgedActivity)).SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask); // Indent Acknowledged Activity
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
            // OK finishes the activity rather than leaving the page open without data; nothing
            // retries the fetch.
            alert.SetButton("OK", (e, s) =>
            {
                this.Finish();
                return;
            });
            alert.Show();
        }

    }
}
