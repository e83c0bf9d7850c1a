/*
 * A PlainFragment with no overrides, showing an untitled toolbar and the shared tab buttons.
 */
namespace AndroidApp.Source.App.RetirementOutlook
{
    public class RetirementOutlookSalaryGateFragment : PlainFragment
    {
    }
}
