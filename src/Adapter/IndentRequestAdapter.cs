/*
 * Lists requested indents in a RecyclerView using indent_item_layout, and opens
 * RequestedIndentDetailsActivity for a tapped row. OnCreateViewHolder inflates a row and keeps its
 * five text views in MyView. OnBindViewHolder writes the entry's values into those views,
 * reattaches the tap handler and animates rows the first time they appear beyond earlier ones. On
 * a tap, the row's layout position selects the list entry, whose fields become string extras
 * before the hosting IndentRequestActivity is finished. Exceptions are shown as short toasts.
 */
using System;
using System.Collections.Generic;

using Android.Animation;
using Android.Content;
using Android.Views;
using Android.Views.Animations;
using Android.Widget;

using Android.Support.V7.Widget;
using Truck_Planner.Models;

namespace Truck_Planner.Adapter
{
    class IndentRequestAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Stored by reference, so the adapter always reads the caller's current list.
        /// </summary>
        List<IndentData> IndentDataList;
        /// <summary>
        /// Only the tap handler uses it, to map the tapped view to a position.
        /// </summary>
        RecyclerView mRecyclerView;
        Context mContext;
        /// <summary>
        /// Highest animated position; -1 makes the first bind of row 0 animate.
        /// </summary>
        int mCurrentPosition = -1;

        public IndentRequestAdapter(List<IndentData> IndentDataList, RecyclerView recyclerView, Context context)
        {
            this.IndentDataList = IndentDataList;
            mRecyclerView = recyclerView;
            mContext = context;
        }

        /// <summary>
        /// Inflates with attachToRoot false and caches the text views once; returns null after a
        /// toast if anything throws.
        /// </summary>
        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            try
            {
                View itemView = LayoutInflater.From(parent.Context).Inflate(Resource.Layout.indent_item_layout, parent, false);

                var mIndentID = itemView.FindViewById<TextView>(Resource.Id.indent_id);
                var mFromTo = itemView.FindViewById<TextView>(Resource.Id.indent_from_to);
                var mNoOfVehicles = itemView.FindViewById<TextView>(Resource.Id.all_vehicles);
                var mTruckType = itemView.FindViewById<TextView>(Resource.Id.truck_type);
                var mTDate = itemView.FindViewById<TextView>(Resource.Id.indent_date);

                MyView view = new MyView(itemView) { mIndentID = mIndentID, mFromTo = mFromTo, mNoOfVehicles = mNoOfVehicles, mTruckType = mTruckType, mTDate = mTDate };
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
                view.mNoOfVehicles.Text = IndentDataList[position].ExpectedVehicle.ToString() + " number of truck";
                view.mTruckType.Text = IndentDataList[position].TruckType;
                view.mTDate.Text = IndentDataList[position].DispatchDate.ToString("dd/MM/yyyy");

                // Detaching first leaves exactly one handler per holder however often it is
                // rebound; otherwise a tap on a reused row would start the activity once per
                // earlier bind.
                view.mMainView.Click -= mMainView_Click;
                view.mMainView.Click += mMainView_Click;

                try
                {
                    // With rows 0–5 already animated, rebinding row 2 skips the animation while
                    // row 6 animates and raises the mark to 6.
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

        /// <summary>
        /// GetChildLayoutPosition works because sender is the row root itself, a direct child of
        /// mRecyclerView; the resulting position indexes IndentDataList.
        /// </summary>
        void mMainView_Click(object sender, EventArgs e)
        {
            try
            {
                
                int itemPosition = mRecyclerView.GetChildLayoutPosition((View)sender);
                // ClearTask with NewTask launches the details screen as the root of a new task.
                var intent = new Intent(mContext, typeof(RequestedIndentDetailsActivity)).SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                intent.PutExtra("IndentID", IndentDataList[itemPosition].IndentID.ToString());
                intent.PutExtra("SourcePlant", IndentDataList[itemPosition].SourcePlant);
                intent.PutExtra("DestinationPlant", IndentDataList[itemPosition].DestinationPlant);
                var dispatchDate = IndentDataList[itemPosition].DispatchDate;
                // The date travels as dd/MM/yyyy text, not as a DateTime.
                intent.PutExtra("DispatchDate", dispatchDate.ToString("dd/MM/yyyy"));
                intent.PutExtra("Transporter", IndentDataList[itemPosition].VendorName);
                // mContext must be an IndentRequestActivity for the cast that follows; any other
                // context throws after the details activity has already started, and only a toast
                // reports it.
                mContext.StartActivity(intent);
                ((IndentRequestActivity)mContext).Finish();
            }
            catch (Exception ex)
            {
                Toast.MakeText(mContext, ex.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// A separate animator is inflated per call, so each row's animation has its own target.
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
        /// mMainView holds the row root used for taps and animation; the other properties are
        /// filled by OnCreateViewHolder.
        /// </summary>
        public class MyView : RecyclerView.ViewHolder
        {
            public View mMainView { get; set; }
            public TextView mIndentID { get; set; }
            public TextView mFromTo { get; set; }
            public TextView mNoOfVehicles { get; set; }
            public TextView mTruckType { get; set; }
            public TextView mTDate { get; set; }

            public MyView(View view) : base(view)
            {
                mMainView = view;
            }
        }
    }
}
