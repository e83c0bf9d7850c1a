using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using Android.Views;
using Android.Widget;
using AndroidApp.Source.Util.Listeners;
using AndroidX.AppCompat.Widget;
using AndroidX.RecyclerView.Widget;
using Shared.Resources.Localization;
using Shared.Source.App.AssetAllocation.AllFundsList;
using Shared.Source.Util.Extensions;
using static Shared.Source.App.AssetAllocation.AllFundsList.TopCategory;

namespace AndroidApp.Source.App.AssetAllocation.AllFundsList
{
    /// <summary>
    /// Row holder for one investment of the all-funds list: its name, a chevron when it can be
    /// opened, and one value under each column header, scrolled sideways with the headers.
    /// </summary>
    public class InvestmentViewHolder : RecyclerView.ViewHolder
    {
        private readonly AppCompatTextView _name;
        private readonly View _chevron;
        private readonly HorizontalScrollView _scrollView;
        private readonly Dictionary<ColumnType, AppCompatTextView> _columns;
        /// <summary>
        /// Owns the scroll subscription of one bind; it is replaced on each bind and disposed when
        /// the view is recycled.
        /// </summary>
        private CompositeDisposable? _disposable;

        public static InvestmentViewHolder Inflate(ViewGroup parent)
        {
            var itemView = LayoutInflater.From(parent.Context)
                .Inflate(Resource.Layout.fragment_all_funds_list_investment_row,
                    parent,
                    false);

            return new InvestmentViewHolder(itemView);
        }

        private InvestmentViewHolder(View itemView) : base(itemView)
        {
            _name = itemView.FindViewById<AppCompatTextView>(Resource.Id.all_funds_list_investment_name_text_view);
            _chevron = itemView.FindViewById(Resource.Id.all_funds_list_investment_chevron);
            _scrollView = itemView.FindViewById<HorizontalScrollView>(Resource.Id.all_funds_list_investment_columns_scroll_view);
            _columns = new Dictionary<ColumnType, AppCompatTextView>
            {
                [ColumnType.ExpenseRatio] = itemView.FindViewById<AppCompatTextView>(Resource.Id.all_funds_list_investment_expense_ratio_text_view),
                [ColumnType.MorningstarRating] = itemView.FindViewById<AppCompatTextView>(Resource.Id.all_funds_list_investment_morningstar_rating_text_view),
                [ColumnType.ReturnYtd] = itemView.FindViewById<AppCompatTextView>(Resource.Id.all_funds_list_investment_return_ytd_text_view),
                [ColumnType.Return1Year] = itemView.FindViewById<AppCompatTextView>(Resource.Id.all_funds_list_investment_return_1_year_text_view),
                [ColumnType.Return5Year] = itemView.FindViewById<AppCompatTextView>(Resource.Id.all_funds_list_investment_return_5_year_text_view),
                [ColumnType.Return10Year] = itemView.FindViewById<AppCompatTextView>(Resource.Id.all_funds_list_investment_return_10_year_text_view),
                [ColumnType.AllTime] = itemView.FindViewById<AppCompatTextView>(Resource.Id.all_funds_list_investment_since_inception_text_view),
                [ColumnType.AsOfDate] = itemView.FindViewById<AppCompatTextView>(Resource.Id.all_funds_list_investment_as_of_date_text_view)
            };
        }

        /// <summary>
        /// Gives each value the width of its column header, so the values line up under the
        /// headers.
        /// </summary>
        public void SetColumnWidths(List<(ColumnType columnType, int width)> widths)
        {
            foreach (var (columnType, width) in widths)
            {
                if (!_columns.TryGetValue(columnType, out var column)) continue;

                var layoutParameters = column.LayoutParameters;
                layoutParameters.Width = width;
                column.LayoutParameters = layoutParameters;
            }
        }

        public void BindToItemData(IAllFundsListItem data, IObservable<int> scrollPosition, int position)
        {
            if (!(data is Investment investment)) return;

            _name.Text = investment.Name;
            _columns[ColumnType.ExpenseRatio].Text = investment.ExpenseRatio;
            _columns[ColumnType.MorningstarRating].Text = GetRatingText(investment.RatingValue);
            _columns[ColumnType.ReturnYtd].Text = investment.ReturnYtd;
            _columns[ColumnType.Return1Year].Text = investment.Return1Year;
            _columns[ColumnType.Return5Year].Text = investment.Return5Year;
            _columns[ColumnType.Return10Year].Text = investment.Return10Year;
            _columns[ColumnType.AllTime].Text = investment.SinceInception;
            _columns[ColumnType.AsOfDate].Text = investment.AsOfDate;

            // Investments that cannot be opened show no chevron, and pressing them does nothing.
            _chevron.Visibility = investment.ShouldShowChevron ? ViewStates.Visible : ViewStates.Invisible;
            ItemView.SetOnClickListener(new ViewClickListener(investment.OnItemPressed));

            _disposable?.Dispose();
            _disposable = new CompositeDisposable();
            // Posted like the headers' scroll, so ScrollTo runs once the row is laid out.
            _scrollView.Post(() =>
            {
                scrollPosition
                    .ObserveOnCurrentThread()
                    .SafeSubscribe(x => _scrollView.ScrollTo(x, 0))
                    .AddToCompositeDisposable(_disposable);
            });
        }

        public void OnViewRecycled()
        {
            _disposable?.Dispose();
        }

        /// <summary>
        /// One star for each rating point; unrated funds show not available.
        /// </summary>
        public static string GetRatingText(int? ratingValue) =>
            ratingValue is int stars ? new string('★', stars) : LocalizedStrings.NotAvailable;
    }
}
