// A stand-in for the Android support library's RecyclerView: SetAdapter creates and binds a holder for every item
// through the app's adapter, and keeps the row views as its children.
using System.Collections.Generic;
using Android.Content;
using Android.Views;

namespace Android.Support.V7.Widget
{
    public class RecyclerView : ViewGroup
    {
        public RecyclerView(Context context) : base(context) { }

        internal List<View> Rows => Children;

        public void SetLayoutManager(LayoutManager layout) { }

        /// <summary>
        /// Binds every item at once, with view type 0; Android's RecyclerView instead creates and
        /// binds rows lazily during layout, only those on screen.
        /// </summary>
        public void SetAdapter(Adapter adapter)
        {
            Children.Clear();
            for (int position = 0; position < adapter.ItemCount; position++)
            {
                var holder = adapter.OnCreateViewHolder(this, 0);
                adapter.OnBindViewHolder(holder, position);
                AddView(holder.ItemView);
            }
        }

        public int GetChildLayoutPosition(View child) => Children.IndexOf(child);

        public abstract class Adapter
        {
            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);
        }

        public abstract class ViewHolder
        {
            public View ItemView { get; }
            protected ViewHolder(View itemView) { ItemView = itemView; }
        }

        public abstract class LayoutManager { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
    }
}
