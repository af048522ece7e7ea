/*
 * Shows a list of dashboard tiles, each with a title, a count and an icon picked by its position.
 * OnCreateViewHolder inflates the row template and keeps its child views in MyView.
 * OnBindViewHolder fills those views, attaches the click handler and slides a row in the first
 * time its position is reached. On a tap, the handler finds the row's position through the
 * RecyclerView. If the count is above zero, rows 0 to 2 open their own screen and close the
 * dashboard, and any other row shows a toast. Errors at each stage are shown as toast messages
 * rather than thrown.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Truck_Planner.Models;
using Android.Content;
using System.Linq;
using Android.Media;
using Android.Graphics;
using Android.Animation;

namespace Truck_Planner.Adapter
{
    class DashboardAdapter : RecyclerView.Adapter
    {
        #region Class Variables
        List<DashboardDetails> mDashboardDetails;
        RecyclerView mRecyclerView;

        Context mContext;
        /// <summary>
        /// Highest position animated so far. It starts at -1 so that position 0 counts as new. For
        /// example, binding 0, 1, 2 and 3 animates each row and leaves this at 3; scrolling back so
        /// that row 1 is bound again skips the animation.
        /// </summary>
        private int mCurrentPosition = -1;
        #endregion

        #region Custom Constructor
        /// <summary>
        /// Custom Constructor
        /// </summary>
        /// <param name="mDashboardDetails">Pass Data</param>
        /// <param name="recyclerView"></param>
        /// <param name="context">Active Context</param>
        public DashboardAdapter(List<DashboardDetails> mDashboardDetails, RecyclerView recyclerView, Context context)
        {
            this.mDashboardDetails = mDashboardDetails;
            this.mRecyclerView = recyclerView;
            this.mContext = context;
        }
        #endregion

        #region Nested class for creating rows
        /// <summary>
        /// Holds the row's child views, looked up once in OnCreateViewHolder, so binding does not
        /// search the layout again; mMainView is the whole row, used as both click source and
        /// animation target.
        /// </summary>
        public class MyView : RecyclerView.ViewHolder
        {
            public View mMainView { get; set; }
            public TextView mName { get; set; }
            public TextView mSubject { get; set; }
            public ImageView mImage { get; set; }
            public MyView(View view) : base(view)
            {
                mMainView = view;
            }
        }
        #endregion

        /// <summary>
        /// change the Lable/Texts here
        /// </summary>
        /// <param name="holder"></param>
        /// <param name="position"></param>
        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            try
            {

                // A holder of another type gives null here, so the next line throws and the outer
                // catch reports it as a toast.
                var item = holder as MyView;

                item.mName.Text = mDashboardDetails[position].Title;
                item.mSubject.Text = mDashboardDetails[position].CountNo.ToString();

                // The icon depends only on the position, not on the item's data; a row at position
                // 4 or later gets no image set here, so a recycled view keeps whatever image it
                // already had.
                if (position == 0)
                {
                    try
                    {
                        item.mImage.SetImageResource(Resource.Drawable.requests);
                    }
                    catch (System.Exception e)
                    {
                        Toast toast = Toast.MakeText(mContext, e.Message, ToastLength.Short);
                        toast.View.Background = mContext.GetDrawable(Resource.Drawable.toast_background);
                        toast.Show();
                    }
                }
                else if (position == 1)
                {
                    try
                    {
                        item.mImage.SetImageResource(Resource.Drawable.acknowledged);
                    }
                    catch (System.Exception e)
                    {
                        Toast toast = Toast.MakeText(mContext, e.Message, ToastLength.Short);
                        toast.View.Background = mContext.GetDrawable(Resource.Drawable.toast_background);
                        toast.Show();
                    }
                }
                else if (position == 2)
                {
                    try
                    {
                        item.mImage.SetImageResource(Resource.Drawable.declined);
                    }
                    catch (System.Exception e)
                    {
                        Toast toast = Toast.MakeText(mContext, e.Message, ToastLength.Short);
                        toast.View.Background = mContext.GetDrawable(Resource.Drawable.toast_background);
                        toast.Show();
                    }
                }
                else if (position == 3)
                {
                    try
                    {
                        item.mImage.SetImageResource(Resource.Drawable.delivered);
                    }
                    catch (System.Exception e)
                    {
                        Toast toast = Toast.MakeText(mContext, e.Message, ToastLength.Short);
                        toast.View.Background = mContext.GetDrawable(Resource.Drawable.toast_background);
                        toast.Show();
                    }
                }

                // Removing before adding keeps exactly one handler on a recycled row view, so one
                // tap runs the handler once however often the view was rebound.
                item.mMainView.Click -= mMainView_Click;
                item.mMainView.Click += mMainView_Click;
                try
                {
                    if (position > mCurrentPosition)
                    {
                        SetAnimation(item.mMainView);
                        mCurrentPosition = position;
                    }
                }
                catch (System.Exception e)
                {
                    Toast.MakeText(mContext, e.Message, ToastLength.Short).Show();
                }


            }
            catch (System.Exception e)
            {
                Toast.MakeText(mContext, e.Message, ToastLength.Short).Show();
            }
        }

        /// <summary>
        /// Action Click Event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void mMainView_Click(object sender, EventArgs e)
        {

            try
            {
                // The position is read from the view at click time, not captured at bind, because
                // the same view may since have been rebound to another item; a view that is no
                // longer a child gives -1, and the index then throws into the catch below.
                int position = mRecyclerView.GetChildLayoutPosition((View)sender);

                // A count of zero or less ends in the "No records found for" toast with the item's
                // title, whatever the position.
                if (mDashboardDetails[position].CountNo > 0)
                {
                    if (position == 0)
                    {
                        // ClearTask with NewTask starts the next screen in a fresh task, and the
                        // dashboard is finished straight after starting it, so Back from that screen
                        // does not return here.
                        Intent intent = new Intent(mContext, typeof(IndentRequestActivity)).SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                        // The cast below requires the adapter's context to be the
                        // DashboardActivity itself; any other context throws and is reported by
                        // the catch.
                        mContext.StartActivity(intent);
                        ((DashboardActivity)mContext).Finish();
                    }
                    else if (position == 1)
                    {
                        Intent intent = new Intent(mContext, typeof(IndentAcknowledgedActivity)).SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                        mContext.StartActivity(intent);
                        ((DashboardActivity)mContext).Finish();
                    }
                    else if (position == 2)
                    {
                        Intent intent = new Intent(mContext, typeof(IndentDeclinedActivity)).SetFlags(ActivityFlags.ClearTask | ActivityFlags.NewTask);
                        mContext.StartActivity(intent);
                        ((DashboardActivity)mContext).Finish();
                    }
                    else
                    {
                        // Reached for position 3 or later with a positive count; for example a
                        // CountNo of 5 shows "5 records found".
                        Toast toast = Toast.MakeText(mContext, mDashboardDetails[position].CountNo + " records found", ToastLength.Short);
                        toast.View.Background = mContext.GetDrawable(Resource.Drawable.toast_background);
                        toast.Show();
                    }
                }
                else
                {
                    Toast toast = Toast.MakeText(mContext, "No records found for "+ mDashboardDetails[position].Title, ToastLength.Short);
                    toast.View.Background = mContext.GetDrawable(Resource.Drawable.toast_background);
                    toast.Show();
                }
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(mContext, ex.Message, ToastLength.Short).Show();
            }
        }

        private void SetAnimation(View view)
        {
            try
            {
                // A new property animator is loaded from the slide_in resource on each call and
                // aimed at the given row view.
                Animator anim = AnimatorInflater.LoadAnimator(mContext, Resource.Animation.slide_in);
                anim.SetTarget(view);
                anim.Start();
            }
            catch (System.Exception e)
            {
                Toast.MakeText(mContext, e.Message, ToastLength.Short).Show();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            try
            {
                // attachToRoot is false because the RecyclerView adds the row itself; passing
                // parent still lets the template's layout parameters be resolved against it.
                View itemView = LayoutInflater
                                .From(parent.Context)
                                .Inflate(Resource.Layout.Dashboard_Template, parent, false);

                var mName = itemView.FindViewById<TextView>(Resource.Id.txtName);
                var mSubject = itemView.FindViewById<TextView>(Resource.Id.txtSubject);
                var mImage = itemView.FindViewById<ImageView>(Resource.Id.imgProduct);

                MyView view = new MyView(itemView) { mName = mName, mSubject = mSubject, mImage = mImage };
                return view;
            }
            catch (System.Exception e)
            {
                // If inflating fails, the message is shown and null is returned in place of a
                // holder.
                Toast.MakeText(mContext, e.Message, ToastLength.Short).Show();
                return null;
            }
        }

        public override int ItemCount
        {
            get
            {
                // Counts the list object that was passed to the constructor, so additions or
                // removals made by the caller show up in the count at each query.
                return mDashboardDetails.Count();
            }
        }

    }
}
