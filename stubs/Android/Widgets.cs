// Stand-in of the Android platform: the widgets (framework, AppCompat, ConstraintLayout, Material).
using System;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Text;
using Android.Text.Method;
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
		ICharSequence? _formatted;
		int? _textColor;

		public TextView(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		public string? Text
		{
			get => _text;
			set => Assign(value ?? "", null);
		}

		public ICharSequence? TextFormatted
		{
			get => _formatted ?? new SpannableString(_text);
			set => Assign(value?.ToString() ?? "", value);
		}

		public string? Hint { get; set; }
		public IMovementMethod? MovementMethod { get; set; }

		/// <summary>
		/// Raised on every change of the text, by the user or by code, as a text watcher is on Android.
		/// </summary>
		public event EventHandler<TextChangedEventArgs>? TextChanged;

		public void SetText(string? text) => Text = text;

		public void SetText(ICharSequence? text, BufferType type) => TextFormatted = text;

		/// <summary>
		/// The colour last given to SetTextColor; black until then.
		/// </summary>
		public int CurrentTextColor => _textColor ?? unchecked((int)0xFF000000);

		internal bool HasTextColor => _textColor != null;

		public void SetTextColor(Color color) => _textColor = color.ToArgb();

		public void SetCompoundDrawablesWithIntrinsicBounds(Drawable? left, Drawable? top, Drawable? right, Drawable? bottom)
		{
		}

		void Assign(string text, ICharSequence? formatted)
		{
			var before = _text.Length;
			_text = text;
			_formatted = formatted;
			TextChanged?.Invoke(this, new TextChangedEventArgs(text, 0, before, text.Length));
		}

		internal override void Inflated(Func<string, string?> attr)
		{
			if (attr("text") is { } text) Text = Res.Text(text);
			Hint = Res.Text(attr("hint"));
		}

		public enum BufferType { Normal, Spannable, Editable }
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
		bool _checked;

		protected CompoundButton(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		public virtual bool Checked
		{
			get => _checked;
			set
			{
				if (_checked == value) return;
				_checked = value;
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
			}
		}

		public event EventHandler<CheckedChangeEventArgs>? CheckedChange;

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

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked) => IsChecked = isChecked;

			public bool IsChecked { get; }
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

	public class Switch : CompoundButton
	{
		public Switch(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		public void SetColorFilter(Color color)
		{
		}

		public void SetImageResource(int resId)
		{
		}

		public void SetImageDrawable(Drawable? drawable)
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
			QueryTextChange?.Invoke(this, new QueryTextChangeEventArgs(false, Query));
			if (submit && Query.Trim().Length > 0) QueryTextSubmit?.Invoke(this, new QueryTextSubmitEventArgs(false, Query));
		}

		internal override void OnFocus(bool hasFocus)
		{
			base.OnFocus(hasFocus);
			QueryTextFocusChange?.Invoke(this, new FocusChangeEventArgs(hasFocus));
		}

		internal override void Inflated(Func<string, string?> attr) => QueryHint = Res.Text(attr("queryHint"));

		public class QueryTextChangeEventArgs : EventArgs
		{
			public QueryTextChangeEventArgs(bool handled, string newText)
			{
				Handled = handled;
				NewText = newText;
			}

			public bool Handled { get; set; }
			public string NewText { get; }
		}

		public class QueryTextSubmitEventArgs : EventArgs
		{
			public QueryTextSubmitEventArgs(bool handled, string query)
			{
				Handled = handled;
				Query = query;
			}

			public bool Handled { get; set; }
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
	/// The navigation button runs its own listener when one is set; otherwise the activity that made this
	/// toolbar its action bar gets the Home options item.
	/// </summary>
	public class Toolbar : ViewGroup
	{
		View.IOnClickListener? _navigation;

		public Toolbar(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		public string? Title { get; set; }
		public Drawable? NavigationIcon { get; set; }
		public string? NavigationContentDescription { get; set; }

		public event EventHandler<NavigationClickEventArgs>? NavigationClick;

		internal bool HasNavigationHandler => _navigation != null || NavigationClick != null;

		public void SetTitleTextColor(int color)
		{
		}

		public void SetNavigationIcon(int resId) => NavigationIcon = new Drawable();

		public void SetNavigationOnClickListener(View.IOnClickListener? listener) => _navigation = listener;

		internal void ClickNavigation()
		{
			_navigation?.OnClick(this);
			NavigationClick?.Invoke(this, new NavigationClickEventArgs());
		}

		internal override void Inflated(Func<string, string?> attr) => Title = Res.Text(attr("title"));

		public class NavigationClickEventArgs : EventArgs
		{
		}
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
