/*
 * Runs the sign-in screen: it checks the app version with the server, then exchanges a user name
 * and password for a token and moves on to the dashboard. OnCreate binds the views, reads the base
 * address and version resources, and awaits a version check whose reply it stores in
 * VersionResult. Depending on that reply and on whether an account was stored earlier, it may skip
 * straight to DashboardActivity. The password field's Go action and the sign-in button both call
 * login(), which validates the fields, rechecks connectivity and uses the stored VersionResult to
 * decide whether CallLogIn may post the credentials. CallLogIn keeps an account only when its role
 * is accepted, and networkError supplies the shared connection dialog.
 */
using Android.App;
using Android.Content;
using Android.OS;
using System;
using System.Net;
using System.IO;
using Xamarin.Auth;
using Android.Widget;
using Newtonsoft.Json;
using Truck_Planner.Models;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Views.InputMethods;
using System.Text;
using Android.Net;
using System.Threading.Tasks;
using System.Linq;
using Android.Views;
using System.Globalization;

namespace Truck_Planner
{
    [Activity(Label = "FENNELIX Truck Planner", Theme = "@style/CustomTheme", MainLauncher = true)]
    public class MainActivity : Activity
    {
        private EditText userName;
        private EditText password;
        private Button signIn;
        private ProgressBar progressBar;
        private TextView copyright;
        /// <summary>
        /// Endpoint paths are appended directly to this prefix ("api/Account/..." and "token"), so
        /// the resource must already end with a path separator.
        /// </summary>
        private string baseAddress;
        private double CurrentVersion;
        /// <summary>
        /// Raw response body of the version check, compared by exact string equality; nothing is
        /// trimmed, so a body such as "1" followed by a newline would match none of the cases.
        /// </summary>
        private string VersionResult;

