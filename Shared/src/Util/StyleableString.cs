namespace Shared.Source.Util
{
	/// <summary>
	/// Text for a label. The platforms draw it plain, so a style set on a range of it is not kept.
	/// </summary>
	public class StyleableString
	{
		public enum Styles
		{
			EmphasizedText
		}

		public StyleableString(string value)
		{
			String = value;
		}

		public string String { get; }

		/// <summary>
		/// Returns this string, so calls can be chained.
		/// </summary>
		public StyleableString SetStyleForRange((int, int) range, Styles style)
		{
			return this;
		}
	}
}
