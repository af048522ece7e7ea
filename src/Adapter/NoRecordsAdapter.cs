/*
 * Shows a list of plain strings, one per row of the NoRecords_Template layout, and tapping a row
 * shows that row's text in a toast. As with the dashboard list, each row slides in only the first
 * time its position is bound. This adapter starts a view animation on the row, not a property
 * animator. Errors while creating, binding or clicking are shown as toasts.
 */
using System;
using System.Collections.Generic;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Widget;
using Java.Lang;
using Android.Content;
using System.Linq;
using Android.Views.Animations;

namespace Truck_Planner.Adapter
{
    class NoRecordsAdapter : RecyclerView.Adapter
    {
        #region Class Variables
        List<string> mNoRecordsList;
        RecyclerView mRecyclerView;

        Context mContext;
        /// <summary>
        /// Highest position animated so far; starting at -1 makes position 0 animate on its first
        /// bind, and lower positions seen again later are not animated.
        /// </summary>
        private int mCurrentPosition = -1;
        #endregion

        #region Custom Constructor
        /// <summary>
        /// Custom Constructor
        /// </summary>
        /// <param name="noRecordsList">Pass Data</param>
        /// <param name="recyclerView"></param>
        /// <param name="context">Active Context</param>
        public NoRecordsAdapter(List<string> noRecordsList, RecyclerView recyclerView, Context context)
        {
            this.mNoRecordsList = noRecordsList;
            this.mRecyclerView = recyclerView;
            this.mContext = context;
        }
        #endregion

        #region Nested class for creating rows
        public class MyView : RecyclerView.ViewHolder
        {
            public View mMainView { get; set; }
            public TextView mNoRecords { get; set; }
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
                var item = holder as MyView;
                // The row text is the list string at this position, taken as it stands.
                item.mNoRecords.Text = mNoRecordsList[position];
                // Remove-then-add keeps a single click handler on a row view that the RecyclerView
                // reuses.
                item.mMainView.Click -= mMainView_Click;
                item.mMainView.Click += mMainView_Click;
                try
                {
                    if (position > mCurrentPosition)
                    {
                        SetAnimation(item.mMainView, Resource.Animation.slide_in);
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
                // The position is looked up from the tapped view at click time; a view that is no
                // longer a child gives -1, which fails the list index and lands in the catch.
                int position = mRecyclerView.GetChildLayoutPosition((View)sender);
                Toast.MakeText(mContext, mNoRecordsList[position], ToastLength.Short).Show();
            }
            catch (System.Exception ex)
            {
                Toast.MakeText(mContext, ex.Message, ToastLength.Short).Show();
            }
        }

        private void SetAnimation(View view, int currentAnim)
        {
            try
            {
                // The animation is loaded from the resource id passed in and started on the view
                // itself, so it plays on the row's drawing rather than changing its properties.
                Animation animation = AnimationUtils.LoadAnimation(mContext, currentAnim);
                view.StartAnimation(animation);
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
                View itemView = LayoutInflater
                                .From(parent.Context)
                                .Inflate(Resource.Layout.NoRecords_Template, parent, false);

                // The row's only text view is found under the txtName id in this template.
                var mNoRecords = itemView.FindViewById<TextView>(Resource.Id.txtName);

                MyView view = new MyView(itemView) { mNoRecords = mNoRecords };
                return view;
            }
            catch (System.Exception e)
            {
                Toast.MakeText(mContext, e.Message, ToastLength.Short).Show();
                return null;
            }
        }

        public override int ItemCount
        {
            get
            {
                // Counts the caller's list as it is at the time of the query.
                return mNoRecordsList.Count();
            }
        }

    }
}
