// Stand-in of the Android platform: the runtime under the stand-in classes (main looper, app resources, activity stack, log).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Xml.Linq;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Views;

namespace AndroidStub
{
	internal enum Life { None, Created, Started, Resumed }

	/// <summary>
	/// The main thread's queue; it is the SynchronizationContext of the thread that drives the device.
	/// </summary>
	internal sealed class Looper : SynchronizationContext
	{
		readonly Queue<System.Action> _queue = new();
		readonly SemaphoreSlim _signal = new(0);
		int _thread;

		internal bool IsMain => Environment.CurrentManagedThreadId == _thread;

		internal void Enter()
		{
			_thread = Environment.CurrentManagedThreadId;
			SetSynchronizationContext(this);
		}

		internal void Enqueue(System.Action action)
		{
			lock (_queue) _queue.Enqueue(action);
			_signal.Release();
		}

		internal void Clear()
		{
			lock (_queue) _queue.Clear();
		}

		public override void Post(SendOrPostCallback d, object? state) => Enqueue(() => d(state));

		public override void Send(SendOrPostCallback d, object? state)
		{
			if (IsMain)
			{
				d(state);
				return;
			}
			using var done = new ManualResetEventSlim();
			Enqueue(() => { try { d(state); } finally { done.Set(); } });
			done.Wait();
		}

		public override SynchronizationContext CreateCopy() => this;

		/// <summary>
		/// Runs what is queued, including what those items queue, up to a bound against endless re-posting.
		/// </summary>
		internal void RunPending()
		{
			for (var n = 0; n < 100000; n++)
			{
				System.Action? next;
				lock (_queue)
				{
					if (!_queue.TryDequeue(out next)) return;
				}
				next();
			}
		}

		internal void RunFor(int ms)
		{
			var end = Environment.TickCount64 + ms;
			while (true)
			{
				RunPending();
				var left = end - Environment.TickCount64;
				if (left <= 0) return;
				_signal.Wait((int)left);
			}
		}
	}

	/// <summary>
	/// The app's resources: the constants of its Resource class (by reflection) and the XML files of its Resources folder.
	/// </summary>
	internal static class Res
	{
		const string ToolsNs = "http://schemas.android.com/tools";
		static readonly Dictionary<string, Dictionary<string, int>> Named = new();
		static readonly Dictionary<int, string> IdNames = new();
		static readonly Dictionary<string, string> Values = new();
		static readonly Dictionary<string, XElement> Files = new();
		static int _nextId = 0x7e000000;
		internal static Dictionary<string, Type> ViewTypes = new();
		internal static XElement? Manifest;
		internal static string Dir = "";

		internal static void Init(Assembly app, string dir)
		{
			Dir = dir;
			Named.Clear();
			IdNames.Clear();
			Values.Clear();
			Files.Clear();
			var types = Platform.Types(app).ToList();
			var resource = types.FirstOrDefault(t => t.Name == "Resource" && t.GetNestedType("Id") != null);
			foreach (var kind in resource?.GetNestedTypes() ?? Type.EmptyTypes)
			{
				var map = Named[kind.Name] = new();
				foreach (var f in kind.GetFields(BindingFlags.Public | BindingFlags.Static).Where(f => f.FieldType == typeof(int)))
					map[f.Name] = (int)f.GetValue(null)!;
			}
			if (!Named.TryGetValue("Id", out var ids)) ids = Named["Id"] = new();
			ids.TryAdd("home", global::Android.Resource.Id.Home);
			ids.TryAdd("content", 16908290);
			foreach (var (name, value) in ids) IdNames.TryAdd(value, name);
			var values = Path.Combine(dir, "values");
			foreach (var file in Directory.Exists(values) ? Directory.GetFiles(values, "*.xml") : Array.Empty<string>())
				foreach (var e in XDocument.Load(file).Root!.Elements().Where(e => e.Attribute("name") != null))
					Values[e.Name.LocalName + "/" + e.Attribute("name")!.Value] = e.Value;
			ViewTypes = typeof(View).Assembly.GetTypes().Concat(types)
				.Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract)
				.GroupBy(t => t.FullName!.ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First());
			var manifest = new[] { Path.Combine(dir, "..", "Properties", "AndroidManifest.xml"), Path.Combine(dir, "..", "AndroidManifest.xml") }.FirstOrDefault(File.Exists);
			Manifest = manifest == null ? null : XDocument.Load(manifest).Root;
		}

