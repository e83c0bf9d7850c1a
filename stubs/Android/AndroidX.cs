// Stand-in of the Android platform: AndroidX fragments, AppCompat activity and alert dialog, RecyclerView, Material bottom sheet, biometrics.
using System;
using System.Collections.Generic;
using System.Linq;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;
using AndroidStub;
using AndroidX.Fragment.App;

namespace AndroidX.Fragment.App
{
	/// <summary>
	/// Follows its activity's lifecycle; its view goes into the container given to the transaction.
	/// </summary>
	public class Fragment : Java.Lang.Object
	{
		internal Life State;
		internal int ContainerId;
		internal FragmentManager? Manager;

		public FragmentActivity? Activity { get; private set; }
		public View? View { get; private set; }
		public string? Tag { get; internal set; }

		public virtual View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState) => null;

		public virtual void OnStart()
		{
		}

		public virtual void OnResume()
		{
		}

		public virtual void OnPause()
		{
		}

		public virtual void OnStop()
		{
		}

		internal void MoveTo(Life target, bool destroy)
		{
			var host = Manager!.Host;
			while (State < target)
			{
				switch (State)
				{
					case Life.None:
						Activity = host;
						// A missing container throws InvalidOperationException whose message
						// starts with IllegalArgumentException, where Android throws
						// IllegalArgumentException itself.
						var container = host.FindViewById(ContainerId) as ViewGroup
							?? throw new InvalidOperationException($"IllegalArgumentException: No view found for id 0x{ContainerId:x} ({Res.IdName(ContainerId)}) for fragment {GetType().Name}");
						View = OnCreateView(host.LayoutInflater, container, null);
						if (View != null)
						{
							container.AddView(View);
							container.HostsFragments = true;
						}
						State = Life.Created;
						break;
					case Life.Created:
						OnStart();
						State = Life.Started;
						break;
					default:
						OnResume();
						State = Life.Resumed;
						break;
				}
			}
			while (State > target)
			{
				switch (State)
				{
					case Life.Resumed:
						OnPause();
						State = Life.Started;
						break;
					case Life.Started:
						OnStop();
						State = Life.Created;
						break;
					default:
						View?.Parent?.RemoveView(View);
						View = null;
						State = Life.None;
						break;
				}
			}
			if (destroy) Activity = null;
		}
	}

	public class FragmentActivity : global::Android.App.Activity
	{
		FragmentManager? _manager;

		public virtual FragmentManager SupportFragmentManager => _manager ??= new FragmentManager(this);

		/// <summary>
		/// Pops the fragment back stack first; with an empty stack the activity finishes.
		/// </summary>
		public override void OnBackPressed()
		{
			if (!SupportFragmentManager.PopBackStackImmediate()) base.OnBackPressed();
		}

		internal override void FragmentsTo(Life state, bool destroy) => _manager?.MoveAll(state, destroy);
	}

	public class FragmentManager : Java.Lang.Object
	{
		internal readonly FragmentActivity Host;
		internal readonly List<Fragment> Added = new();
		internal readonly List<(string? Name, List<Fragment> Fragments)> BackStack = new();

		internal FragmentManager(FragmentActivity host) => Host = host;

		public virtual IList<Fragment> Fragments => Added.ToList();
		public virtual int BackStackEntryCount => BackStack.Count;

		/// <summary>
		/// A null tag matches the last fragment added without a tag, unlike AndroidX, which gives
		/// null for a null tag.
		/// </summary>
		public virtual Fragment? FindFragmentByTag(string? tag) => Added.LastOrDefault(f => f.Tag == tag);

		public virtual FragmentTransaction BeginTransaction() => new(this);

		public virtual bool PopBackStackImmediate() => Pop(BackStack.Count - 1);

		/// <summary>
		/// Pops the entries above the last one with that name; that entry stays, as flags 0 asks.
		/// </summary>
		public virtual bool PopBackStackImmediate(string? name, int flags)
		{
			// flags is ignored, so POP_BACK_STACK_INCLUSIVE does not also pop the named entry as
			// it does in AndroidX.
			var i = BackStack.FindLastIndex(b => b.Name == name);
			return i >= 0 && Pop(i + 1);
		}

		bool Pop(int from)
		{
			if (from < 0 || from >= BackStack.Count) return false;
			while (BackStack.Count > from)
			{
				var fragments = BackStack[^1].Fragments;
				BackStack.RemoveAt(BackStack.Count - 1);
				for (var i = fragments.Count - 1; i >= 0; i--)
				{
					Added.Remove(fragments[i]);
					fragments[i].MoveTo(Life.None, true);
				}
			}
			return true;
		}

		internal void Add(Fragment fragment)
		{
			Added.Add(fragment);
			fragment.Manager = this;
			fragment.MoveTo(Host.State, false);
		}

		internal void MoveAll(Life state, bool destroy)
		{
			foreach (var fragment in Added.ToList()) fragment.MoveTo(state, destroy);
		}
	}

	/// <summary>
	/// Commit adds the fragments on the main looper, as on Android; CommitNow adds them at once.
	/// </summary>
	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager _manager;
		readonly List<(int Container, Fragment Fragment, string? Tag)> _added = new();
		bool _addToBackStack;
		string? _name;

		internal FragmentTransaction(FragmentManager manager) => _manager = manager;

		public virtual FragmentTransaction Add(int containerViewId, Fragment fragment, string? tag = null)
		{
			_added.Add((containerViewId, fragment, tag));
			return this;
		}

		public virtual FragmentTransaction AddToBackStack(string? name)
		{
			_addToBackStack = true;
			_name = name;
			return this;
		}

		/// <summary>
		/// The arguments are ignored and no animation runs, unlike AndroidX, which plays these
		/// animations on enter, exit and pop.
		/// </summary>
		public virtual FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

		public virtual FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;

		public virtual int Commit()
		{
			Platform.Looper.Enqueue(CommitNow);
			return _addToBackStack ? _manager.BackStack.Count : -1;
		}

		/// <summary>
		/// AddToBackStack is allowed here, unlike AndroidX, whose commitNow throws
		/// IllegalStateException for a transaction added to the back stack.
		/// </summary>
		public virtual void CommitNow()
		{
			foreach (var (container, fragment, tag) in _added)
			{
				fragment.ContainerId = container;
				fragment.Tag = tag;
				_manager.Add(fragment);
			}
			if (_addToBackStack) _manager.BackStack.Add((_name, _added.Select(a => a.Fragment).ToList()));
		}
	}
}

