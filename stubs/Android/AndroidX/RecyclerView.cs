// Stand-in for AndroidX.RecyclerView and AndroidX.SwipeRefreshLayout: every adapter item is created and bound as a child view.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Graphics;
using Android.Util;
using Android.Views;

namespace AndroidX.RecyclerView.Widget
{
    /// <summary>Shows all the adapter's items as children, in position order (no scrolling, no recycling).</summary>
    public class RecyclerView : ViewGroup
    {
        private Adapter _adapter;
        private readonly List<ViewHolder> _holders = new();

        public RecyclerView(Context context) : base(context) { }
        public RecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool HasFixedSize { get; set; }
        /// <summary>
        /// The layout manager is ignored here, so every item is just a child in position order;
        /// AndroidX's RecyclerView lays out nothing without one.
        /// </summary>
        public void SetLayoutManager(LayoutManager layout) { }
        public void AddItemDecoration(ItemDecoration decor) { }

        public void SetAdapter(Adapter adapter)
        {
            if (_adapter != null) _adapter.Views.Remove(this);
            _adapter = adapter;
            adapter?.Views.Add(this);
            Rebuild();
        }

        internal void Rebuild()
        {
            RemoveAllViews();
            _holders.Clear();
            if (_adapter == null) return;
            for (var i = 0; i < _adapter.ItemCount; i++)
            {
                // The view type is always 0 here, while AndroidX passes the adapter's
                // GetItemViewType for each position.
                var holder = _adapter.OnCreateViewHolder(this, 0);
                holder.Position = i;
                _adapter.OnBindViewHolder(holder, i);
                _holders.Add(holder);
                AddView(holder.ItemView);
            }
        }

        internal void Rebind(int position)
        {
            if (position >= 0 && position < _holders.Count) _adapter.OnBindViewHolder(_holders[position], position);
        }

        public abstract class Adapter : Java.Lang.Object
        {
            internal readonly List<RecyclerView> Views = new();

            public abstract int ItemCount { get; }
            public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);
            public abstract void OnBindViewHolder(ViewHolder holder, int position);

            public void NotifyDataSetChanged() => Views.ForEach(v => v.Rebuild());
            public void NotifyItemChanged(int position) => Views.ForEach(v => v.Rebind(position));
            public void NotifyItemRemoved(int position) => Views.ForEach(v => v.Rebuild());
            public void NotifyItemInserted(int position) => Views.ForEach(v => v.Rebuild());
        }

        public abstract class ViewHolder : Java.Lang.Object
        {
            protected ViewHolder(View itemView) { ItemView = itemView; }
            public View ItemView { get; }
            public int Position { get; internal set; } = -1;
            public int LayoutPosition => Position;
        }

        public abstract class LayoutManager : Java.Lang.Object { }

        public abstract class ItemDecoration : Java.Lang.Object
        {
            public virtual void GetItemOffsets(Rect outRect, View view, RecyclerView parent, State state) { }
        }

        public class State : Java.Lang.Object { }
    }

    public class LinearLayoutManager : RecyclerView.LayoutManager
    {
        public LinearLayoutManager(Context context) { }
    }

    public class GridLayoutManager : LinearLayoutManager
    {
        public GridLayoutManager(Context context, int spanCount) : base(context) { }
    }
}

namespace AndroidX.SwipeRefreshLayout.Widget
{
    public class SwipeRefreshLayout : ViewGroup
    {
        public SwipeRefreshLayout(Context context) : base(context) { }
        public SwipeRefreshLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

        public bool Refreshing { get; set; }
        public event EventHandler Refresh;

        public void SetColorSchemeColors(params int[] colors) { }

        /// <summary>The user's swipe down: the spinner shows and Refresh is raised.</summary>
        public void PerformRefresh()
        {
            Refreshing = true;
            Refresh?.Invoke(this, EventArgs.Empty);
        }
    }
}
