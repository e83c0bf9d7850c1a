/*
 * Holds the investment-name search text, which is set only through the constructor.
 */
namespace Shared.Source.App.AssetAllocation.AllFundsList.Filter
{
    public class TextFilter : IFilter
    {
        public string Text { get; private set; }

        public TextFilter(string text)
        {
            Text = text;
        }
    }
}