namespace AndroidX.AppCompat.App
{
	public class AppCompatActivity : FragmentActivity
	{
		/// <summary>
		/// Keeps nothing: the toolbar already shows its title, and the device hands a press of its navigation
		/// button to the activity as the Home options item.
		/// </summary>
		public virtual void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar? toolbar)
		{
		}
	}

	/// <summary>
	/// Its view holds the title (id alertTitle), the message (id message) and the buttons (ids button1 positive,
	/// button2 negative, button3 neutral); a button runs its handler and dismisses the dialog.
	/// </summary>
	public class AlertDialog : Dialog
	{
		internal AlertDialog(Context context) : base(context)
		{
		}

		public class Builder
		{
			readonly Context _context;
			readonly List<(int Which, string Text, EventHandler<DialogClickEventArgs>? Handler)> _buttons = new();
			string? _title;
			string? _message;
			bool _cancelable = true;

			public Builder(Context context) => _context = context;

			public Builder SetTitle(string? title) => Set(() => _title = title);

			public Builder SetMessage(string? message) => Set(() => _message = message);

			public Builder SetMessage(Java.Lang.ICharSequence? message) => Set(() => _message = message?.ToString());

			public Builder SetCancelable(bool cancelable) => Set(() => _cancelable = cancelable);

			public Builder SetPositiveButton(string text, EventHandler<DialogClickEventArgs>? handler) => Set(() => _buttons.Add((-1, text, handler)));

			public Builder SetNegativeButton(string text, EventHandler<DialogClickEventArgs>? handler) => Set(() => _buttons.Add((-2, text, handler)));

			public Builder SetNeutralButton(string text, EventHandler<DialogClickEventArgs>? handler) => Set(() => _buttons.Add((-3, text, handler)));

			public AlertDialog Create()
			{
				var dialog = new AlertDialog(_context) { Cancelable = _cancelable };
				var root = new LinearLayout(_context);
				if (_title != null) root.AddView(new AndroidX.AppCompat.Widget.AppCompatTextView(_context) { Id = Res.Id("alertTitle"), Text = _title });
				if (_message != null) root.AddView(new AndroidX.AppCompat.Widget.AppCompatTextView(_context) { Id = Res.Id("message"), Text = _message });
				foreach (var (which, text, handler) in _buttons.OrderByDescending(b => b.Which))
				{
					var button = new AndroidX.AppCompat.Widget.AppCompatButton(_context) { Id = Res.Id("button" + -which), Text = text };
					button.Click += (sender, e) =>
					{
						handler?.Invoke(dialog, new DialogClickEventArgs());
						dialog.Dismiss();
					};
					root.AddView(button);
				}
				dialog.SetContentView(root);
				return dialog;
			}

			public AlertDialog Show()
			{
				var dialog = Create();
				dialog.Show();
				return dialog;
			}

			Builder Set(System.Action set)
			{
				set();
				return this;
			}
		}
	}
}

namespace AndroidX.RecyclerView.Widget
{
	/// <summary>
	/// Lays out by creating and binding a holder for every adapter position (no recycling), on the main looper
	/// after the adapter or its data change; as on Android nothing is shown without a layout manager. After each
	/// layout, and when invalidated, its item decorations draw over it: the views they draw are kept in DrawnOver.
	/// </summary>
	public class RecyclerView : ViewGroup
	{
		readonly List<ViewHolder> _holders = new();
		readonly List<ItemDecoration> _decorations = new();
		Adapter? _adapter;
		LayoutManager? _layout;
		bool _layoutPending;
		bool _drawPending;
		internal List<View> DrawnOver = new();

