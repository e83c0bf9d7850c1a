// Stand-in of the Android platform: the view tree, the layout and menu inflaters, touch events.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using AndroidStub;

namespace Android.Views
{
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum ImportantForAccessibility { Yes = 1, No = 2, NoHideDescendants = 4 }

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2 }

	public enum SoftInput { AdjustPan = 32 }

	public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824 }

	public class View : Java.Lang.Object
	{
		static readonly IBinder Token = new Binder();
		IOnClickListener? _listener;

		public View(Context context, IAttributeSet? attrs = null) => Context = context;

		public Context Context { get; }
		public int Id { get; set; } = -1;
		public ViewGroup? Parent { get; internal set; }
		public ViewStates Visibility { get; set; }
		public bool Enabled { get; set; } = true;
		public string? ContentDescription { get; set; }
		public ImportantForAccessibility ImportantForAccessibility { get; set; }
		public Drawable? Background { get; set; }
		public int ScrollX { get; private set; }
		public ViewGroup.LayoutParams? LayoutParameters { get; set; }

		/// <summary>
		/// Widths follow the layout in dp, one pixel each: a fixed width as written, match_parent the parent's (a view
		/// without a parent is as wide as the screen, 360), wrap_content what its shown children take.
		/// </summary>
		public int Width => (LayoutParameters?.Width ?? ViewGroup.LayoutParams.WrapContent) switch
		{
			>= 0 and var fixedWidth => fixedWidth,
			_ when Parent == null => 360,
			ViewGroup.LayoutParams.MatchParent => Parent.Width,
			_ => WrapWidth,
		};

		internal virtual int WrapWidth => 0;
		/// <summary>
		/// Height is always 0 in this stub, whereas Android gives the height the view was last laid
		/// out with.
		/// </summary>
		public int Height => 0;
		public int MeasuredWidth => Width;
		public int MeasuredHeight => Height;
		/// <summary>
		/// Both paddings are fixed at 0 here, whereas Android returns the padding the view was
		/// given in XML or code.
		/// </summary>
		public int PaddingStart => 0;
		public int PaddingEnd => 0;
		public IBinder WindowToken => Token;
		public bool IsFocused => Platform.Focused == this;

		public event EventHandler? Click;

		internal virtual bool Clickable => _listener != null || Click != null;

		public void SetOnClickListener(IOnClickListener? l) => _listener = l;

		public virtual bool PerformClick()
		{
			_listener?.OnClick(this);
			Click?.Invoke(this, EventArgs.Empty);
			return _listener != null || Click != null;
		}

		/// <summary>
		/// Queues the action on the main looper; it runs when the device runs its loop.
		/// </summary>
		public bool Post(System.Action action)
		{
			Platform.Looper.Enqueue(action);
			return true;
		}

		public View? FindViewById(int id) => Find(id);

		public T? FindViewById<T>(int id) where T : View => (T?)Find(id);

		internal virtual View? Find(int id) => Id == id && id != -1 ? this : null;

		public void SetBackgroundColor(Color color) => Background = new ColorDrawable(color);

		public bool PerformAccessibilityAction(global::Android.Views.Accessibility.Action action, Bundle? arguments) => true;

		public virtual void ScrollTo(int x, int y) => ScrollX = x;

		/// <summary>
		/// The device lays out by itself, so measuring and placing a view change nothing.
		/// </summary>
		public void Measure(int widthMeasureSpec, int heightMeasureSpec)
		{
		}

		public void Layout(int l, int t, int r, int b)
		{
		}

		/// <summary>
		/// The device draws nothing: the canvas only records which views were drawn on it.
		/// </summary>
		public void Draw(Canvas canvas) => canvas.Drawn.Add(this);

		/// <summary>
		/// Nothing is marked for redrawing here, unlike Android, which schedules the view to be
		/// drawn again.
		/// </summary>
		public virtual void Invalidate()
		{
		}

		/// <summary>
		/// This stub always moves the focus here and returns true; on Android a view that cannot
		/// take focus returns false, and the focus stays where it was.
		/// </summary>
		public bool RequestFocus()
		{
			if (IsFocused) return true;
			var old = Platform.Focused;
			Platform.Focused = this;
			old?.OnFocus(false);
			OnFocus(true);
			return true;
		}

		internal virtual void OnFocus(bool hasFocus)
		{
		}

		public virtual bool OnTouchEvent(MotionEvent e) => false;

		public virtual bool DispatchTouchEvent(MotionEvent e) => OnTouchEvent(e);

		/// <summary>
		/// Lets the stand-in views read their XML attributes after inflation.
		/// </summary>
		internal virtual void Inflated(Func<string, string?> attr)
		{
		}

		public interface IOnClickListener
		{
			void OnClick(View? v);
		}

		public static class MeasureSpec
		{
			public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => size | (int)mode;
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus) => HasFocus = hasFocus;

			public bool HasFocus { get; }
		}

		sealed class Binder : Java.Lang.Object, IBinder
		{
		}
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new();
		internal bool HostsFragments;
		bool _intercepting;

		public ViewGroup(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		public int ChildCount => Children.Count;

		public View? GetChildAt(int index) => index >= 0 && index < Children.Count ? Children[index] : null;

		public virtual void AddView(View child)
		{
			// The stub raises InvalidOperationException carrying Android's message, where Android
			// throws IllegalStateException.
			if (child.Parent != null) throw new InvalidOperationException("IllegalStateException: The specified child already has a parent. You must call removeView() on the child's parent first.");
			child.Parent = this;
			Children.Add(child);
		}

		public virtual void RemoveView(View? view)
		{
			if (view != null && Children.Remove(view)) view.Parent = null;
		}

		public virtual void RemoveAllViews()
		{
			foreach (var child in Children) child.Parent = null;
			Children.Clear();
		}

		public virtual bool OnInterceptTouchEvent(MotionEvent ev) => false;

		/// <summary>
		/// With children, a child is taken to hold the gesture until OnInterceptTouchEvent claims it; the claiming
		/// event is not delivered, the rest go to OnTouchEvent. Without children every event goes to OnTouchEvent.
		/// </summary>
		public override bool DispatchTouchEvent(MotionEvent e)
		{
			if (e.Action == MotionEventActions.Down) _intercepting = ChildCount == 0;
			if (_intercepting) return OnTouchEvent(e);
			_intercepting = OnInterceptTouchEvent(e);
			return true;
		}

		internal override View? Find(int id) => base.Find(id) ?? Children.Select(c => c.Find(id)).FirstOrDefault(v => v != null);

		internal override int WrapWidth => WrapWidths().DefaultIfEmpty().Max();

		/// <summary>
		/// The widths of the shown children that do not take their width from this view.
		/// </summary>
		internal IEnumerable<int> WrapWidths() => Children
			.Where(c => c.Visibility != ViewStates.Gone && c.LayoutParameters?.Width != LayoutParams.MatchParent)
			.Select(c => c.Width);

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width) => Width = width;

			public int Width { get; set; }
		}
	}

	public sealed class MotionEvent : Java.Lang.Object
	{
		internal MotionEvent(MotionEventActions action, float x)
		{
			Action = action;
			RawX = x;
		}

		public MotionEventActions Action { get; }
		public float RawX { get; }
	}

	public class Window : Java.Lang.Object
	{
		/// <summary>
		/// The colour is dropped here, whereas Android paints the status bar with it.
		/// </summary>
		public virtual void SetStatusBarColor(Color color)
		{
		}
	}

	/// <summary>
	/// Reads the app's Resources/layout XML. Plain tags become the AppCompat views (as AppCompat inflation does);
	/// dotted tags name a stand-in or app class, matched case-insensitively ("com." dropped).
	/// </summary>
	public class LayoutInflater : Java.Lang.Object
	{
		static readonly Dictionary<string, string> AppCompat = new()
		{
			["TextView"] = "AppCompatTextView", ["Button"] = "AppCompatButton", ["EditText"] = "AppCompatEditText",
			["ImageView"] = "AppCompatImageView", ["RadioButton"] = "AppCompatRadioButton",
		};

		LayoutInflater(Context context) => Context = context;

		public Context Context { get; }

		public static LayoutInflater From(Context context) => new(context);

		public virtual View? Inflate(int resource, ViewGroup? root) => Inflate(resource, root, root != null);

		public virtual View? Inflate(int resource, ViewGroup? root, bool attachToRoot)
		{
			var xml = Res.Xml("Layout", resource);
			var views = Views(xml).ToList();
			// Here a merge layout with no root gives its first view, where Android throws
			// InflateException.
			if (root == null || !attachToRoot) return views[0];
			foreach (var view in views) root.AddView(view);
			return root;
		}

		IEnumerable<View> Views(XElement e)
		{
			var tag = e.Name.LocalName;
			if (tag == "merge") return e.Elements().SelectMany(Views);
			if (tag == "include")
			{
				var views = Views(Res.Xml("layout", Res.Attr(e, "layout")!.Split('/')[^1])).ToList();
				if (views.Count == 1) Apply(views[0], e);
				return views;
			}
			if (!tag.Contains('.') && char.IsLower(tag[0])) return Enumerable.Empty<View>();
			var type = Resolve(tag);
			var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
			var view = (View)Platform.New(type, ctor != null ? new object?[] { Context, null } : new object?[] { Context });
			Apply(view, e);
			view.Inflated(name => Res.Attr(e, name));
			if (view is ViewGroup group)
				foreach (var child in e.Elements().SelectMany(Views)) group.AddView(child);
			return new[] { view };
		}

		static Type Resolve(string tag)
		{
			var key = tag.Contains('.') ? (tag.StartsWith("com.") ? tag[4..] : tag)
				: "android.widget." + tag;
			if (AppCompat.TryGetValue(tag, out var compat)) key = "androidx.appcompat.widget." + compat;
			var type = Res.ViewTypes.GetValueOrDefault(key.ToLowerInvariant()) ?? Res.ViewTypes.GetValueOrDefault("android.views." + tag.ToLowerInvariant());
			if (type != null) return type;
			// Android throws InflateException for a tag whose class it cannot find; this stub logs
			// a warning and builds a FrameLayout instead.
			Platform.Log("W", "LayoutInflater", $"no class for <{tag}>; inflated as FrameLayout");
			return typeof(Android.Widget.FrameLayout);
		}

		static void Apply(View view, XElement e)
		{
			var id = Res.Attr(e, "id");
			if (id != null) view.Id = Res.Id(id[(id.IndexOf('/') + 1)..]);
			var visibility = Res.Attr(e, "visibility");
			if (visibility != null) view.Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			var description = Res.Attr(e, "contentDescription");
			if (description != null) view.ContentDescription = Res.Text(description);
			if (Res.Attr(e, "enabled") == "false") view.Enabled = false;
			var width = Res.Attr(e, "layout_width");
			if (width != null) view.LayoutParameters = new ViewGroup.LayoutParams(Size(width));
		}

		static int Size(string size) => size switch
		{
			"match_parent" or "fill_parent" => ViewGroup.LayoutParams.MatchParent,
			"wrap_content" => ViewGroup.LayoutParams.WrapContent,
			_ => (int)float.Parse(size.TrimEnd('d', 'i', 'p', 's', 'x'), System.Globalization.CultureInfo.InvariantCulture),
		};
	}

	public interface IMenu
	{
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		bool IsVisible { get; }
	}

	public class MenuInflater : Java.Lang.Object
	{
		public MenuInflater(Context context)
		{
		}

		/// <summary>
		/// Adds an item for each item element of the app's Resources/menu file.
		/// </summary>
		public virtual void Inflate(int menuRes, IMenu menu)
		{
			// Item elements inside a nested menu are added flat to this menu, while Android puts
			// them in a submenu. Only the id, title and visible attributes are read.
			foreach (var item in Res.Xml("Menu", menuRes).Descendants().Where(x => x.Name.LocalName == "item"))
			{
				var id = Res.Attr(item, "id");
				((Menu)menu).Items.Add(new MenuItem(id == null ? 0 : Res.Id(id[(id.IndexOf('/') + 1)..]), Res.Text(Res.Attr(item, "title")))
				{
					IsVisible = Res.Attr(item, "visible") != "false",
				});
			}
		}
	}
}

namespace AndroidStub
{
	internal sealed class Menu : Java.Lang.Object, IMenu
	{
		internal readonly List<MenuItem> Items = new();
	}

	internal sealed class MenuItem : Java.Lang.Object, IMenuItem
	{
		internal MenuItem(int id, string? title)
		{
			ItemId = id;
			Title = title;
		}

		public int ItemId { get; }
		internal string? Title { get; }
		public bool IsVisible { get; internal set; } = true;
	}
}

namespace Android.Views.Accessibility
{
	public enum Action { AccessibilityFocus = 64 }
}

namespace Android.Views.InputMethods
{
	public enum HideSoftInputFlags { None = 0 }

	public class InputMethodManager : Java.Lang.Object
	{
		public bool HideSoftInputFromWindow(IBinder? windowToken, HideSoftInputFlags flags) => true;
	}
}
