// Stand-in of the Android platform: the widgets (framework, AppCompat, ConstraintLayout, Material).
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Util;
using Android.Views;
using Android.Widget;
using Java.Lang;
using AndroidStub;

namespace Android.Widget
{
	public class TextView : View
	{
		string _text = "";
		int? _textColor;

		public TextView(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		public string? Text
		{
			get => _text;
			set
			{
				_text = value ?? "";
				TextChanged?.Invoke(this, EventArgs.Empty);
			}
		}

		public string? Hint { get; set; }

		/// <summary>
		/// Raised on every change of the text, by the user or by code, as a text watcher is on Android.
		/// </summary>
		public event EventHandler? TextChanged;

		public void SetText(ICharSequence? text, BufferType type) => Text = text?.ToString();

		/// <summary>
		/// The colour last given to SetTextColor; black until then.
		/// </summary>
		public int CurrentTextColor => _textColor ?? unchecked((int)0xFF000000);

		internal bool HasTextColor => _textColor != null;

		public void SetTextColor(Color color) => _textColor = color.ToArgb();

		/// <summary>
		/// The drawables are dropped in this stub, whereas Android draws them beside the text.
		/// </summary>
		public void SetCompoundDrawablesWithIntrinsicBounds(Drawable? left, Drawable? top, Drawable? right, Drawable? bottom)
		{
		}

		internal override void Inflated(Func<string, string?> attr)
		{
			if (attr("text") is { } text) Text = Res.Text(text);
			Hint = Res.Text(attr("hint"));
		}

		public enum BufferType { Spannable = 1 }
	}

	public class EditText : TextView
	{
		public EditText(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	public class Button : TextView
	{
		public Button(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	/// <summary>
	/// A click toggles the button, then runs its click listeners.
	/// </summary>
	public abstract class CompoundButton : Button
	{
		protected CompoundButton(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		public bool Checked { get; set; }

		internal override bool Clickable => true;

		public virtual void Toggle() => Checked = !Checked;

		public override bool PerformClick()
		{
			Toggle();
			base.PerformClick();
			return true;
		}

		internal override void Inflated(Func<string, string?> attr)
		{
			base.Inflated(attr);
			Checked = attr("checked") == "true";
		}
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		public override void Toggle()
		{
			if (!Checked) Checked = true;
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		/// <summary>
		/// The colour filter is ignored here, whereas Android tints the image with it.
		/// </summary>
		public void SetColorFilter(Color color)
		{
		}
	}

	public class ProgressBar : View
	{
		public ProgressBar(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	public class LinearLayout : ViewGroup
	{
		bool _horizontal;

		public LinearLayout(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		/// <summary>
		/// A horizontal row is as wide as its children together.
		/// </summary>
		internal override int WrapWidth => _horizontal ? System.Linq.Enumerable.Sum(WrapWidths()) : base.WrapWidth;

		/// <summary>
		/// Android lays out a LinearLayout horizontally when orientation is not given; this stub
		/// treats a missing attribute as vertical.
		/// </summary>
		internal override void Inflated(Func<string, string?> attr) => _horizontal = attr("orientation") == "horizontal";
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	public class ScrollView : FrameLayout
	{
		public ScrollView(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	public class HorizontalScrollView : FrameLayout
	{
		public HorizontalScrollView(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	/// <summary>
	/// SetQuery raises QueryTextChange, and QueryTextSubmit as well when submitting a query that is not blank.
	/// </summary>
	public class SearchView : LinearLayout
	{
		public SearchView(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		public string Query { get; private set; } = "";
		public string? QueryHint { get; set; }

		public event EventHandler<QueryTextChangeEventArgs>? QueryTextChange;
		public event EventHandler<QueryTextSubmitEventArgs>? QueryTextSubmit;
		public event EventHandler<FocusChangeEventArgs>? QueryTextFocusChange;

		public virtual void SetQueryHint(string? hint) => QueryHint = hint;

		public virtual void SetQuery(string? query, bool submit)
		{
			Query = query ?? "";
			QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(Query));
			if (submit && Query.Trim().Length > 0) QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(Query));
		}

		internal override void OnFocus(bool hasFocus)
		{
			base.OnFocus(hasFocus);
			QueryTextFocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));
		}

		internal override void Inflated(Func<string, string?> attr) => QueryHint = Res.Text(attr("queryHint"));

		public class QueryTextChangeEventArgs : EventArgs
		{
			public QueryTextChangeEventArgs(string newText) => NewText = newText;

			public string NewText { get; }
		}

		public class QueryTextSubmitEventArgs : EventArgs
		{
			public QueryTextSubmitEventArgs(string query) => Query = query;

			public string Query { get; }
		}
	}
}

namespace AndroidX.AppCompat.Widget
{
	public class AppCompatTextView : TextView
	{
		public AppCompatTextView(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	public class AppCompatEditText : EditText
	{
		public AppCompatEditText(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	public class AppCompatButton : Button
	{
		public AppCompatButton(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	public class AppCompatRadioButton : RadioButton
	{
		public AppCompatRadioButton(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	public class AppCompatImageView : ImageView
	{
		public AppCompatImageView(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	public class SwitchCompat : CompoundButton
	{
		public SwitchCompat(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	public class LinearLayoutCompat : ViewGroup
	{
		public LinearLayoutCompat(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	/// <summary>
	/// A press of the navigation button reaches the activity as the Home options item (the device's "menu home").
	/// </summary>
	public class Toolbar : ViewGroup
	{
		public Toolbar(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		public string? Title { get; set; }
		public Drawable? NavigationIcon { get; set; }
		public string? NavigationContentDescription { get; set; }

		/// <summary>
		/// Ignored in this stub, whereas Android colours the title text with it.
		/// </summary>
		public void SetTitleTextColor(int color)
		{
		}

		/// <summary>
		/// The resource id is not read: any id gives an empty Drawable, where Android loads that
		/// resource.
		/// </summary>
		public void SetNavigationIcon(int resId) => NavigationIcon = new Drawable();

		internal override void Inflated(Func<string, string?> attr) => Title = Res.Text(attr("title"));
	}
}

namespace AndroidX.ConstraintLayout.Widget
{
	public class ConstraintLayout : ViewGroup
	{
		public ConstraintLayout(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}
}

namespace AndroidX.Core.Widget
{
	public class NestedScrollView : FrameLayout
	{
		public NestedScrollView(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		/// <summary>
		/// Jumps straight to the offset, whereas Android animates the scroll.
		/// </summary>
		public void SmoothScrollTo(int x, int y) => ScrollTo(x, y);
	}
}

namespace Google.Android.Material.Button
{
	public class MaterialButton : AndroidX.AppCompat.Widget.AppCompatButton
	{
		public MaterialButton(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}
}
