// Stand-in of the Android platform: Java.Lang, graphics, Uri, Bundle, text and HTML, the log, Xamarin.Essentials.
using System;
using System.Collections.Generic;
using System.Net;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using AndroidStub;

namespace Java.Lang
{
	public class Object : IDisposable
	{
		public Class Class => new(GetType());

		public void Dispose()
		{
		}
	}

	public sealed class Class : Object
	{
		readonly Type _type;

		internal Class(Type type) => _type = type;

		public string? CanonicalName => _type.FullName;
	}

	public interface ICharSequence
	{
	}
}

namespace Android.Graphics
{
	public readonly struct Color
	{
		readonly int _argb;

		public Color(int argb) => _argb = argb;

		public static Color White => new(-1);

		public int ToArgb() => _argb;
	}

	public class PorterDuff : Java.Lang.Object
	{
		public enum Mode { SrcAtop = 9 }
	}

	/// <summary>
	/// Keeps the views drawn on it, in order, in place of pixels.
	/// </summary>
	public class Canvas : Java.Lang.Object
	{
		internal readonly List<Android.Views.View> Drawn = new();
	}
}

namespace Android.Graphics.Drawables
{
	/// <summary>
	/// A blank placeholder: the device draws nothing.
	/// </summary>
	public class Drawable : Java.Lang.Object
	{
		public void SetColorFilter(Color color, PorterDuff.Mode mode)
		{
		}
	}

	public class ColorDrawable : Drawable
	{
		public ColorDrawable(Color color) => Color = color;

		public Color Color { get; }
	}
}

namespace Android.Net
{
	public class Uri : Java.Lang.Object
	{
		readonly string _text;

		Uri(string text) => _text = text;

		public static Uri Parse(string uriString) => new(uriString);

		public override string ToString() => _text;
	}
}

namespace Android.OS
{
	public class Bundle : Java.Lang.Object
	{
	}

	public interface IBinder
	{
	}
}

namespace Android.Text
{
	public interface ISpanned : Java.Lang.ICharSequence
	{
	}

	public class SpannableString : Java.Lang.Object, ISpanned
	{
		readonly string _text;

		public SpannableString(string? source) => _text = source ?? "";

		public override string ToString() => _text;
	}

	/// <summary>
	/// Turns HTML into its displayed text: tags dropped, entities decoded, line and paragraph breaks kept.
	/// </summary>
	public class Html : Java.Lang.Object
	{
		public static ISpanned FromHtml(string source)
		{
			const RegexOptions options = RegexOptions.IgnoreCase | RegexOptions.Singleline;
			var text = Regex.Replace(source ?? "", @"<(style|script)\b.*?</\1>", "", options);
			text = Regex.Replace(text, @"\s+", " ");
			text = Regex.Replace(text, @"<br\s*/?>", "\n", options);
			text = Regex.Replace(text, @"</(p|div|h[1-6]|ul|ol)>", "\n\n", options);
			text = Regex.Replace(text, @"<li\b[^>]*>", "\n• ", options);
			text = WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
			text = Regex.Replace(Regex.Replace(text, " *\n *", "\n"), "\n{3,}", "\n\n");
			return new SpannableString(text.Trim());
		}
	}
}

namespace Android.Util
{
	/// <summary>
	/// Writes "LEVEL/tag: message" lines to the device log.
	/// </summary>
	public static class Log
	{
		public static int Debug(string tag, string msg) => Write("D", tag, msg);
		public static int Info(string tag, string msg) => Write("I", tag, msg);
		public static int Error(string tag, string msg) => Write("E", tag, msg);

		static int Write(string level, string tag, string msg)
		{
			Platform.Log(level, tag, msg);
			return msg?.Length ?? 0;
		}
	}

	public interface IAttributeSet
	{
	}
}

namespace Xamarin.Essentials
{
	public static class MainThread
	{
		/// <summary>
		/// Runs the action at once on the main thread; from any other thread it is queued on the main looper.
		/// </summary>
		public static void BeginInvokeOnMainThread(System.Action action)
		{
			if (Platform.Looper.IsMain) action();
			else Platform.Looper.Enqueue(action);
		}
	}

	/// <summary>
	/// Kept in memory for the run of the device; every boot is a fresh install.
	/// </summary>
	public static class Preferences
	{
		public static string? Get(string key, string? defaultValue) => Platform.Preferences.TryGetValue(key, out var v) ? v as string : defaultValue;
		public static bool Get(string key, bool defaultValue) => Platform.Preferences.TryGetValue(key, out var v) && v is bool b ? b : defaultValue;
		public static int Get(string key, int defaultValue) => Platform.Preferences.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
		public static void Set(string key, string? value) => Platform.Preferences[key] = value;
		public static void Set(string key, bool value) => Platform.Preferences[key] = value;
		public static void Set(string key, int value) => Platform.Preferences[key] = value;
	}

	public static class SecureStorage
	{
		public static Task<string?> GetAsync(string key) => Task.FromResult(Platform.Secure.GetValueOrDefault(key) as string);

		public static Task SetAsync(string key, string value)
		{
			Platform.Secure[key] = value;
			return Task.CompletedTask;
		}

		public static bool Remove(string key) => Platform.Secure.Remove(key);
	}

	/// <summary>
	/// Read from the app's AndroidManifest.xml when the device finds one beside its Resources folder.
	/// </summary>
	public static class AppInfo
	{
		public static string PackageName => Res.ManifestAttr("package") ?? Platform.AppAssembly?.GetName().Name ?? "";
		public static string VersionString => Res.ManifestAttr("versionName") ?? "1.0";
		public static string BuildString => Res.ManifestAttr("versionCode") ?? "1";
	}
}
