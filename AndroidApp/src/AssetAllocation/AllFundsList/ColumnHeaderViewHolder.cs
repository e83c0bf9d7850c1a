/*
 * Binds the header row of a horizontally scrolling fund table. The constructor looks up eight
 * column headers by id, and each is held as a Header holding its cell, title, up and down chevrons
 * and selection background. BindToItemData accepts only a TopCategory. For each column it sets the
 * title, ties chevron and background visibility to the category's observables, and sends header
 * taps back to the category with that column's type. It also scrolls the header strip to each
 * value of the shared scroll-position stream. These subscriptions share one CompositeDisposable,
 * which each bind replaces and recycling disposes. GetColumnWidths reports the measured cell
 * widths so other rows can match them.
 */
using System;
using System.Collections.Generic;
using Android.Views;
using AndroidApp.Resources;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using Shared.Source.App.AssetAllocation.AllFundsList;
using Shared.Source.Util.Extensions;
using static Shared.Source.App.AssetAllocation.AllFundsList.TopCategory;

namespace AndroidApp.Source.App.AssetAllocation.AllFundsList
{
    public class ColumnHeaderViewHolder
    {
        /// <summary>
        /// A struct, so copies share the same view references, and calling its methods on a copy
        /// still changes the views on screen.
        /// </summary>
        private struct Header
        {
            internal AppCompatTextView ColumnName;
            internal View UpChevron;
            internal View DownChevron;
            internal View SelectedBackground;
            internal View HeaderItem;

            /// <summary>
            /// Invisible keeps the chevron's space, so the column title does not shift when the
            /// indicator toggles; the two methods below do the same for their views.
            /// </summary>
            internal void ShowDownChevron(bool show)
            {
                DownChevron.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
            }

            internal void ShowUpChevron(bool show)
            {
                UpChevron.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
            }

            internal void ShowSelectedBackground(bool show)
            {
                SelectedBackground.Visibility = show ? ViewStates.Visible : ViewStates.Invisible;
            }
        }
        
        private readonly Android.Widget.HorizontalScrollView _scrollView;
        private readonly Header _expenseRatio;
        private readonly Header _morningstarRating;
        private readonly Header _returnYtd;
        private readonly Header _return1Year;
        private readonly Header _return5Year;
        private readonly Header _return10Year;
        private readonly Header _sinceInception;
        private readonly Header _asOfDate;
        /// <summary>
        /// Null until the first BindToItemData, then replaced by a fresh container on each bind.
        /// </summary>
        private System.Reactive.Disposables.CompositeDisposable? _disposable;
        
        public ColumnHeaderViewHolder(View itemView)
        {
            // Wraps the header cells; SubscribeToScrollPosition moves it to follow the shared
            // horizontal offset.
            _scrollView = itemView.FindViewById<Android.Widget.HorizontalScrollView>(Resource.Id.all_funds_list_header_rows_scroll_view);

            // Each id locates one column's cell, and the child views are then looked up inside
            // that cell, so all columns can reuse the same child ids without clashing.
            _expenseRatio = GetHeaderViews(itemView, Resource.Id.all_funds_expense_ratio_header_cell);
            _morningstarRating = GetHeaderViews(itemView, Resource.Id.all_funds_morningstar_rating_rows_header_cell);
            _returnYtd = GetHeaderViews(itemView, Resource.Id.all_funds_return_ytd_header_cell);
            _return1Year = GetHeaderViews(itemView, Resource.Id.all_funds_return_1_year_header_cell);
            _return5Year = GetHeaderViews(itemView, Resource.Id.all_funds_return_5_year_header_cell);
            _return10Year = GetHeaderViews(itemView, Resource.Id.all_funds_return_10_year_header_cell);
            _sinceInception = GetHeaderViews(itemView, Resource.Id.all_funds_since_inception_rows_header_cell);
            _asOfDate = GetHeaderViews(itemView, Resource.Id.all_funds_as_of_date_header_cell);
        }

        /// <summary>
        /// Stops a recycled row from reacting to its old category's streams and scroll position.
        /// </summary>
        public void OnViewRecycled()
        {
            _disposable.Dispose();
        }

        /// <summary>
        /// The order is fixed: expense ratio, rating, year-to-date, 1, 5 and 10 year, since
        /// inception (reported as ColumnType.AllTime), as-of date. Widths come from the laid-out
        /// cells, so they read 0 before the first layout pass.
        /// </summary>
        public List<(ColumnType columnType, int width)> GetColumnWidths()
        {
            var list = new List<(ColumnType columnType, int width)>();
            list.Add((ColumnType.ExpenseRatio, _expenseRatio.HeaderItem.Width));
            list.Add((ColumnType.MorningstarRating, _morningstarRating.HeaderItem.Width));
            list.Add((ColumnType.ReturnYtd, _returnYtd.HeaderItem.Width));
            list.Add((ColumnType.Return1Year, _return1Year.HeaderItem.Width));
            list.Add((ColumnType.Return5Year, _return5Year.HeaderItem.Width));
            list.Add((ColumnType.Return10Year, _return10Year.HeaderItem.Width));
            list.Add((ColumnType.AllTime, _sinceInception.HeaderItem.Width));
            list.Add((ColumnType.AsOfDate, _asOfDate.HeaderItem.Width));

            return list;
        }