		public RecyclerView(Context context, IAttributeSet? attrs = null) : base(context, attrs)
		{
		}

		public virtual void SetAdapter(Adapter? adapter)
		{
			_adapter?.Views.Remove(this);
			_adapter = adapter;
			adapter?.Views.Add(this);
			RequestLayout();
		}

		public virtual void AddItemDecoration(ItemDecoration decor)
		{
			_decorations.Add(decor);
			RequestLayout();
		}

		public int GetChildAdapterPosition(View child) => _holders.FirstOrDefault(h => h.ItemView == child)?.AdapterPosition ?? -1;

		public override void Invalidate()
		{
			if (_drawPending) return;
			_drawPending = true;
			Platform.Looper.Enqueue(DrawOver);
		}

		void DrawOver()
		{
			_drawPending = false;
			var canvas = new Android.Graphics.Canvas();
			foreach (var decoration in _decorations.ToList()) decoration.OnDrawOver(canvas, this, new State());
			DrawnOver = canvas.Drawn;
		}

		internal void RequestLayout()
		{
			if (_layoutPending) return;
			_layoutPending = true;
			Platform.Looper.Enqueue(Layout);
		}

		void Layout()
		{
			_layoutPending = false;
			foreach (var holder in _holders) _adapter?.OnViewRecycled(holder);
			_holders.Clear();
			RemoveAllViews();
			if (_adapter == null) return;
			if (_layout == null)
			{
				Platform.Log("E", "RecyclerView", "No layout manager attached; skipping layout");
				return;
			}
			for (var position = 0; position < _adapter.ItemCount; position++)
			{
				var holder = _adapter.OnCreateViewHolder(this, _adapter.GetItemViewType(position));
				holder.AdapterPosition = position;
				_adapter.OnBindViewHolder(holder, position);
				_holders.Add(holder);
				AddView(holder.ItemView);
			}
			Invalidate();
		}

		internal override void Inflated(Func<string, string?> attr)
		{
			// Only a layoutManager attribute naming LinearLayoutManager sets a layout manager,
			// unlike Android, which creates whatever class the attribute names; any other class
			// leaves the view empty.
			if (attr("layoutManager")?.EndsWith("LinearLayoutManager") == true) _layout = new LinearLayoutManager(Context);
		}

		public abstract class Adapter : Java.Lang.Object
		{
			internal readonly List<RecyclerView> Views = new();

			public abstract int ItemCount { get; }

			public virtual int GetItemViewType(int position) => 0;

			public abstract ViewHolder OnCreateViewHolder(ViewGroup parent, int viewType);

			public abstract void OnBindViewHolder(ViewHolder holder, int position);

			public virtual void OnViewRecycled(Java.Lang.Object holder)
			{
			}

			public void NotifyDataSetChanged()
			{
				foreach (var view in Views) view.RequestLayout();
			}
		}

		public abstract class ViewHolder : Java.Lang.Object
		{
			public ViewHolder(View itemView) => ItemView = itemView;

			public View ItemView { get; }
			public int AdapterPosition { get; internal set; } = -1;
		}

		public abstract class ItemDecoration : Java.Lang.Object
		{
			public virtual void OnDrawOver(Android.Graphics.Canvas c, RecyclerView parent, State state)
			{
			}
		}

		public class State : Java.Lang.Object
		{
		}

		public abstract class LayoutManager : Java.Lang.Object
		{
		}
	}

	public class LinearLayoutManager : RecyclerView.LayoutManager
	{
		public LinearLayoutManager(Context context)
		{
		}
	}
}

namespace Google.Android.Material.BottomSheet
{
	/// <summary>
	/// Puts its content inside a sheet view with the id design_bottom_sheet.
	/// </summary>
	public class BottomSheetDialog : Dialog
	{
		public BottomSheetDialog(Context context) : base(context)
		{
		}

		public override void SetContentView(View view)
		{
			var sheet = new FrameLayout(Context) { Id = Res.Id("design_bottom_sheet") };
			sheet.AddView(view);
			base.SetContentView(sheet);
		}
	}

	public class BottomSheetBehavior : Java.Lang.Object
	{
		public const int StateExpanded = 3;
		public const int StateCollapsed = 4;

		public virtual int State { get; set; } = StateCollapsed;

		/// <summary>
		/// Gives a new collapsed behavior on every call, unlike Material, which returns the
		/// behavior attached to the view and throws when there is none, so a State set on one
		/// instance is not seen through a later From call.
		/// </summary>
		public static BottomSheetBehavior From(View view) => new();
	}
}

namespace AndroidX.Biometric
{
	/// <summary>
	/// The device has no biometric hardware.
	/// </summary>
	public class BiometricManager : Java.Lang.Object
	{
		public const int BiometricSuccess = 0;
		public const int BiometricErrorNoHardware = 12;

		public static BiometricManager From(Context context) => new();

		/// <summary>
		/// authenticators is ignored.
		/// </summary>
		public virtual int CanAuthenticate(int authenticators) => BiometricErrorNoHardware;

		public static class Authenticators
		{
			public const int BiometricStrong = 15;
		}
	}
}