        /// <summary>
        /// The event handlers are attached only after the awaited version request below finishes.
        /// Until then, taps on the button or the Go key do nothing.
        /// </summary>
        protected async override void OnCreate(Bundle bundle)
        {
            try
            {
                base.OnCreate(bundle);
                // Window features must be requested before SetContentView; Android throws if this
                // order is reversed.
                RequestWindowFeature(WindowFeatures.NoTitle);
                SetContentView(Resource.Layout.Login);

                userName = FindViewById<EditText>(Resource.Id.userName);
                password = FindViewById<EditText>(Resource.Id.password);
                signIn = FindViewById<Button>(Resource.Id.signIn);
                progressBar = FindViewById<ProgressBar>(Resource.Id.progressBar1);
                copyright = FindViewById<TextView>(Resource.Id.copyright);
                baseAddress = Resources.GetString(Resource.String.baseAddress);
                // The version resource is parsed, and sent to the server below, with a dot as the
                // decimal separator whatever the device culture.
                CurrentVersion = double.Parse(Resources.GetString(Resource.String.version), CultureInfo.InvariantCulture);
                // This uses the device culture, unlike the request below: with a version of 1.5 a
                // comma-decimal locale shows "Version 1,5" while the server still receives "1.5".
                copyright.Text = "Version " + CurrentVersion;

                #region check app version
                var connMgr = (ConnectivityManager)GetSystemService(ConnectivityService);
                // ActiveNetworkInfo is null when no network is active; IsAvailable then throws
                // NullReferenceException, which the catch below turns into the connection dialog.
                var networkInfo = connMgr.ActiveNetworkInfo;
                try
                {
                    if (networkInfo.IsAvailable)
                    {
                        // Any one of the three flags lets the check proceed, for example a network
                        // of Wi-Fi type even when IsConnected is false.
                        bool isOnline = networkInfo.IsConnected, isWiFi = networkInfo.Type == ConnectivityType.Wifi, isRoaming = networkInfo.IsRoaming;
                        if (isOnline || isWiFi || isRoaming)
                        {
                            try
                            {
                                // With a version resource of 1.5 this requests baseAddress +
                                // "api/Account/MatchAppVersion?Appversion=1.5".
                                var request = (HttpWebRequest)WebRequest.Create(baseAddress + "api/Account/MatchAppVersion?Appversion=" + CurrentVersion.ToString(CultureInfo.InvariantCulture));
                                request.Method = "GET";
                                request.ContentType = "application/json";

                                using (var response = (HttpWebResponse)await request.GetResponseAsync())
                                using (var reader = new StreamReader(response.GetResponseStream()))
                                {
                                    VersionResult = reader.ReadToEnd();

                                    // VersionResult drives login() as well: "1" and "2" allow
                                    // sign-in, "3" blocks it, and any other value (including null
                                    // when the request failed) makes the sign-in button show the
                                    // connection dialog.
                                    if (VersionResult == "1")
                                    {
                                        // Any account saved earlier under this service name counts
                                        // as a session; the first one found is used only as a
                                        // presence test.
                                        var account = AccountStore.Create().FindAccountsForService("FENNELIXTruckManagement").FirstOrDefault();
                                        if (account != null)
                                        {
                                            // ClearTop plus Finish keeps the login screen out of
                                            // the back stack, so Back from the dashboard does not
                                            // return here.
                                            var dashboardView = new Intent(this, typeof(DashboardActivity)).SetFlags(ActivityFlags.ClearTop);
                                            StartActivity(dashboardView);
                                            Finish();
                                        }

                                    }
                                    else if (VersionResult == "2")
                                    {
                                        var account = AccountStore.Create().FindAccountsForService("FENNELIXTruckManagement").FirstOrDefault();
                                        if (account != null)
                                        {
                                            // With a stored session, the dashboard opens only
                                            // after the user taps OK on this dialog.
                                            AlertDialog.Builder alert = new AlertDialog.Builder(this);
                                            AlertDialog alertDialog = alert.Create();
                                            alertDialog.SetTitle("Alert");
                                            alertDialog.SetMessage("Please download latest version");
                                            alertDialog.SetButton("OK", (e, s) =>
                                            {
                                                var dashboardView = new Intent(this, typeof(DashboardActivity)).SetFlags(ActivityFlags.ClearTop);
                                                StartActivity(dashboardView);
                                                Finish();
                                            });
                                            alertDialog.Show();
                                        }
                                        else
                                        {
                                            // Without a stored session the dialog only dismisses;
                                            // sign-in stays possible because login() treats "2"
                                            // the same as "1".
                                            AlertDialog.Builder alert = new AlertDialog.Builder(this);
                                            AlertDialog alertDialog = alert.Create();
                                            alertDialog.SetTitle("Alert");
                                            alertDialog.SetMessage("Please download latest version");
                                            alertDialog.SetButton("OK", (s, e) => { });
                                            alertDialog.Show();
                                        }
                                    }
                                    else if(VersionResult=="3")
                                    {
                                        // For "3" the screen stays open with just a toast; login()
                                        // refuses to sign in for this value.
                                        var toast = Toast.MakeText(this, "Please download latest version", ToastLength.Short);
                                        toast.View.Background = GetDrawable(Resource.Drawable.toastdesign);
                                        toast.Show();
                                    }
                                }


                            }
                            catch (Exception e1)
                            {
                                // A failed version request leaves VersionResult null, so later
                                // sign-in attempts show the connection dialog until the activity
                                // is recreated.
                                var toast = Toast.MakeText(this, e1.Message, ToastLength.Short);
                                toast.View.Background = GetDrawable(Resource.Drawable.toastdesign);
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

                #endregion
                #region passwordaction
                // Only the keyboard's Go action triggers sign-in; setting Handled to false lets
                // the system apply its default behaviour to every other editor action.
                password.EditorAction += async (sender, e) =>
                {

                    if (e.ActionId == ImeAction.Go)
                    {
                        await login();
                    }
                    else
                    {
                        e.Handled = false;
                    }
                };
                #endregion
                #region signin button click

                signIn.Click += async (e, s) =>
                {
                    await login();
                };
                #endregion
            }
            catch (Exception e)
            {
                Toast.MakeText(this, e.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Validates the fields, checks the network again, then uses the VersionResult stored by
        /// OnCreate to decide whether CallLogIn runs.
        /// </summary>
        private async Task login()
        {
            try
            {
                string userNameValue = userName.Text;
                string passwordValue = password.Text;
                // Only an empty string fails this test, so a user name of spaces passes. When both
                // fields are empty, only the user name gets the error.
                if (userNameValue.Length <= 0)
                {
                    userName.RequestFocus();
                    userName.SetError("Please fill user name", null);
                }
                else if (passwordValue.Length <= 0)
                {
                    password.RequestFocus();
                    password.SetError("Please fill user password", null);
                }
                else
                {
                    #region internet check

                    var connMgr = (ConnectivityManager)GetSystemService(ConnectivityService);
                    // The same null-network path as in OnCreate applies here: a null value throws
                    // inside the try and ends in networkError.
                    var networkInfo = connMgr.ActiveNetworkInfo;
                    try
                    {
                        if (networkInfo.IsAvailable)
                        {
                            bool isOnline = networkInfo.IsConnected, isWiFi = networkInfo.Type == ConnectivityType.Wifi, isRoaming = networkInfo.IsRoaming;
                            if (isOnline || isWiFi || isRoaming)
                            {
                                // Values "1" and "2" both lead to the same login call.
                                if (VersionResult == "1")
                                {
                                    await CallLogIn(userNameValue, passwordValue);
                                }
                                else if (VersionResult == "2")
                                {
                                    await CallLogIn(userNameValue, passwordValue);
                                }
                                else if(VersionResult=="3")
                                {
                                    var toast = Toast.MakeText(this, "Please download latest version", ToastLength.Short);
                                    toast.View.Background = GetDrawable(Resource.Drawable.toastdesign);
                                    toast.Show();
                                }
                                else
                                {
                                    // This branch also covers a null VersionResult left by a
                                    // failed version request.
                                    networkError();
                                }
                            }
                            else
                            {
                                networkError();
                                // CallLogIn is the only method that disables the button; these
                                // lines restore the button and hide the spinner on the paths that
                                // never reach it.
                                signIn.Enabled = true;
                                RunOnUiThread(() => { progressBar.Visibility = ViewStates.Invisible; });
                            }
                        }
                        else
                        {
                            networkError();
                            signIn.Enabled = true;
                            RunOnUiThread(() => { progressBar.Visibility = ViewStates.Invisible; });
                        }
                    }
                    catch (Exception)
                    {
                        networkError();
                        signIn.Enabled = true;
                        RunOnUiThread(() => { progressBar.Visibility = ViewStates.Invisible; });
                    }


                    #endregion
                }
            }
            catch (Exception e1)
            {
                RunOnUiThread(() => { progressBar.Visibility = ViewStates.Invisible; });
                Toast.MakeText(this, e1.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Posts the credentials to the token endpoint. The button is disabled first so that a
        /// second tap cannot start a parallel request. Every path except a successful sign-in
        /// enables it again; on success the activity finishes instead.
        /// </summary>
        public async Task CallLogIn(string userNameValue, string passwordValue)
        {
            signIn.Enabled = false;
            try
            {
                RunOnUiThread(() =>
                {
                    progressBar.Visibility = ViewStates.Visible;
                    // The indeterminate spinner is tinted green by multiplying its drawable with
                    // the parsed colour.
                    progressBar.IndeterminateDrawable.SetColorFilter(Color.ParseColor("#03a003"), PorterDuff.Mode.Multiply);
                });
                string tokenAddress = baseAddress+"token";
                var request = (HttpWebRequest)WebRequest.Create(tokenAddress);
                request.Method = "POST";
                // URL-encoding keeps separators in the values from splitting the form fields; a
                // password "a&b" is sent as "a%26b".
                var postData = string.Format("username={0}&password={1}&grant_type=password", WebUtility.UrlEncode(userNameValue), WebUtility.UrlEncode(passwordValue));
                var data = Encoding.UTF8.GetBytes(postData);
                // The request body must be written and its stream closed before the response is
                // requested.
                using (var stream = await request.GetRequestStreamAsync())
                {
                    stream.Write(data, 0, data.Length);
                }
                try
                {
                    // HttpWebRequest throws WebException for error status codes, so rejected
                    // credentials end in the catch below, which shows the exception message.
                    var response = (HttpWebResponse)await request.GetResponseAsync();
                    var responseString = "";
                    using (var stream = response.GetResponseStream())
                    {
                        responseString = new StreamReader(stream).ReadToEnd();
                    }
                    var tokenResult = JsonConvert.DeserializeObject<TokenResponse>(responseString);
                    // Roles are compared as strings. Any role other than "620" or "630" gets the
                    // access-denied toast, and no account is stored for it.
                    if (tokenResult.userRole == "620" || tokenResult.userRole == "630")
                    {
                        // The account is saved under the same service name that OnCreate searches.
                        // On a later launch, a version reply of "1" therefore skips this screen.
                        var account = new Account();
                        account.Username = userNameValue;
                        account.Properties.Add("access_token", tokenResult.access_token);
                        account.Properties.Add("token_type", tokenResult.token_type);
                        account.Properties.Add("userName", tokenResult.userName);
                        account.Properties.Add("userId", tokenResult.userId);
                        AccountStore.Create().Save(account, "FENNELIXTruckManagement");

                        var intentDashboard = new Intent(this, typeof(DashboardActivity)).SetFlags(ActivityFlags.ClearTop);
                        StartActivity(intentDashboard);
                        RunOnUiThread(() => { progressBar.Visibility = ViewStates.Invisible; });
                        var successToast = Toast.MakeText(this, "Welcome " + tokenResult.userName, ToastLength.Short);
                        successToast.View.Background = GetDrawable(Resource.Drawable.toastdesign4);
                        successToast.Show();

                        // Finishing after StartActivity removes the login screen from the back
                        // stack once the dashboard opens.
                        Finish();
                    }
                    else
                    {
                        RunOnUiThread(() => { progressBar.Visibility = ViewStates.Invisible; });
                        var toast = Toast.MakeText(this, "Only transporter and sub-transporter have access", ToastLength.Short);
                        toast.View.Background = GetDrawable(Resource.Drawable.toastdesign);
                        toast.Show();
                        signIn.Enabled = true;
                    }
                }
                catch (Exception e3)
                {
                    RunOnUiThread(() => { progressBar.Visibility = ViewStates.Invisible; });
                    var toast = Toast.MakeText(this, e3.Message, ToastLength.Short);
                    toast.View.Background = GetDrawable(Resource.Drawable.toastdesign);
                    toast.Show();
                    signIn.Enabled = true;
                }
            }
            catch (Exception e1)
            {
                RunOnUiThread(() => { progressBar.Visibility = ViewStates.Invisible; });
                var toast = Toast.MakeText(this, e1.Message, ToastLength.Short);
                toast.View.Background = GetDrawable(Resource.Drawable.toastdesign);
                toast.Show(); signIn.Enabled = true;
            }
        }

        /// <summary>
        /// Replaces the default Back handling: it shows a farewell toast and then finishes this
        /// activity.
        /// </summary>
        public override void OnBackPressed()
        {
            try
            {
                var toast = Toast.MakeText(this, "Exit successfully", ToastLength.Short);
                toast.View.Background = GetDrawable(Resource.Drawable.toastdesign4);
                toast.Show();
                Finish();
            }
            catch (Exception e)
            {
                Toast.MakeText(this, e.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Shared connection-failure dialog used by both the startup check and login(); its empty
        /// OK handler just dismisses the dialog.
        /// </summary>
        public void networkError()
        {
            AlertDialog.Builder alert = new AlertDialog.Builder(this);
            AlertDialog alertDialog = alert.Create();
            alertDialog.SetTitle("Connection Problem!");
            alertDialog.SetIcon(Resource.Drawable.error);
            alertDialog.SetMessage("Make sure internet connection is on");
            alertDialog.SetButton("OK", (s, e) =>
            {

            });
            alertDialog.Show();
        }
    }
}
