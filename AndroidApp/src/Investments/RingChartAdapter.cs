/*
 * Turning a category colour into a drawable colour takes two static steps. First the enum is
 * mapped to an Android colour resource id, then that id is resolved through a Context into a
 * Color.
 */
using System;
using Android.Content;
using Shared.Source.App.AssetAllocation.List;
using Color = Android.Graphics.Color;

namespace AndroidApp.Source.App.Investments
{
    /// <summary>
    /// The colours of the ring chart's segments, shared by the rows that match them.
    /// </summary>
    public class RingChartAdapter
    {
        /// <summary>
        /// Any value not listed here, including an integer cast to the enum, throws instead of
        /// falling back to a default colour.
        /// </summary>
        public static int MapEnumToColorId(AssetTopCategory.Color color) => color switch
        {
            AssetTopCategory.Color.Sky => Resource.Color.sky,
            AssetTopCategory.Color.Iris => Resource.Color.iris,
            AssetTopCategory.Color.Coral => Resource.Color.coral,
            AssetTopCategory.Color.Noble => Resource.Color.noble,
            AssetTopCategory.Color.Berry => Resource.Color.berry,
            _ => throw new ArgumentOutOfRangeException(nameof(color))
        };

        /// <summary>
        /// Context.GetColor returns a packed ARGB int, which the Color constructor takes apart into
        /// its channels.
        /// </summary>
        public static Color MapColorIdToColor(int colorId, Context context) => new Color(context.GetColor(colorId));
    }
}
