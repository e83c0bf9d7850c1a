/*
 * Lists the display languages English and Spanish plus None, and English, as the first member, is
 * the default value.
 */
namespace Shared.Source.Util
{
    public enum DisplayLanguage
    {
        English,
        Spanish,
        None
    }
}
