/*
 * Supplies the localized tab title for the future-contributions view; the IViewModel lifecycle
 * hooks below have no work to do and hold no state.
 */
using Shared.Resources.Localization;
using Shared.Source.App.Base;

namespace Shared.Source.App.AssetAllocation
{
    public class FutureContributionsViewModel : IViewModel
    {
        public static string TabTitle
        {
            get
            {
                return LocalizedStrings.AssetAllocation_FutureContributions_Tab_Title;
            }
        }

        public void SetUp(ISetupData setupData = null)
        {

        }

        public void ViewDidShow()
        {

        }

        public void TearDown()
        {

        }
    }
}
