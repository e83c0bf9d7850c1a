/*
 * A tab screen whose toolbar title is the dashboard label from NavigationViewModel.
 */
using Shared.Source.App.Base;

namespace AndroidApp.Source.App.Dashboard
{
    public class DashboardFragment : PlainFragment
    {
        protected override string ToolbarTitle => NavigationViewModel.DashboardLabel;
    }
}
