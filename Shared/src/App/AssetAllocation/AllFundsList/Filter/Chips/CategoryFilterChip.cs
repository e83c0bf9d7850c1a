using System;
using System.Collections.Generic;
using System.Linq;
using Shared.Source.App.AssetAllocation.AllFundsList.Filter.Chips;
using Shared.Source.GraphQL.AppModels;

namespace Shared.Source.App.AssetAllocation.AllFundsList.Filter.Chips
{
	/// <summary>
	/// Determines what should be displayed for the 'Category' Filter, how many selected and how to display.
	/// </summary>
	public class CategoryFilterChip : IFilterChip
	{
		public FilterChipType Type => FilterChipType.Category;

		public readonly List<AllInvestmentsModel.AssetTopCategory> CategoryFilters;

		/// <summary>
		/// CategoryFilterChip constructor
		/// </summary>
		/// <param name="filters">The selected top categories.</param>
		public CategoryFilterChip(List<AllInvestmentsModel.AssetTopCategory> filters)
		{
			// A null argument becomes an empty list, so the null checks below never match.
			CategoryFilters = filters ?? new List<AllInvestmentsModel.AssetTopCategory>();
		}

		/// <summary>
		/// Displayed only while not all of the categories are selected.
		/// </summary>
		public bool ShouldDisplay => CategoryFilters != null && CategoryFilters.Count <= 4;

		/// <summary>
		/// If only one is selected the text will be '1' and the singular text, otherwise the number and the plural text.
		/// </summary>
		public string FilterChipText
		{
			get
			{
				// Matches ShouldDisplay: five or more gives empty text.
				if (CategoryFilters == null || CategoryFilters.Count >= 5)
					return string.Empty;

				// With none selected, the plural form is used, for example "0" plus the plural
				// text.
				if (CategoryFilters.Any() == false)
					return $"0 {AllFundsListViewModel.FilterChipCategoriesText_Plural}";

				return CategoryFilters.Count == 1
					? $"1 {AllFundsListViewModel.FilterChipCategoryText_Singular}"
					: $"{CategoryFilters.Count} {AllFundsListViewModel.FilterChipCategoriesText_Plural}";
			}
		}
	}
}
