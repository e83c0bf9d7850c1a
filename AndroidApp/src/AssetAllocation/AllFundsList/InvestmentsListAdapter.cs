/*
 * Feeds a RecyclerView that shows fund categories as one flattened list and keeps every row
 * scrolled horizontally in step. SetItems flattens top categories, subcategories and investments
 * and then appends a disclosure row. Each item's Type becomes its view type, which picks the
 * holder to inflate. The two touch handlers turn horizontal drags into a bounded offset and push
 * it through a BehaviorSubject. Header and investment holders subscribe to that subject when
 * bound. Each time a top-category header is inflated and laid out, the adapter measures its column
 * widths and scroll range and replays the widths to investment rows so their cells line up.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using Android.Widget;
using AndroidApp.Resources;
using AndroidX.RecyclerView.Widget;
using Android.Views;
using Java.Lang;
using Shared.Source.App.AssetAllocation;
using Shared.Source.App.AssetAllocation.AllFundsList;
using Shared.Source.Util;
using Shared.Source.Util.Extensions;
using static Shared.Source.App.AssetAllocation.AllFundsList.TopCategory;

namespace AndroidApp.Source.App.AssetAllocation.AllFundsList
{
    public class InvestmentsListAdapter : RecyclerView.Adapter
    {
        /// <summary>
        /// Zero until SetItems has been called.
        /// </summary>
        public override int ItemCount => _items?.ItemCount() ?? 0;

        private IListDataSource<IAllFundsListItem>? _items;
        /// <summary>
        /// Keeps only the latest measured width list, so investment rows inflated later still
        /// receive it.
        /// </summary>
        private readonly ReplaySubject<List<(ColumnType columnType, int width)>> _columnWidths = new ReplaySubject<List<(ColumnType columnType, int width)>>(1);
        /// <summary>
        /// Starts at 0 and gives its latest offset to each new subscriber, so a freshly bound row
        /// opens at the current horizontal position.
        /// </summary>
        private readonly BehaviorSubject<int> _horizontalScroll = new BehaviorSubject<int>(0);
        private readonly AllFundsListViewModel _viewModel;
        /// <summary>
        /// Kept as a float so sub-pixel drag deltas accumulate; only the truncated whole number is
        /// published.
        /// </summary>
        private float _horizontalScrollPosition;
        private float _lastScrollX;
        /// <summary>
        /// The upper bound of the horizontal offset. It stays 0 until a top-category header has
        /// been laid out.
        /// </summary>
        private int _totalScrollWidth;

        public InvestmentsListAdapter(AllFundsListViewModel viewModel)
        {
            _viewModel = viewModel;
        }

        /// <summary>
        /// The first call builds the list, and later calls clear and refill the same instance.
        /// Either way the disclosure row is appended last, so it always ends the list, and
        /// NotifyDataSetChanged then rebinds every row.
        /// </summary>
        public void SetItems(IListDataSource<IAllFundsListItem> items)
        {
            if (_items == null)
            {
                var data = new ListDataSource<IAllFundsListItem>();
                data.SetData(MapItems(items));
                _items = data;
            }
            else
            {
                _items.Clear();
                _items.AddRange(MapItems(items));
            }
            
            _items.Add(new DisclosureLinkRow(_viewModel.OnDisclaimerLinkPressed));
            NotifyDataSetChanged();
        }

        /// <summary>
        /// Take a top category A with subcategories S1 (HasInvestments true, investments i1 and i2)
        /// and S2 (HasInvestments false). It yields A, S1, i1, i2, and S2 is dropped. A top
        /// category with no subcategory that has investments is dropped entirely, and input items
        /// that are not top categories are skipped.
        /// </summary>
        private List<IAllFundsListItem> MapItems(IListDataSource<IAllFundsListItem> items)
        {
            var newList = new List<IAllFundsListItem>();
            for (var i = 0; i < items.ItemCount(); i++)
            {
                var item = items.ItemAtIndex(i);
                if (item is TopCategory category)
                {
                    if (category.SubCategories?.Any(x => x.HasInvestments) == true)
                    {
                        newList.Add(category);
                        foreach (var subCategory in category.SubCategories)
                        {
                            if (subCategory.HasInvestments)
                            {
                                newList.Add(subCategory);
                                newList.AddRange(subCategory.Investments.ToList());
                            }
                        }
                    }
                }
            }
            
            return newList;
        }
        
        /// <summary>
        /// Gives the sticky header delegates into this adapter's items, plus the scroll stream, so
        /// it can bind a top-category holder for any position and scroll with the list.
        /// </summary>
        public TopCategoryStickyHeader GetTopCategoryStickyHeader()
        {
            return new TopCategoryStickyHeader(BindItem, GetItem, _horizontalScroll);
        }

        /// <summary>
        /// A Down event only records where the finger landed, and HandleTouchEvent measures the
        /// drag from that point.
        /// </summary>
        public bool HandleInterceptTouchEvent(View v, MotionEvent e)
        {
            if (e.Action == MotionEventActions.Down)
            {
                StartHorizontalScroll(e.RawX);
            }
            
            //Returning true sends this event to the onTouch below...
            return e.Action == MotionEventActions.Move;
        }

        public bool HandleTouchEvent(View v, MotionEvent e)
        {
            if (e.Action == MotionEventActions.Move)
            {
                UpdateHorizontalScroll(e.RawX);
            }
            
            return false;
        }
        
        /// <summary>
        /// The item's Type value doubles as the view type, and OnCreateViewHolder casts it back.
        /// </summary>
        public override int GetItemViewType(int position)
        {
            var item = _items.ItemAtIndex(position);
            return (int)item.Type;
        }

        public override RecyclerView.ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType)
        {
            var type = (ItemType) viewType;
            switch (type)
            {
                case ItemType.TopCategory:
                    return InflateTopCategoryViewHolder(parent);
                
                case ItemType.SubCategory:
                    return SubCategoryViewHolder.Inflate(parent);
                
                case ItemType.Investment:
                    return InflateInvestmentViewHolder(parent);
                
                case ItemType.DisclaimerButtonRow:
                    return DisclosureLinkViewHolder.Inflate(parent);

                default:
                    return null!;
            }
        }

        public override void OnBindViewHolder(RecyclerView.ViewHolder holder, int position)
        {
            var item = _items.ItemAtIndex(position);
            // Only top-category and investment holders receive the scroll stream, and investment
            // rows also get their position.
            switch (holder)
            {
                case TopCategoryViewHolder topCategoryViewHolder:
                    topCategoryViewHolder.BindToItemData(item, _horizontalScroll);
                    break;
                case SubCategoryViewHolder subCategoryViewHolder:
                    subCategoryViewHolder.BindToItemData(item);
                    break;
                case InvestmentViewHolder investmentViewHolder:
                    investmentViewHolder.BindToItemData(item, _horizontalScroll, position);
                    break;
                case DisclosureLinkViewHolder disclosures:
                    disclosures.BindToItemData(item);
                    break;
            }
        }
        
        /// <summary>
        /// Only these two holder kinds keep subscriptions, so only they release them before the
        /// view is reused; the base call comes last.
        /// </summary>
        public override void OnViewRecycled(Java.Lang.Object holder)
        {
            switch (holder)
            {
                case TopCategoryViewHolder top:
                    top.OnViewRecycled();
                    break;
                case InvestmentViewHolder inv:
                    inv.OnViewRecycled();
                    break;
            }
            
            base.OnViewRecycled(holder);
        }
        
        private void StartHorizontalScroll(float startX)
        {
            _lastScrollX = startX;
        }

        /// <summary>
        /// deltaX is the previous x minus the new x, so dragging left raises the offset. For
        /// example, last x 300, new x 280 and position 50 give deltaX 20 and position 70, which
        /// Limit keeps within 0 to _totalScrollWidth before 70 is published.
        /// </summary>
        private void UpdateHorizontalScroll(float newX)
        {
            var deltaX = _lastScrollX - newX;
            _lastScrollX = newX;
            _horizontalScrollPosition += deltaX;
            
            _horizontalScrollPosition = _horizontalScrollPosition.Limit(0, _totalScrollWidth);
            _horizontalScroll.OnNext((int) _horizontalScrollPosition);
        }
        
        /// <summary>
        /// The measurements are deferred with Post because view widths read 0 until layout has run.
        /// </summary>
        private TopCategoryViewHolder InflateTopCategoryViewHolder(ViewGroup parent)
        {
            var vh = TopCategoryViewHolder.Inflate(parent);
            vh.ItemView.Post(() =>
            {
                var headerContainerView = vh.ItemView.FindViewById<Android.Widget.HorizontalScrollView>(Resource.Id.all_funds_list_header_rows_scroll_view);
                var headerRowsContainer = vh.ItemView.FindViewById<LinearLayout>(Resource.Id.all_funds_rows_header_horizontal_scroll_container);
                // Content width minus visible width plus padding. For example, a 1200-pixel row of
                // columns inside a 400-pixel scroll view with 16 pixels of padding on each side
                // gives 1200 - 400 + 32 = 832 pixels of travel.
                _totalScrollWidth = headerRowsContainer.Width;
                _totalScrollWidth -= headerContainerView.Width;
                _totalScrollWidth += headerContainerView.PaddingStart + headerContainerView.PaddingEnd;
                _columnWidths.OnNext(vh.GetColumnWidths());
            });
            return vh;
        }

        private InvestmentViewHolder InflateInvestmentViewHolder(ViewGroup parent)
        {
            var vh = InvestmentViewHolder.Inflate(parent);
            // Take(1) means each investment row applies a single width list: the one replayed, or
            // the first published after inflation. Later measurements do not reach it.
            _columnWidths
                .Take(1)
                .ObserveOnCurrentThread()
                .SafeSubscribe(list => vh.SetColumnWidths(list));

            return vh;
        }
        
        /// <summary>
        /// Returns null when SetItems has not been called yet.
        /// </summary>
        private IAllFundsListItem? GetItem(int position)
        {
            return _items?.ItemAtIndex(position);
        }
        
        /// <summary>
        /// The sticky header uses this to rebind its holder, and a null holder is ignored.
        /// </summary>
        private void BindItem(TopCategoryViewHolder holder, int position)
        {
            var item = _items.ItemAtIndex(position);
            holder?.BindToItemData(item, _horizontalScroll);
        }
    }
}
