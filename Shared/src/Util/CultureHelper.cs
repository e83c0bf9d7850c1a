using System.Globalization;

namespace Shared.Source.Util
{
	public static class CultureHelper
	{
		/// <summary>
		/// Reads the UI culture of the current thread; a language other than English or Spanish
		/// gives None.
		/// </summary>
		public static DisplayLanguage GetDisplayLanguage()
		{
			switch (CultureInfo.CurrentUICulture.TwoLetterISOLanguageName)
			{
				case "en":
					return DisplayLanguage.English;
				case "es":
					return DisplayLanguage.Spanish;
				default:
					return DisplayLanguage.None;
			}
		}
	}
}
