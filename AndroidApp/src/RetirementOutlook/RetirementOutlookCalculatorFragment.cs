/*
 * A plain tab screen with an untitled toolbar. The navigation source passed to its constructor is
 * kept in a read-only field for the life of the fragment.
 */
using Shared.Source.App.RetirementOutlook;

namespace AndroidApp.Source.App.RetirementOutlook
{
    public class RetirementOutlookCalculatorFragment : PlainFragment
    {
        private readonly RetirementOutlookCalculatorViewModel.NavigationSource _navSource;

        public RetirementOutlookCalculatorFragment(RetirementOutlookCalculatorViewModel.NavigationSource navSource)
        {
            _navSource = navSource;
        }
    }
}
