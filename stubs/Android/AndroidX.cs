// Stand-in of the Android platform: AndroidX fragments, AppCompat activity and alert dialog, RecyclerView, Material bottom sheet, biometrics.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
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
		bool _created;
		internal Life State;
		internal int ContainerId;
		internal FragmentManager? Manager;

		public FragmentActivity? Activity { get; private set; }
		public Context? Context => Activity;
		public View? View { get; private set; }
		public string? Tag { get; internal set; }

		public FragmentActivity RequireActivity() => Activity ?? throw new InvalidOperationException($"IllegalStateException: Fragment {GetType().Name} not attached to an activity.");

		public Context RequireContext() => RequireActivity();

		public virtual void OnAttach(Context context)
		{
		}

		public virtual void OnCreate(Bundle? savedInstanceState)
		{
		}

		public virtual View? OnCreateView(LayoutInflater inflater, ViewGroup? container, Bundle? savedInstanceState) => null;

		public virtual void OnViewCreated(View view, Bundle? savedInstanceState)
		{
		}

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

		public virtual void OnDestroyView()
		{
		}

		public virtual void OnDestroy()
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
						if (!_created)
						{
							OnAttach(host);
							OnCreate(null);
							_created = true;
						}
						var container = host.FindViewById(ContainerId) as ViewGroup
							?? throw new InvalidOperationException($"IllegalArgumentException: No view found for id 0x{ContainerId:x} ({Res.IdName(ContainerId)}) for fragment {GetType().Name}");
						View = OnCreateView(host.LayoutInflater, container, null);
						if (View != null)
						{
							container.AddView(View);
							container.HostsFragments = true;
							OnViewCreated(View, null);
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
						OnDestroyView();
						View?.Parent?.RemoveView(View);
						View = null;
						State = Life.None;
						break;
				}
			}
			if (!destroy || !_created) return;
			OnDestroy();
			_created = false;
			Activity = null;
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
		public const int PopBackStackInclusive = 1;
		internal readonly FragmentActivity Host;
		internal readonly List<Fragment> Added = new();
		internal readonly List<(string? Name, List<(bool Add, Fragment Fragment)> Ops)> BackStack = new();

		internal FragmentManager(FragmentActivity host) => Host = host;

		public virtual IList<Fragment> Fragments => Added.ToList();
		public virtual int BackStackEntryCount => BackStack.Count;

		public virtual Fragment? FindFragmentByTag(string? tag) =>
			Added.LastOrDefault(f => f.Tag == tag) ?? BackStack.SelectMany(b => b.Ops).Select(o => o.Fragment).LastOrDefault(f => f.Tag == tag);

		public virtual FragmentTransaction BeginTransaction() => new(this);

		public virtual void PopBackStack() => Platform.Looper.Enqueue(() => PopBackStackImmediate());

		public virtual bool PopBackStackImmediate() => Pop(BackStack.Count - 1);

		/// <summary>
		/// Pops the entries above the last one with that name, and that one too with PopBackStackInclusive.
		/// </summary>
		public virtual bool PopBackStackImmediate(string? name, int flags)
		{
			var i = name == null ? BackStack.Count - 1 : BackStack.FindLastIndex(b => b.Name == name);
			return i >= 0 && Pop((flags & PopBackStackInclusive) != 0 ? i : i + 1);
		}

		bool Pop(int from)
		{
			if (from < 0 || from >= BackStack.Count) return false;
			while (BackStack.Count > from)
			{
				var ops = BackStack[^1].Ops;
				BackStack.RemoveAt(BackStack.Count - 1);
				for (var i = ops.Count - 1; i >= 0; i--) Run(!ops[i].Add, ops[i].Fragment, false);
			}
			return true;
		}

		internal void Run(bool add, Fragment fragment, bool keep)
		{
			if (add)
			{
				Added.Add(fragment);
				fragment.Manager = this;
				fragment.MoveTo(Host.State, false);
				return;
			}
			Added.Remove(fragment);
			fragment.MoveTo(Life.None, !keep);
		}

		internal void MoveAll(Life state, bool destroy)
		{
			foreach (var fragment in Added.ToList()) fragment.MoveTo(state, destroy);
		}
	}

	/// <summary>
	/// Commit runs the operations on the main looper, as on Android; CommitNow runs them at once.
	/// </summary>
	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager _manager;
		readonly List<(int Kind, int Container, Fragment Fragment, string? Tag)> _ops = new();
		bool _addToBackStack;
		string? _name;

		internal FragmentTransaction(FragmentManager manager) => _manager = manager;

		public virtual FragmentTransaction Add(int containerViewId, Fragment fragment, string? tag = null) => Op(0, containerViewId, fragment, tag);

		public virtual FragmentTransaction Replace(int containerViewId, Fragment fragment, string? tag = null) => Op(1, containerViewId, fragment, tag);

		public virtual FragmentTransaction Remove(Fragment fragment) => Op(2, 0, fragment, null);

		public virtual FragmentTransaction AddToBackStack(string? name)
		{
			_addToBackStack = true;
			_name = name;
			return this;
		}

		public virtual FragmentTransaction SetCustomAnimations(int enter, int exit, int popEnter, int popExit) => this;

		public virtual FragmentTransaction SetReorderingAllowed(bool reorderingAllowed) => this;

		public virtual int Commit()
		{
			Platform.Looper.Enqueue(CommitNow);
			return _addToBackStack ? _manager.BackStack.Count : -1;
		}

		public virtual void CommitNow()
		{
			var ops = new List<(bool, Fragment)>();
			foreach (var (kind, container, fragment, tag) in _ops)
			{
				if (kind == 1)
				{
					foreach (var old in _manager.Added.Where(f => f.ContainerId == container).ToList())
					{
						ops.Add((false, old));
						_manager.Run(false, old, _addToBackStack);
					}
				}
				if (kind == 2)
				{
					ops.Add((false, fragment));
					_manager.Run(false, fragment, _addToBackStack);
					continue;
				}
				fragment.ContainerId = container;
				fragment.Tag = tag;
				ops.Add((true, fragment));
				_manager.Run(true, fragment, false);
			}
			if (_addToBackStack) _manager.BackStack.Add((_name, ops));
		}

		FragmentTransaction Op(int kind, int container, Fragment fragment, string? tag)
		{
			_ops.Add((kind, container, fragment, tag));
			return this;
		}
	}
}

