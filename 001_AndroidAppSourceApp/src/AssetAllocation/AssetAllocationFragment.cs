using Shared.Source.App.AssetAllocation;

namespace AndroidApp.Source.App.AssetAllocation
{
    public class AssetAllocationFragment : PlainFragment
    {
        protected override string ToolbarTitle => AssetAllocationViewModel.ToolbarTitle;
    }
}
