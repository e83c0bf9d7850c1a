using System.Collections.Generic;

namespace Shared.Source.Util
{
	/// <summary>
	/// Text with styles over ranges of it, which the platform applies when it draws the text. A
	/// range is (start, end) with end exclusive.
	/// </summary>
	public class StyleableString
	{
		public enum Styles
		{
			EmphasizedText
		}

		private readonly List<((int, int) Range, Styles Style)> _styleRanges = new List<((int, int) Range, Styles Style)>();

		public StyleableString(string value)
		{
			String = value;
		}

		public string String { get; }

		public IReadOnlyList<((int, int) Range, Styles Style)> StyleRanges => _styleRanges;

		/// <summary>
		/// Returns this string, so calls can be chained.
		/// </summary>
		public StyleableString SetStyleForRange((int, int) range, Styles style)
		{
			_styleRanges.Add((range, style));
			return this;
		}
	}
}
