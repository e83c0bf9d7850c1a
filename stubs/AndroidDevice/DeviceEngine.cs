// Stand-in of the Android device: boots an app assembly and drives it with input commands, in-process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Android.App;
using Android.Views;
using Android.Widget;
using AndroidStub;
using AndroidX.AppCompat.Widget;

namespace AndroidDevice
{
	/// <summary>
	/// A wrong command or a view that is not on screen; the app itself is unharmed.
	/// </summary>
	public class DeviceException : Exception
	{
		public DeviceException(string message) : base(message)
		{
		}
	}

	/// <summary>
	/// One device with one app. Ids are the names after "@+id/" in the app's layouts (or the names of its
	/// Resource.Id constants); only views that are shown count: visible, in the open dialog if there is one, and
	/// in a fragment container only the top fragment.
	/// </summary>
	public sealed class DeviceEngine
	{
		DeviceEngine()
		{
		}

		public Activity? CurrentActivity => Platform.Top;

		public IReadOnlyList<string> Log
		{
			get
			{
				lock (Platform.LogLines) return Platform.LogLines.ToList();
			}
		}

		/// <summary>
		/// Creates the app's [Application] class and starts its MainLauncher activity. The Resources folder defaults
		/// to the one beside the app assembly; a link arrives as the launch intent's data (action VIEW).
		/// </summary>
		public static DeviceEngine Boot(Assembly app, string? resourcesDir = null, string? link = null, TextWriter? log = null)
		{
			Platform.LogWriter = log;
			var engine = new DeviceEngine();
			engine.Guard(() => Platform.Boot(app, resourcesDir ?? Path.Combine(Path.GetDirectoryName(app.Location)!, "Resources"), link));
			return engine;
		}

		/// <summary>
		/// Runs one command line, then what the app queued on its main thread; returns what the command prints.
		/// </summary>
		public string Run(string line)
		{
			var m = Regex.Match(line.Trim(), @"^(\S*)(?:\s+(\S+))?(?:\s(.*))?$");
			var (command, id, rest) = (m.Groups[1].Value, m.Groups[2].Value, m.Groups[3].Value);
			if (command.Length == 0 || command.StartsWith('#')) return "";
			string output = "";
			Guard(() =>
			{
				if (Platform.Top == null && command != "wait") throw new DeviceException("the app is not running");
				output = command switch
				{
					"tap" => Tap(id, rest.Length == 0 ? 0 : Number(rest)),
					"type" => Type(id, rest),
					"check" => Check(id, rest.Trim() == "on" ? true : rest.Trim() == "off" ? false : throw new DeviceException("check ID on|off")),
					"menu" => Menu(id),
					"back" => Back(),
					"swipe" => Swipe(id, Number(rest)),
					"wait" => Wait(Number(id)),
					"dump" => Dump(),
					_ => throw new DeviceException($"unknown command: {command}"),
				};
			});
			return output;
		}

		/// <summary>
		/// The current screen: the activity's name and options menu, each shown view depth-first (type, id, text,
		/// content description, checked state, horizontal scroll offset, text colour once the app set one; the views an
		/// item decoration drew over a list follow its rows), then each open dialog.
		/// </summary>
		public string Dump()
		{
			var text = new StringBuilder();
			var activity = Platform.Top ?? throw new DeviceException("the app is not running");
			text.AppendLine(activity.GetType().Name);
			var items = activity.OptionsMenu?.Items.Where(i => i.IsVisible).ToList();
			if (items?.Count > 0) text.AppendLine("  menu: " + string.Join(", ", items.Select(i => $"{Res.IdName(i.ItemId)} {Quote(i.Title)}")));
			foreach (var child in activity.Content.Children) Print(text, child, 1);
			foreach (var dialog in Platform.Dialogs)
			{
				text.AppendLine("dialog " + dialog.GetType().Name);
				foreach (var child in dialog.Decor.Children) Print(text, child, 1);
			}
			return text.ToString();
		}

		/// <summary>
		/// The shown views with that id name, in screen order.
		/// </summary>
		public IReadOnlyList<View> FindViews(string idName) =>
			Shown(Platform.Dialogs.Count > 0 ? Platform.Dialogs[^1].Decor : Platform.Top!.Content, 0)
				.Select(s => s.View).Where(v => Res.IdName(v.Id) == idName).ToList();

		string Tap(string id, int n)
		{
			var view = Find(id, n);
			var target = view;
			while (target != null && !target.Clickable) target = target.Parent;
			if (target == null && view is EditText or SearchView)
			{
				view.RequestFocus();
				return "";
			}
			if (target == null) throw new DeviceException($"{id} does not respond to a tap");
			if (!target.Enabled) return $"{id} is disabled\n";
			target.PerformClick();
			return "";
		}

		string Type(string id, string text)
		{
			var view = Find(id, 0);
			view.RequestFocus();
			switch (view)
			{
				case SearchView search:
					search.SetQuery(text, false);
					break;
				case EditText edit:
					edit.Text = text;
					break;
				default:
					throw new DeviceException($"{id} is a {view.GetType().Name}, not an edit text or a search view");
			}
			return "";
		}