		/// <summary>
		/// The id of "@+id/name": the app's Resource.Id constant, or a fresh one for names the app does not declare.
		/// </summary>
		internal static int Id(string name)
		{
			var ids = Named["Id"];
			if (ids.TryGetValue(name, out var id)) return id;
			id = ids[name] = _nextId++;
			IdNames[id] = name;
			return id;
		}

		internal static string? IdName(int id) => IdNames.GetValueOrDefault(id);

		/// <summary>
		/// A missing resource throws InvalidOperationException with the Java name only in its
		/// message, unlike Android, which throws Resources.NotFoundException.
		/// </summary>
		static string Name(string kind, int value) =>
			Named.GetValueOrDefault(kind)?.FirstOrDefault(p => p.Value == value).Key
			?? throw new InvalidOperationException($"Resources$NotFoundException: {kind} resource ID #0x{value:x}");

		internal static XElement Xml(string kind, int value) => Xml(kind.ToLowerInvariant(), Name(kind, value));

		internal static XElement Xml(string folder, string name)
		{
			var path = Path.Combine(Dir, folder, name + ".xml");
			if (!Files.TryGetValue(path, out var root))
				root = Files[path] = File.Exists(path) ? XDocument.Load(path).Root! : throw new InvalidOperationException($"Resources$NotFoundException: no file {path}");
			return root;
		}

		internal static string? Attr(XElement e, string name) =>
			e.Attributes().FirstOrDefault(a => a.Name.LocalName == name && a.Name.NamespaceName != ToolsNs)?.Value;

		/// <summary>
		/// Resolves "@string/name" from values/*.xml; any other text is returned as written.
		/// </summary>
		internal static string? Text(string? raw) =>
			raw != null && raw.StartsWith("@string/") ? Unescape(Values.GetValueOrDefault("string/" + raw[8..]) ?? raw) : raw;

		internal static string String(int id) => Unescape(Values.GetValueOrDefault("string/" + Name("String", id)) ?? "");

		static string Unescape(string s) => s.Replace("\\n", "\n").Replace("\\'", "'").Replace("\\\"", "\"");

		internal static int Color(int id) => ParseColor(Values.GetValueOrDefault("color/" + Name("Color", id))
			?? throw new InvalidOperationException($"Resources$NotFoundException: no colour {Name("Color", id)} in values"));

		static int ParseColor(string v)
		{
			v = v.Trim();
			if (v.StartsWith("@color/")) return ParseColor(Values["color/" + v[7..]]);
			// Only white and black are known among the platform colours, and any other name gives
			// 0, unlike Android, which defines many more, such as holo_blue_light.
			if (v.StartsWith("@android:color/")) return v[15..] switch { "white" => -1, "black" => unchecked((int)0xFF000000), _ => 0 };
			var hex = v.TrimStart('#');
			if (hex.Length <= 4) hex = string.Concat(hex.Select(c => $"{c}{c}"));
			if (hex.Length == 6) hex = "FF" + hex;
			return unchecked((int)Convert.ToUInt32(hex, 16));
		}