namespace AndroidX.AppCompat.App
{
	public class AppCompatActivity : FragmentActivity
	{
		public ActionBar? SupportActionBar { get; private set; }

		/// <summary>
		/// A toolbar without a title takes the activity's label, as the action bar shows it.
		/// </summary>
		public virtual void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar? toolbar)
		{
			SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
			if (toolbar != null) toolbar.Title ??= GetType().GetCustomAttribute<ActivityAttribute>()?.Label;
		}
	}

	public class ActionBar : Java.Lang.Object
	{
		internal readonly AndroidX.AppCompat.Widget.Toolbar Toolbar;

		internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) => Toolbar = toolbar;

		public string? Title
		{
			get => Toolbar.Title;
			set => Toolbar.Title = value;
		}

		public virtual void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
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
			View? _view;
			bool _cancelable = true;

			public Builder(Context context) => _context = context;

			public Builder SetTitle(string? title) => Set(() => _title = title);

			public Builder SetMessage(string? message) => Set(() => _message = message);

			public Builder SetMessage(Java.Lang.ICharSequence? message) => Set(() => _message = message?.ToString());

			public Builder SetView(View? view) => Set(() => _view = view);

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
				if (_view != null) root.AddView(_view);
				foreach (var (which, text, handler) in _buttons.OrderByDescending(b => b.Which))
				{
					var button = new AndroidX.AppCompat.Widget.AppCompatButton(_context) { Id = Res.Id("button" + -which), Text = text };
					button.Click += (sender, e) =>
					{
						handler?.Invoke(dialog, new DialogClickEventArgs(which));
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

		public Adapter? GetAdapter() => _adapter;

		public virtual void SetLayoutManager(LayoutManager? layout)
		{
			_layout = layout;
			RequestLayout();
		}

		public LayoutManager? GetLayoutManager() => _layout;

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

			public void NotifyItemChanged(int position) => NotifyDataSetChanged();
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
		public const int Horizontal = 0;
		public const int Vertical = 1;

		public LinearLayoutManager(Context context)
		{
		}

		public LinearLayoutManager(Context context, int orientation, bool reverseLayout)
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
		public const int StateHidden = 5;

		public virtual int State { get; set; } = StateCollapsed;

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
		public const int BiometricErrorHwUnavailable = 1;
		public const int BiometricErrorNoneEnrolled = 11;
		public const int BiometricErrorNoHardware = 12;

		public static BiometricManager From(Context context) => new();

		public virtual int CanAuthenticate(int authenticators) => BiometricErrorNoHardware;

		public static class Authenticators
		{
			public const int BiometricStrong = 15;
			public const int BiometricWeak = 255;
			public const int DeviceCredential = 32768;
		}
	}
}
