/*
 * Presents a dialog for entering or editing one truck's details for an indent and reports the
 * result through mAddDetailsComplete. One constructor starts with blank fields for a given indent
 * ID. The other prefills the four fields from an existing T_Indent_Description and takes its
 * IndentID. Add validates the fields in order and stops at the first invalid one; if all pass, it
 * raises the event with a new T_Indent_Description and dismisses the dialog. Close only dismisses
 * it. OnActivityCreated then sizes and animates the dialog window.
 */
using System;

using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Android.Graphics;
using Android.Views.Animations;
using Truck_Planner.Models;
using System.Text.RegularExpressions;

namespace Truck_Planner
{
    public class TruckDetailsDialogFragment : DialogFragment
    {
        /// <summary>
        /// Null when the ID-only constructor is used; OnCreateView prefills the fields only when it
        /// is set.
        /// </summary>
        T_Indent_Description Indent_Description;
        Context context;
        /// <summary>
        /// Given directly by one constructor, and copied from Indent_Description in OnCreateView
        /// for the other.
        /// </summary>
        long IndentID;

        EditText TruckNumber, DriverName, DriverLicense, ContactNumber;
        Button BtnAdd, BtnClose;
        /// <summary>
        /// Raised only after all four fields pass validation; a handler must be attached before Add
        /// is tapped, because the event is invoked without a null check.
        /// </summary>
        public event EventHandler<OnAddDetailsEventArgs> mAddDetailsComplete;

        public TruckDetailsDialogFragment(long indentID, Context context)
        {
            IndentID = indentID;
            this.context = context;
        }

        public TruckDetailsDialogFragment(T_Indent_Description indent_Description, Context context)
        {
            Indent_Description = indent_Description;
            this.context = context;
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
        {
            try
            {
                base.OnCreateView(inflater, container, savedInstanceState);
                var view = inflater.Inflate(Resource.Layout.add_truck_details, container, false);
                TruckNumber = view.FindViewById<EditText>(Resource.Id.etTruckNumber);
                DriverName = view.FindViewById<EditText>(Resource.Id.etDriverName);
                DriverLicense = view.FindViewById<EditText>(Resource.Id.etDriverLicense);
                ContactNumber = view.FindViewById<EditText>(Resource.Id.etContactnumber);
                BtnAdd = view.FindViewById<Button>(Resource.Id.btnAdd);
                BtnClose = view.FindViewById<Button>(Resource.Id.btnClose);

                if (Indent_Description != null)
                {
                    TruckNumber.Text = Indent_Description.TruckID;
                    DriverName.Text = Indent_Description.DriverName;
                    DriverLicense.Text = Indent_Description.DrivingLicense;
                    ContactNumber.Text = Indent_Description.ContactNo;
                    IndentID = Indent_Description.IndentID;
                }

                BtnAdd.Click += (s, arg) =>
                {
                    // && short-circuits, so the fields are checked top to bottom and only the
                    // first failing field gets focus and an error.
                    if (ValidationAndFocus(TruckNumber) && ValidationAndFocus(DriverName) && ValidationAndFocus(DriverLicense)
                        && ValidationAndFocus(ContactNumber))
                    {
                        // A new object is sent even when editing, so the original's
                        // T_Indent_DescriptionID, status and times are not carried over.
                        mAddDetailsComplete(this, new OnAddDetailsEventArgs(new T_Indent_Description()
                        {
                            IndentID = IndentID,
                            TruckID = TruckNumber.Text,
                            DriverName = DriverName.Text,
                            DrivingLicense = DriverLicense.Text,
                            ContactNo = ContactNumber.Text
                        }));
                        this.Dismiss();
                    }
                };

                BtnClose.Click += (sender, args) => { this.Dismiss(); };
                return view;
            }
            catch (Exception ex)
            {
                Toast.MakeText(context, ex.Message, ToastLength.Short).Show();
                return null;
            }
        }

        /// <summary>
        /// Rejects empty text, then picks an extra pattern by comparing the field's hint with three
        /// fixed strings; a field whose hint matches none of them passes once it is non-empty. On
        /// failure it focuses the field and sets an error message built from the hint.
        /// </summary>
        bool ValidationAndFocus(TextView view)
        {
            try
            {
                if (view.Text.Length <= 0)
                {
                    view.RequestFocus();
                    // A hint of "Driver Name" gives the error "Please fill Driver Name".
                    view.SetError("Please fill " + view.Hint, null);
                    return false;
                }
                else
                {
                    if (view.Hint == "Driver Name")
                    {
                        // Allows letters, spaces, periods, commas, apostrophes and hyphens; the
                        // empty match that * permits cannot happen here, because empty text was
                        // already rejected.
                        Regex regex = new Regex(@"^[a-zA-Z .,'-]*$");
                        if (!regex.IsMatch(view.Text))
                        {
                            view.RequestFocus();
                            view.SetError("Please fill valid " + view.Hint, null);
                            return false;
                        }
                    }

                    if (view.Hint == "Contact Number")
                    {
                        // Accepts an optional +91 followed by an optional dash or space, then an
                        // optional 0, an optional 91, and ten digits starting with 6–9: "+91
                        // 9876543210" and "09876543210" pass, while "5876543210" fails.
                        Regex regex = new Regex(@"^(\+91[\-\s]?)?[0]?(91)?[6789]\d{9}$");
                        if (!regex.IsMatch(view.Text))
                        {
                            view.RequestFocus();
                            view.SetError("Please fill valid " + view.Hint, null);
                            return false;
                        }
                    }

                    if (view.Hint == "Truck Number")
                    {
                        // Two letters, a space, one or two digits, optional space-led letter
                        // groups, then a space and four digits: "MH 12 AB 1234" matches with the
                        // second optional group taking " AB", and "MH 12 1234" matches with both
                        // groups skipped.
                        Regex regex = new Regex(@"^[A-Za-z]{2}[ ][0-9]{1,2}(?: [A-Za-z])?(?: [A-Za-z]*)? [0-9]{4}$");
                        if (!regex.IsMatch(view.Text))
                        {
                            view.RequestFocus();
                            view.SetError("Please fill valid " + view.Hint, null);
                            return false;
                        }
                        else
                            return true;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                Toast.MakeText(context, ex.Message, ToastLength.Short).Show();
                return false;
            }
        }

        /// <summary>
        /// Runs after OnCreateView, once Dialog exists. It sets the title, makes the window full
        /// width with a height that fits its content, and applies the slide-up window animation
        /// style.
        /// </summary>
        public override void OnActivityCreated(Bundle savedInstanceState)
        {
            try
            {
                base.OnActivityCreated(savedInstanceState);
                Dialog.SetTitle("Truck Details");
                Dialog.Window.SetLayout(WindowManagerLayoutParams.MatchParent, WindowManagerLayoutParams.WrapContent);
                Dialog.Window.Attributes.WindowAnimations = Resource.Style.DownToUpSlideAnimation;
            }
            catch (Exception ex)
            {
                Toast.MakeText(context, ex.Message, ToastLength.Short).Show();
            }
        }
    }

    /// <summary>
    /// Carries the newly built truck entry from the dialog to the mAddDetailsComplete handler.
    /// </summary>
    public class OnAddDetailsEventArgs : EventArgs
    {
        public T_Indent_Description t_Indent_Description { get; set; }
        public OnAddDetailsEventArgs(T_Indent_Description Indent_Description)
        {
            t_Indent_Description = Indent_Description;
        }
    }
}
