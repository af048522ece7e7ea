/*
 * Supplies ListView-style rows from a list of T_Indent_Description, showing each entry's truck ID
 * and driver name in truck_detail_item. GetView reuses the recycled convertView when one is given
 * and inflates a new row only when it is null. It then looks up and fills the two text views on
 * every call. Count, the indexer and GetItemId all work by position, so item ids equal positions.
 */
using System;
using System.Collections.Generic;

using Android.Content;
using Android.Views;
using Android.Widget;
using Truck_Planner.Models;

namespace Truck_Planner.Adapter
{
    public class TruckDetailsListAdapter : BaseAdapter<T_Indent_Description>
    {
        Context context;
        List<T_Indent_Description> indentDescriptionList;

        /// <summary>
        /// Shared across calls and overwritten by each GetView, so they only ever refer to the
        /// views of the row bound most recently.
        /// </summary>
        TextView TruckNumber, DriverName;

        public TruckDetailsListAdapter(Context context, List<T_Indent_Description> indentDescriptionList)
        {
            this.context = context;
            this.indentDescriptionList = indentDescriptionList;
        }

        public override int Count
        {
            get
            {
                return indentDescriptionList.Count;
            }
        }

        public override T_Indent_Description this[int position]
        {
            get
            {
                return indentDescriptionList[position];
            }
        }

        public override long GetItemId(int position)
        {
            return position;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            try
            {
                View view = convertView;
                if (view == null)
                {
                    // Inflated with a null root, so no parent is used when the item layout is
                    // inflated.
                    view = LayoutInflater.From(context).Inflate(Resource.Layout.truck_detail_item, null);
                }

                TruckNumber = view.FindViewById<TextView>(Resource.Id.truck_number);
                DriverName = view.FindViewById<TextView>(Resource.Id.driver_name);

                TruckNumber.Text = indentDescriptionList[position].TruckID;
                DriverName.Text = indentDescriptionList[position].DriverName;

                return view;
            }
            catch (Exception ex)
            {
                // On failure it shows a toast and returns null in place of a row.
                Toast.MakeText(context, ex.Message, ToastLength.Short).Show();
                return null;
            }
        }
    }
}
