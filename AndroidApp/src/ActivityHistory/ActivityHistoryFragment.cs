/*
 * A fragment type with no members of its own; all its behavior comes from PlainFragment.
 */
namespace AndroidApp.Source.App.ActivityHistory
{
    public class ActivityHistoryFragment : PlainFragment
    {
    }
}