		internal static string? ManifestAttr(string name) => Manifest == null ? null : Attr(Manifest, name);
	}

	/// <summary>
	/// The device's state: the running app, its activity stack, shown dialogs, focus and the log.
	/// </summary>
	internal static class Platform
	{
		internal static readonly Looper Looper = new();
		internal static readonly List<Activity> Stack = new();
		internal static readonly List<Dialog> Dialogs = new();
		internal static readonly List<string> LogLines = new();
		internal static readonly Dictionary<string, object?> Preferences = new(), Secure = new();
		internal static TextWriter? LogWriter;
		internal static Application? App;
		internal static Assembly? AppAssembly;
		internal static View? Focused;

		internal static Activity? Top => Stack.Count == 0 ? null : Stack[^1];

		internal static IEnumerable<Type> Types(Assembly a)
		{
			try
			{
				return a.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.OfType<Type>();
			}
		}

		internal static void Log(string level, string tag, string? message)
		{
			var line = $"{level}/{tag}: {message}";
			lock (LogLines)
			{
				LogLines.Add(line);
				LogWriter?.WriteLine(line);
			}
		}

		/// <summary>
		/// Creates an instance, rethrowing what its constructor threw rather than the reflection wrapper.
		/// </summary>
		internal static object New(Type type, params object?[] args)
		{
			try
			{
				return Activator.CreateInstance(type, args)!;
			}
			catch (TargetInvocationException e) when (e.InnerException != null)
			{
				ExceptionDispatchInfo.Throw(e.InnerException);
				throw;
			}
		}

		/// <summary>
		/// What the launcher does: a fresh process creates the [Application] class, then starts the main launcher activity.
		/// </summary>
		internal static void Boot(Assembly app, string resDir, string? link)
		{
			Looper.Enter();
			Looper.Clear();
			Stack.Clear();
			Dialogs.Clear();
			// Preferences and secure storage are emptied on every boot, unlike a device, where
			// Xamarin.Essentials keeps them on disk across app restarts.
			Preferences.Clear();
			Secure.Clear();
			lock (LogLines) LogLines.Clear();
			Focused = null;
			AppAssembly = app;
			Res.Init(app, resDir);
			var types = Types(app).ToList();
			var appType = types.FirstOrDefault(t => t.GetCustomAttribute<ApplicationAttribute>() != null && typeof(Application).IsAssignableFrom(t));
			App = appType == null ? new Application() : (Application)New(appType);
			App.OnCreate();
			var main = types.FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
				?? throw new InvalidOperationException($"no [Activity(MainLauncher = true)] class in {app.GetName().Name}");
			var intent = link == null ? new Intent(Intent.ActionMain) : new Intent(Intent.ActionView, global::Android.Net.Uri.Parse(link));
			intent.ComponentType = main;
			Start(intent);
		}

		internal static void Start(Intent intent)
		{
			// An intent without a class is only logged here, unlike Android, which resolves it to
			// a matching app and throws ActivityNotFoundException from StartActivity when none
			// exists.
			if (intent.ComponentType == null)
			{
				Log("I", "Intent", $"{intent.Action} {intent.Data} (no app on this device handles it)");
				return;
			}
			Looper.Enqueue(() => Launch(intent));
		}

		static void Launch(Intent intent)
		{
			var type = intent.ComponentType!;
			var singleTop = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == LaunchMode.SingleTop;
			var existing = intent.Flags.HasFlag(ActivityFlags.ClearTop) ? Stack.LastOrDefault(a => a.GetType() == type) : null;
			if (existing != null)
			{
				foreach (var a in Stack.Skip(Stack.IndexOf(existing) + 1).Reverse().ToList()) Destroy(a);
				if (!singleTop)
				{
					Destroy(existing);
					existing = null;
				}
			}
			else if (singleTop && Top?.GetType() == type)
			{
				existing = Top;
			}
			if (existing != null)
			{
				if (existing.State == Life.Resumed) existing.DoPause();
				existing.DoNewIntent(intent);
				if (existing.State < Life.Started) existing.DoStart();
				existing.DoResume();
				return;
			}
			var previous = Top;
			if (previous?.State == Life.Resumed) previous.DoPause();
			var activity = (Activity)New(type);
			activity.Intent = intent;
			Stack.Add(activity);
			activity.DoCreate();
			if (!activity.IsFinishing)
			{
				activity.DoStart();
				activity.DoResume();
			}
			if (previous != null && Stack.Contains(previous)) previous.DoStop();
		}

		internal static void Finish(Activity activity) => Looper.Enqueue(() =>
		{
			if (!Stack.Contains(activity)) return;
			if (activity.State == Life.Resumed) activity.DoPause();
			var wasTop = activity == Top;
			Stack.Remove(activity);
			if (wasTop && Top is { } next)
			{
				if (next.State < Life.Started) next.DoStart();
				next.DoResume();
			}
			Destroy(activity);
			if (Stack.Count == 0) Log("I", "ActivityManager", "no activity left: the app has closed");
		});

		static void Destroy(Activity activity)
		{
			if (activity.State == Life.Resumed) activity.DoPause();
			Stack.Remove(activity);
			if (activity.State >= Life.Started) activity.DoStop();
			activity.DoDestroy();
			Dialogs.RemoveAll(d => d.Context == activity);
		}
	}
}