        public void BindToItemData(IAllFundsListItem data, IObservable<int> scrollPosition)
        {
            // Any other list item leaves the row and its existing subscriptions as they were.
            if (!(data is TopCategory topCategory)) return;

            // Disposing first keeps the previous category's streams from still updating these
            // reused views. The new container must exist before the calls below add to it.
            _disposable?.Dispose();
            _disposable = new System.Reactive.Disposables.CompositeDisposable();

            //Bind Headers to Item Data
            BindToItemData(topCategory.ExpenseRatio, _expenseRatio);
            SetClickListener(topCategory, _expenseRatio, ColumnType.ExpenseRatio);

            BindToItemData(topCategory.MorningStarRating, _morningstarRating);
            SetClickListener(topCategory, _morningstarRating, ColumnType.MorningstarRating);

            BindToItemData(topCategory.ReturnYtd, _returnYtd);
            SetClickListener(topCategory, _returnYtd, ColumnType.ReturnYtd);

            BindToItemData(topCategory.Return1Year, _return1Year);
            SetClickListener(topCategory, _return1Year, ColumnType.Return1Year);

            BindToItemData(topCategory.Return5Year, _return5Year);
            SetClickListener(topCategory, _return5Year, ColumnType.Return5Year);

            BindToItemData(topCategory.Return10Year, _return10Year);
            SetClickListener(topCategory, _return10Year, ColumnType.Return10Year);

            BindToItemData(topCategory.SinceInception, _sinceInception);
            // The since-inception column reports taps as ColumnType.AllTime, matching
            // GetColumnWidths.
            SetClickListener(topCategory, _sinceInception, ColumnType.AllTime);

            BindToItemData(topCategory.AsOfDate, _asOfDate);
            SetClickListener(topCategory, _asOfDate, ColumnType.AsOfDate);
            
            //Subscribe To Scroll Events
            SubscribeToScrollPosition(scrollPosition);
        }

        private Header GetHeaderViews(View itemView, int id)
        {
            var column = itemView.FindViewById(id);
            return GetHeaderViews(column);
        }

        private static Header GetHeaderViews(View itemView)
        {
            return new Header
            {
                HeaderItem = itemView,
                SelectedBackground = itemView.FindViewById(Resource.Id.all_funds_column_click_background),
                ColumnName = itemView.FindViewById<AppCompatTextView>(Resource.Id.all_funds_column_name_text_view),
                UpChevron = itemView.FindViewById(Resource.Id.all_funds_column_up_chevron),
                DownChevron = itemView.FindViewById(Resource.Id.all_funds_column_down_chevron)
            };
        }

        /// <summary>
        /// The title is set once. Chevron and background visibility follow the category's
        /// observables for as long as their subscriptions stay in _disposable.
        /// </summary>
        private void BindToItemData(TopCategory.Header headerData, Header header)
        {
            header.ColumnName.Text = headerData.ColumnName;
            headerData.ShowDownChevron
                .ObserveOnCurrentThread()
                .SafeSubscribe(header.ShowDownChevron)
                .AddToCompositeDisposable(_disposable);
            
            headerData.ShowUpChevron
                .ObserveOnCurrentThread()
                .SafeSubscribe(header.ShowUpChevron)
                .AddToCompositeDisposable(_disposable);
            
            headerData.ShowSelectedBackground
                .ObserveOnCurrentThread()
                .SafeSubscribe(header.ShowSelectedBackground)
                .AddToCompositeDisposable(_disposable);
        }

        /// <summary>
        /// SetOnClickListener replaces any earlier listener, so a rebound row reports taps only to
        /// the current category. The lambda captures the column type, which lets one method serve
        /// all eight headers.
        /// </summary>
        private static void SetClickListener(TopCategory itemData, Header header, ColumnType type)
        {
            header.HeaderItem.SetOnClickListener(new ViewClickListener(() => itemData.OnHeaderPressed(type)));
        }
        
        /// <summary>
        /// Post queues the subscription to run later on the scroll view's thread, and it joins
        /// whichever _disposable is current when the posted action runs. Each value is an x offset,
        /// and y stays 0.
        /// </summary>
        private void SubscribeToScrollPosition(IObservable<int> scrollPosition)
        {
            _scrollView.Post(() =>
            {
                scrollPosition
                    .ObserveOnCurrentThread()
                    .SafeSubscribe(x => _scrollView.ScrollTo(x, 0))
                    .AddToCompositeDisposable(_disposable);
            });
        }

    }
}
