/*
 * Adapts a list of models to a ListView. It inflates one layout per row and keeps a view holder in
 * each row view's Tag, so recycled rows reuse their holder. Callers must set BindView and
 * ViewHolderFactory before the list first draws. OnBottomListReached is an optional hook that
 * fires when the last row is bound.
 */
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Runtime;
using Android.Views;
using Android.Widget;

namespace Milerel.ZalvoTo.Mobile.Droid
{
    public sealed class BaseListViewAdapter<TModel, TViewHolder> : BaseAdapter where TViewHolder : Java.Lang.Object
    {
        private readonly int _layoutId;
        /// <summary>
        /// Held by reference, so the caller's later changes to this list show once the list view
        /// refreshes.
        /// </summary>
        private readonly List<TModel> _items;
        private readonly LayoutInflater _inflater;
        private readonly Context _context;

        public Action<TModel, TViewHolder> BindView { get; set; }

        public Action OnBottomListReached { get; set; }

        public Func<View, TViewHolder> ViewHolderFactory { get; set; }

        public BaseListViewAdapter(Context context, List<TModel> items, int layoutId)
        {
            _items = items;
            _layoutId = layoutId;
            _context = context;
            _inflater = _context.GetSystemService(Context.LayoutInflaterService) as LayoutInflater;
        }

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            // With no list, Count is 0 and no rows are requested, so this only hands back whatever
            // view it was given.
            if (_items == null)
            {
                return convertView;
            }
            if (BindView == null)
            {
                throw new Exception("Assign the BindView property of the adapter");
            }
            if (ViewHolderFactory == null)
            {
                throw new Exception("Assign the ViewHolderFactory property of the adapter");
            }

            TViewHolder holder;
            if (convertView == null)
            {
                // A null convertView means no recycled row is available. The row is inflated, its
                // holder is built once and stored in Tag, and later reuse casts it back in the
                // else branch.
                convertView = _inflater.Inflate(_layoutId, null);
                holder = ViewHolderFactory(convertView);
                convertView.Tag = holder;
            }
            else
            {
                holder = (TViewHolder)convertView.Tag;
            }
            BindView(_items[position], holder);
            // Fires every time the last row is bound, including when scrolling back to it (for
            // example, position 9 of 10 items), so the handler must tolerate repeated calls.
            if (position + 1 == _items.Count && OnBottomListReached != null)
            {
                OnBottomListReached();
            }
            return convertView;
        }

        public override Java.Lang.Object GetItem(int position)
        {
            return null;
        }

        public override long GetItemId(int position)
        {
            // The row position doubles as the item id.
            return position;
        }
        
        public override int Count
        {
            get
            {
                return _items?.Count ?? 0;
            }
        }
    }
}
