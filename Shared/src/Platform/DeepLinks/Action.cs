/*
 * Lists the deep-link actions, where None, the first member, is the value an Action has by
 * default.
 */
namespace Shared.Source.Platform.DeepLinks
{
    public enum Action
    {
        None,
        Login
    }
}
