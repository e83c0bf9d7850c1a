/*
 * An empty PlainFragment subclass, so all of its behaviour comes from PlainFragment.
 */
namespace AndroidApp.Source.App.VestedBalance
{
    public class VestedBalanceFragment : PlainFragment
    {
    }
}
