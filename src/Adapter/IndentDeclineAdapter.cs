/*
 * Shows declined indents in a RecyclerView using decline_indent_item_layout. OnCreateViewHolder
 * keeps six text views in MyView. OnBindViewHolder fills them from IndentData, taking the declined
 * date from ModifiedDate. A row animates on first appearance, as in the other indent adapters.
 * OnBindViewHolder attaches no tap handler to the rows. Errors are reported as short toasts.
 */
using System;
using System.Collections.Generic;

using Android.Animation;
using Android.Content;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;
using Truck_Planner.Models;
using Android.Support.V7.Widget;

namespace Truck_Planner.Adapter
{
    class IndentDeclineAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Stored by reference; ItemCount and every bind index it directly.
        /// </summary>
        List<IndentData> IndentDataList;
        RecyclerView mRecyclerView;
        Context mContext;
        /// <summary>
        /// Highest position animated so far; -1 lets row 0 animate on its first bind.
        /// </summary>
        int mCurrentPosition = -1;

        public IndentDeclineAdapter(List<IndentData> IndentDataList, RecyclerView recyclerView, Context context)
        {
            this.IndentDataList = IndentDataList;
            mRecyclerView = recyclerView;
            mContext = context;
        }

        /// <summary>
        /// Inflates without attaching to the parent and caches the views once per holder; on an
        /// exception it shows a toast and returns null.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            try
            {
                View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.decline_indent_item_layout, parent, false);

                var mIndentID = itemView.FindViewById<TextView>(Resource.Id.indent_id);
                var mFromTo = itemView.FindViewById<TextView>(Resource.Id.indent_from_to);
                var mNoOfVehicles = itemView.FindViewById<TextView>(Resource.Id.all_vehicles);
                var mTruckType = itemView.FindViewById<TextView>(Resource.Id.truck_type);
                var mTDate = itemView.FindViewById<TextView>(Resource.Id.indent_date);
                // declined_date is the sixth view, the one this row adds to the shared indent
                // fields.
                var mTDeclinedDate = itemView.FindViewById<TextView>(Resource.Id.declined_date);

                MyView view = new MyView(itemView) { mIndentID = mIndentID, mFromTo = mFromTo, mNoOfVehicles = mNoOfVehicles, mTruckType = mTruckType, mTDate = mTDate, mTDeclinedDate = mTDeclinedDate };
                return view;
            }
            catch (Exception ex)
            {
                Toast.MakeText(mContext, ex.Message, ToastLength.Short).Show();
                return null;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {
                MyView view = holder as MyView;

                view.mIndentID.Text = IndentDataList[position].IndentID.ToString();
                view.mFromTo.Text = IndentDataList[position].SourcePlant + " to " + IndentDataList[position].DestinationPlant;
                // For example, an ExpectedVehicle of 5 shows as "5 number of truck".
                view.mNoOfVehicles.Text = IndentDataList[position].ExpectedVehicle.ToString() + " number of truck";
                view.mTruckType.Text = IndentDataList[position].TruckType;
                view.mTDate.Text = IndentDataList[position].DispatchDate.ToString("dd/MM/yyyy");
                // With no ModifiedDate the declined-date text is cleared, so a recycled row does
                // not show the previous item's date.
                if (IndentDataList[position].ModifiedDate.HasValue)
                {
                    var DeclDate = IndentDataList[position].ModifiedDate.Value;
                    // The formatted date comes first, followed by " -Date of declined".
                    view.mTDeclinedDate.Text = DeclDate.ToString("dd/MM/yyyy") + " -Date of declined";
                }
                else
                    view.mTDeclinedDate.Text = "";

                try
                {
                    // A row animates only if its position is beyond every row animated earlier, so
                    // scrolling back up replays nothing.
                    if (position > mCurrentPosition)
                    {
                        SetAnimation(view.mMainView);
                        mCurrentPosition = position;
                    }
                }
                catch (Exception ex)
                {
                    Toast.MakeText(mContext, ex.Message, ToastLength.Short).Show();
                }
            }
            catch (Exception ex)
            {
                Toast.MakeText(mContext, ex.Message, ToastLength.Short).Show();
            }
        }

        void mMainView_Click(object sender, EventArgs e)
        {
            int itemPosition = mRecyclerView.GetChildLayoutPosition((View)sender);
        }

        /// <summary>
        /// Each call loads its own animator from animator1 and starts it on the given row.
        /// </summary>
        void SetAnimation(View view)
        {
            try
            {
                var animator = AnimatorInflater.LoadAnimator(mContext, Resource.Animation.animator1);
                animator.SetTarget(view);
                animator.Start();
            }
            catch (Exception ex)
            {
                Toast.MakeText(mContext, ex.Message, ToastLength.Short).Show();
            }
        }

        public override int ItemCount
        {
            get
            {
                return IndentDataList.Count;
            }
        }

        /// <summary>
        /// mMainView is the row root passed to the base holder; the text views are assigned after
        /// construction by OnCreateViewHolder.
        /// </summary>
        public class MyView : RecyclerView.ViewHolder
        {
            public View mMainView { get; set; }
            public TextView mIndentID { get; set; }
            public TextView mFromTo { get; set; }
            public TextView mNoOfVehicles { get; set; }
            public TextView mTruckType { get; set; }
            public TextView mTDate { get; set; }
            public TextView mTDeclinedDate { get; set; }

            public MyView(View view) : base(view)
            {
                mMainView = view;
            }
        }
    }
}