		string Check(string id, bool on)
		{
			if (Find(id, 0) is not CompoundButton button) throw new DeviceException($"{id} is not a switch, check box or radio button");
			if (button.Checked == on) return "";
			if (!button.Enabled) return $"{id} is disabled\n";
			if (button is RadioButton && !on) button.Checked = false;
			else button.PerformClick();
			return "";
		}

		/// <summary>
		/// "home" is the toolbar's navigation button, which reaches the activity as the Home item; other ids are
		/// items of the activity's options menu.
		/// </summary>
		string Menu(string id)
		{
			var activity = Platform.Top!;
			if (id == "home")
			{
				activity.OnOptionsItemSelected(new MenuItem(Android.Resource.Id.Home, null));
				return "";
			}
			var item = activity.OptionsMenu?.Items.FirstOrDefault(i => i.IsVisible && Res.IdName(i.ItemId) == id)
				?? throw new DeviceException($"no options menu item {id}");
			activity.OnOptionsItemSelected(item);
			return "";
		}

		string Back()
		{
			if (Platform.Dialogs.Count > 0)
			{
				var dialog = Platform.Dialogs[^1];
				if (dialog.Cancelable) dialog.Cancel();
				return "";
			}
			Platform.Top!.OnBackPressed();
			return "";
		}

		/// <summary>
		/// A horizontal drag: down at x = 500, five moves to 500 + dx, up.
		/// </summary>
		string Swipe(string id, int dx)
		{
			var view = Find(id, 0);
			const float start = 500;
			view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Down, start));
			for (var step = 1; step <= 5; step++) view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Move, start + dx * step / 5f));
			view.DispatchTouchEvent(new MotionEvent(MotionEventActions.Up, start + dx));
			return "";
		}

		static string Wait(int ms)
		{
			Platform.Looper.RunFor(ms);
			return "";
		}

		View Find(string id, int n)
		{
			if (id.Length == 0) throw new DeviceException("an id is missing");
			var views = FindViews(id);
			return n < views.Count ? views[n] : throw new DeviceException(views.Count == 0 ? $"no view {id} on screen" : $"only {views.Count} views {id} on screen");
		}

		static int Number(string text) => int.TryParse(text.Trim(), out var n) ? n : throw new DeviceException($"not a number: {text}");

		static IEnumerable<(View View, int Depth)> Shown(View view, int depth)
		{
			if (view.Visibility != ViewStates.Visible) yield break;
			yield return (view, depth);
			if (view is not ViewGroup group) yield break;
			var children = group.HostsFragments ? group.Children.Where(c => c.Visibility == ViewStates.Visible).TakeLast(1) : group.Children;
			foreach (var child in children.ToList())
				foreach (var shown in Shown(child, depth + 1)) yield return shown;
			if (view is not AndroidX.RecyclerView.Widget.RecyclerView list) yield break;
			foreach (var drawn in list.DrawnOver.ToList())
				foreach (var shown in Shown(drawn, depth + 1)) yield return shown;
		}

		static void Print(StringBuilder text, View root, int depth)
		{
			foreach (var (view, d) in Shown(root, depth))
			{
				var parts = new List<string> { view.GetType().Name, Res.IdName(view.Id) ?? "-" };
				var shown = view switch { Toolbar t => t.Title, SearchView s => s.Query, TextView t => t.Text, _ => null };
				if (!string.IsNullOrEmpty(shown)) parts.Add(Quote(shown));
				var hint = view switch { SearchView s => s.QueryHint, TextView t => t.Hint, _ => null };
				if (string.IsNullOrEmpty(shown) && !string.IsNullOrEmpty(hint)) parts.Add("hint=" + Quote(hint));
				if (!string.IsNullOrEmpty(view.ContentDescription)) parts.Add("desc=" + Quote(view.ContentDescription));
				if (view is Toolbar { NavigationIcon: not null } toolbar) parts.Add("nav=" + Quote(toolbar.NavigationContentDescription));
				if (view is CompoundButton button) parts.Add(button.Checked ? "[on]" : "[off]");
				if (view.ScrollX != 0) parts.Add($"scrollX={view.ScrollX}");
				if (view.Parent == null) parts.Add("[drawn over the list]");
				if (!view.Enabled) parts.Add("[disabled]");
				if (view is TextView { HasTextColor: true } coloured) parts.Add($"color=#{coloured.CurrentTextColor:X8}");
				text.Append(' ', 2 * d).AppendLine(string.Join(" ", parts));
			}
		}

		static string Quote(string? s) => "\"" + (s ?? "").Replace("\\", "\\\\").Replace("\"", "\\\"").Replace("\n", "\\n") + "\"";

		/// <summary>
		/// Runs on the device's main thread, then drains its queue; an exception from the app is its crash and is logged
		/// as on Android before it is thrown on.
		/// </summary>
		void Guard(System.Action action)
		{
			Platform.Looper.Enter();
			try
			{
				action();
				Platform.Looper.RunPending();
			}
			catch (Exception e) when (e is not DeviceException)
			{
				Platform.Log("E", "AndroidRuntime", "FATAL EXCEPTION: main\n" + e);
				throw;
			}
		}
	}
}
