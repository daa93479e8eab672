/*
 * The RecyclerView counterpart of the list adapter. OnCreateViewHolder inflates the row layout and
 * wraps it with ViewHolderFactory, and OnBindViewHolder hands each model to BindView. Row clicks
 * are forwarded through OnItemClick together with the clicked model. BindView and
 * ViewHolderFactory must be set before rows are created or bound.
 */
using System;
using Android.Content;
using Android.Support.V7.Widget;
using Android.Views;
using System.Collections.Generic;
using Android.Runtime;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public sealed class BaseRecyclerViewAdapter<TModel, TViewHolder> : RecyclerView.Adapter where TViewHolder : XFramework.Droid.Utils.ViewHolderWithPositionListener
    {
        private readonly List<TModel> _items;
        private readonly int _layoutId;

        public event Action<TViewHolder, TModel> OnItemClick;

        public Action OnBottomListReached { get; set; }

        public Action<TModel, TViewHolder> BindView { get; set; }

        public Func<View, TViewHolder> ViewHolderFactory { get; set; }

        public BaseRecyclerViewAdapter(List<TModel> items, int layoutId)
        {
            _items = items;
            _layoutId = layoutId;
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            if (BindView == null)
            {
                throw new Exception("Assign the BindView property of the adapter");
            }
            if (ViewHolderFactory == null)
            {
                throw new Exception("Assign the ViewHolderFactory property of the adapter");
            }

            // The cast holds because every holder this adapter binds was made by ViewHolderFactory
            // in OnCreateViewHolder.
            BindView(_items[position], (TViewHolder)holder);
            if (position + 1 == _items.Count && OnBottomListReached != null)
            {
                OnBottomListReached();
            }
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            // Passing the parent with attachToRoot false gives the row the RecyclerView's layout
            // params, while the RecyclerView still does the attaching itself.
            var itemView = LayoutInflater.From(parent.Context).Inflate(_layoutId, parent, false);
            var holder = ViewHolderFactory(itemView);
            // The model is looked up from the reported position at click time, so a recycled row
            // maps to the item it shows now.
            holder.OnItemClick += pos =>
            {
                OnItemClick(holder, _items[pos]);
            };
            return holder;
        }

        public override int ItemCount
        {
            get
            {
                // A null list shows as an empty one.
                return _items?.Count ?? 0;
            }
        }
    }
}
