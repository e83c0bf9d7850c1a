/*
 * A top-level group of the all-funds list that aggregates its subcategories and sorts their
 * investments by column. Investments and counts are computed from the subcategories on each read,
 * skipping empty ones, so a replaced subcategory list shows up at once. Nine column headers keep
 * their selection and sort direction and push them to the UI through replaying subjects. A header
 * press updates every header, reorders each subcategory's investments, and then calls SortAction
 * so the view can redraw. Category presses go to TapAction with this group's category.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reactive.Subjects;
using Shared.Resources.Localization;
using static Shared.Source.App.AssetAllocation.List.AssetTopCategory;
using Shared.Source.GraphQL.AppModels;
using Shared.Source.Util;

namespace Shared.Source.App.AssetAllocation.AllFundsList
{
    public class TopCategory : IAllFundsListItem, ITopCategory
    {
        public ItemType Type => ItemType.TopCategory;

        /// <summary>
        /// A new list is built on every read from the non-empty subcategories in their order;
        /// changing it does not change the subcategories.
        /// </summary>
        public List<Investment> Investments => SubCategories == null
            ? new List<Investment>()
            : SubCategories.Where(x => x.HasInvestments).SelectMany(x => x.Investments).ToList();

        public string Name;
        public Color Color;
        public string Count => InvestmentCount.ToString();
        public List<SubCategory> SubCategories;
        /// <summary>
        /// Sums over the subcategories, each of which counts a null investment list as zero.
        /// </summary>
        public int InvestmentCount => SubCategories == null ? 0 : SubCategories.Sum(x => x.InvestmentCount);
        public bool HasInvestments
        {
            get
            {
                return InvestmentCount > 0;
            }
        }

        public AllInvestmentsModel.AssetTopCategory Category { get; internal set; }
        public System.Action<AllInvestmentsModel.AssetTopCategory> TapAction { get; internal set; }

        public void OnCategoryPressed()
        {
            TapAction?.Invoke(Category);
        }

        /// <summary>
        /// Called after a header press has reordered the investments, so the list can be redrawn.
        /// </summary>
        public System.Action? SortAction { get; internal set; }

        /// <summary>
        /// Selects the pressed column and clears the other headers; the first press sorts down, a
        /// second press on the same column flips the direction. Each subcategory's investments are
        /// ordered by the column, with values that are not available last.
        /// </summary>
        public void OnHeaderPressed(ColumnType type)
		{
            // All nine headers are in this array, so pressing one clears the selection and
            // chevrons of all the others.
            var headers = new[] { ExpenseRatio, MorningStarRating, ReturnYtd, Return1Year, Return3Year, Return5Year, Return10Year, SinceInception, AsOfDate };
            foreach (var header in headers)
            {
                var pressed = header.Type == type;
                // Trace: a first press on a column was not selected, so it sorts down. A second
                // press finds it selected and down, so down turns false and the up chevron shows.
                // A third press finds it selected but not down, so it goes down again.
                header.IsSortingDown = pressed && !(header.IsSelected && header.IsSortingDown);
                header.IsSelected = pressed;
                // ReplaySubject(1) keeps only the latest value, so a view that subscribes later
                // still receives the current state.
                header.ShowSelectedBackgroundSubject.OnNext(pressed);
                header.ShowDownChevronSubject.OnNext(header.IsSortingDown);
                header.ShowUpChevronSubject.OnNext(pressed && !header.IsSortingDown);
            }

            // At most one header is selected after the loop, so this is the pressed header's
            // direction.
            var sortingDown = headers.Any(x => x.IsSortingDown);
            foreach (var subCategory in (SubCategories ?? new List<SubCategory>()).Where(x => x.HasInvestments))
            {
                // Ordering by "value is null" puts false before true, so rows with a value come
                // first and rows without one stay last in both directions; OrderBy is stable, so
                // ties keep their order.
                var available = subCategory.Investments.OrderBy(x => SortValue(x, type) == null);
                // A new list is assigned to the subcategory, so a reference to the old list keeps
                // the old order.
                subCategory.Investments = (sortingDown
                    ? available.ThenByDescending(x => SortValue(x, type))
                    : available.ThenBy(x => SortValue(x, type))).ToList();
            }

            SortAction?.Invoke();
        }

        /// <summary>
        /// The value a column sorts by, read back from the text the row shows; "N/A" and other
        /// text that is not a number or date give null.
        /// </summary>
        private static decimal? SortValue(Investment investment, ColumnType type) => type switch
        {
            ColumnType.ExpenseRatio => ParsePercent(investment.ExpenseRatio),
            ColumnType.MorningstarRating => investment.RatingValue,
            ColumnType.ReturnYtd => ParsePercent(investment.ReturnYtd),
            ColumnType.Return1Year => ParsePercent(investment.Return1Year),
            ColumnType.Return5Year => ParsePercent(investment.Return5Year),
            ColumnType.Return10Year => ParsePercent(investment.Return10Year),
            ColumnType.AllTime => ParsePercent(investment.SinceInception),
            ColumnType.AsOfDate => DateTime.TryParseExact(investment.AsOfDate, "MM/dd/yyyy", CultureInfo.InvariantCulture, DateTimeStyles.None, out var date) ? date.Ticks : (decimal?)null,
            _ => null
        };

        /// <summary>
        /// Trailing percent signs are stripped and the rest is parsed with the invariant culture:
        /// "1.25%" gives 1.25, "-0.5%" gives -0.5, and "N/A", null or empty text give null.
        /// </summary>
        private static decimal? ParsePercent(string text) =>
            decimal.TryParse(text?.TrimEnd('%'), NumberStyles.Number, CultureInfo.InvariantCulture, out var value) ? value : (decimal?)null;

        /// <summary>
        /// Column names are used as written here; only the all-time header takes its text from the
        /// localized strings.
        /// </summary>
        public readonly Header ExpenseRatio      = new Header{ColumnName = "*EXPENSE RATIO*", Type = ColumnType.ExpenseRatio};
        public readonly Header MorningStarRating = new Header{ColumnName = "*MORNINGSTAR*", Type = ColumnType.MorningstarRating};
        public readonly Header ReturnYtd         = new Header{ColumnName = "*YTD RETURN*", Type = ColumnType.ReturnYtd};
        public readonly Header Return1Year       = new Header{ColumnName = "*1 YR RETURN*", Type = ColumnType.Return1Year};
        public readonly Header Return3Year       = new Header{ColumnName = "*3 YR RETURN*", Type = ColumnType.Return3Year};
        public readonly Header Return5Year       = new Header{ColumnName = "*5 YR RETURN*", Type = ColumnType.Return5Year};
        public readonly Header Return10Year      = new Header{ColumnName = "*10 YR RETURN*", Type = ColumnType.Return10Year};
        public readonly Header SinceInception    = new Header{ColumnName = LocalizedStrings.All_Funds_ColumnHeader_AllTime, Type = ColumnType.AllTime};
        public readonly Header AsOfDate          = new Header{ColumnName = "*AS OF DATE*", Type = ColumnType.AsOfDate};

        /// <summary>
        /// State of one column header. Selection and sort direction are internal and are changed
        /// only by OnHeaderPressed; the UI reads them through the three observables.
        /// </summary>
        public class Header
        {
            public string ColumnName;
            internal ColumnType Type;
            internal bool IsSelected;
            internal bool IsSortingDown;

            public IObservable<bool> ShowSelectedBackground => ShowSelectedBackgroundSubject;
            public IObservable<bool> ShowDownChevron => ShowDownChevronSubject;
            public IObservable<bool> ShowUpChevron => ShowUpChevronSubject;

           /// <summary>
           /// Triggers the UI To display the selected background.
           /// </summary>
           internal readonly ReplaySubject<bool> ShowSelectedBackgroundSubject = new ReplaySubject<bool>(1);
			/// <summary>
			/// Triggers the UI To display the down chevron.
			/// </summary>
			internal readonly ReplaySubject<bool> ShowDownChevronSubject = new ReplaySubject<bool>(1);
            /// <summary>
            /// Triggers the UI To display the up chevron.
            /// </summary>
            internal readonly ReplaySubject<bool> ShowUpChevronSubject = new ReplaySubject<bool>(1);

            /// <summary>
            /// Each subject is seeded with false, so a subscriber sees an unselected header with no
            /// chevrons before any press.
            /// </summary>
            public Header()
			{
                ShowDownChevronSubject.OnNext(false);
                ShowUpChevronSubject.OnNext(false);
                ShowSelectedBackgroundSubject.OnNext(false);
            }
        }

        /// <summary>
        /// OnHeaderPressed compares each header's Type with the pressed column, and SortValue maps
        /// these values to investment fields.
        /// </summary>
        public enum ColumnType
        {
            ExpenseRatio,
            MorningstarRating,
            ReturnYtd,
            Return1Year,
            Return3Year,
            Return5Year,
            Return10Year,
            AllTime,
            AsOfDate
        }
    }
}
