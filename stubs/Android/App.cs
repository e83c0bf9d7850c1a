// Stand-in of the Android platform: contexts, intents, the application, activities and dialogs.
using System;
using System.Collections.Generic;
using Android.Content;
using Android.Content.PM;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidStub;

namespace Android
{
	public sealed partial class Resource
	{
		public sealed partial class Id
		{
			public const int Home = 16908332;
		}
	}
}

namespace Android.Content.PM
{
	public enum LaunchMode { SingleTop = 1 }

	public enum ScreenOrientation { Portrait = 1 }
}

namespace Android.Content
{
	[Flags]
	public enum ActivityFlags
	{
		ClearTop = 67108864,
		NewTask = 268435456,
	}

	public abstract class Context : Java.Lang.Object
	{
		public const string InputMethodService = "input_method";

		/// <summary>
		/// An intent naming an activity class starts it on the device; any other intent is only printed to the log.
		/// </summary>
		public virtual void StartActivity(Intent intent) => Platform.Start(intent);

		public int GetColor(int id) => Res.Color(id);

		/// <summary>
		/// Every id gives a new blank Drawable in this stub, unlike Android, which loads the named
		/// resource and throws Resources.NotFoundException for an unknown id.
		/// </summary>
		public Drawable GetDrawable(int id) => new Drawable();

		public string GetString(int resId) => Res.String(resId);

		/// <summary>
		/// Only the input method service exists in this stub, and any other name gives null, unlike
		/// Android, which also returns services such as the window or connectivity manager.
		/// </summary>
		public virtual Java.Lang.Object? GetSystemService(string name) => name == InputMethodService ? new InputMethodManager() : null;
	}

	public class ContextWrapper : Context
	{
		public virtual Context? BaseContext => Platform.App;
	}

	public class Intent : Java.Lang.Object
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionDial = "android.intent.action.DIAL";
		readonly Dictionary<string, object?> _extras = new();
		internal Type? ComponentType;

		public Intent(string? action) => Action = action;

		public Intent(string? action, Android.Net.Uri? uri) : this(action) => Data = uri;

		/// <summary>
		/// The context argument is ignored and only the class is kept, unlike Android, which also
		/// takes the package name from that context.
		/// </summary>
		public Intent(Context packageContext, Type type) => ComponentType = type;

		public string? Action { get; set; }
		public Android.Net.Uri? Data { get; set; }
		public ActivityFlags Flags { get; set; }

		public virtual Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public virtual Intent SetData(Android.Net.Uri? data)
		{
			Data = data;
			return this;
		}

		public virtual Intent PutExtra(string name, string? value) => Put(name, value);
		public virtual Intent PutExtra(string name, int value) => Put(name, value);
		public virtual string? GetStringExtra(string name) => _extras.GetValueOrDefault(name) as string;
		public virtual int GetIntExtra(string name, int defaultValue) => _extras.GetValueOrDefault(name) is int i ? i : defaultValue;

		Intent Put(string name, object? value)
		{
			_extras[name] = value;
			return this;
		}
	}

	public class DialogClickEventArgs : EventArgs
	{
	}
}

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ApplicationAttribute : Attribute
	{
	}

	/// <summary>
	/// The device starts the class with MainLauncher = true; LaunchMode SingleTop acts as on Android.
	/// </summary>
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ActivityAttribute : Attribute
	{
		public string? Theme { get; set; }
		public bool MainLauncher { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
		public LaunchMode LaunchMode { get; set; }
	}

	public class Application : ContextWrapper
	{
		public static Context Context => Platform.App!;

		public virtual void OnCreate()
		{
		}
	}

	public class Activity : ContextWrapper
	{
		FrameLayout? _content;
		bool _menuBuilt;
		internal Life State;
		internal Menu? OptionsMenu;

		internal FrameLayout Content => _content ??= new FrameLayout(this) { Id = Res.Id("content") };

		public virtual Intent? Intent { get; set; }
		public bool IsFinishing { get; private set; }
		public virtual Window Window { get; } = new Window();
		public virtual LayoutInflater LayoutInflater => LayoutInflater.From(this);
		public virtual MenuInflater MenuInflater => new MenuInflater(this);

		protected virtual void OnCreate(Bundle? savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnNewIntent(Intent? intent)
		{
		}

		public virtual void OnBackPressed() => Finish();

		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;

		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

		public virtual void SetContentView(int layoutResID)
		{
			Content.RemoveAllViews();
			LayoutInflater.Inflate(layoutResID, Content, true);
		}

		public virtual View? FindViewById(int id) => Content.FindViewById(id);

		public T? FindViewById<T>(int id) where T : View => (T?)FindViewById(id);

		public virtual void Finish()
		{
			IsFinishing = true;
			Platform.Finish(this);
		}

		/// <summary>
		/// Does nothing in this stub, unlike Android, which applies the given enter and exit
		/// animations to the next transition.
		/// </summary>
		public virtual void OverridePendingTransition(int enterAnim, int exitAnim)
		{
		}

		internal virtual void FragmentsTo(Life state, bool destroy)
		{
		}

		internal void DoCreate()
		{
			OnCreate(null);
			State = Life.Created;
			FragmentsTo(Life.Created, false);
		}

		internal void DoStart()
		{
			OnStart();
			State = Life.Started;
			FragmentsTo(Life.Started, false);
		}

		/// <summary>
		/// The options menu is built on the first resume.
		/// </summary>
		internal void DoResume()
		{
			OnResume();
			State = Life.Resumed;
			FragmentsTo(Life.Resumed, false);
			if (_menuBuilt) return;
			_menuBuilt = true;
			var menu = new Menu();
			OptionsMenu = OnCreateOptionsMenu(menu) ? menu : null;
		}

		/// <summary>
		/// No OnPause hook runs here, unlike Android, which calls onPause each time a resumed
		/// activity is paused.
		/// </summary>
		internal void DoPause()
		{
			FragmentsTo(Life.Started, false);
			State = Life.Started;
		}

		internal void DoStop()
		{
			FragmentsTo(Life.Created, false);
			OnStop();
			State = Life.Created;
		}

		internal void DoDestroy()
		{
			FragmentsTo(Life.None, true);
			OnDestroy();
			State = Life.None;
			IsFinishing = true;
		}

		internal void DoNewIntent(Intent intent) => OnNewIntent(intent);
	}

	/// <summary>
	/// Shown dialogs sit above the activity and take the device's input until dismissed.
	/// </summary>
	public class Dialog : Java.Lang.Object
	{
		internal readonly FrameLayout Decor;
		internal bool Cancelable = true;

		public Dialog(Context context)
		{
			Context = context;
			Decor = new FrameLayout(context);
		}

		public Context Context { get; }
		public bool IsShowing { get; private set; }

		public event EventHandler? ShowEvent;
		public event EventHandler? DismissEvent;

		public virtual void SetContentView(View view)
		{
			Decor.RemoveAllViews();
			Decor.AddView(view);
		}

		public virtual View? FindViewById(int id) => Decor.FindViewById(id);

		public virtual void Show()
		{
			if (IsShowing) return;
			IsShowing = true;
			Platform.Dialogs.Add(this);
			Platform.Looper.Enqueue(() => ShowEvent?.Invoke(this, EventArgs.Empty));
		}

		public virtual void Dismiss()
		{
			if (!IsShowing) return;
			IsShowing = false;
			Platform.Dialogs.Remove(this);
			Platform.Looper.Enqueue(() => DismissEvent?.Invoke(this, EventArgs.Empty));
		}

		public virtual void Cancel() => Dismiss();
	}
}
