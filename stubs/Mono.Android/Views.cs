// Stand-in for the Android/Java libraries (Mono.Android): Android.Views, Android.Views.InputMethods and Android.Util:
// the view tree, layouts and menus inflated from the app's XML, a plain measure/layout/draw pass, gestures and the window.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Runtime;
using Android.Util;

namespace Android.Views
{
	/// <summary>
	/// Imitates the Android view classes with plain C# objects: views form a tree through
	/// ViewGroup.Children and Parent, LayoutInflater and MenuInflater build trees and menus from
	/// the app's layout and menu XML through ResourceTable, and a caller drives Measure, Layout and
	/// Draw itself, guided by the layoutRequested and drawRequested flags that RequestLayout and
	/// Invalidate set. Nothing here talks to a real device, window or input method.
	/// </summary>
	public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }

	public enum MeasureSpecMode { Unspecified = 0, Exactly = 1073741824, AtMost = -2147483648 }

	public enum MotionEventActions { Down = 0, Up = 1, Move = 2, Cancel = 3 }

	[Flags]
	public enum GravityFlags { Start = 8388611 }

	public enum WindowFeatures { NoTitle = 1 }

	[Flags]
	public enum WindowManagerFlags { KeepScreenOn = 128 }

	public enum SurfaceType { PushBuffers = 3 }

	public class View : Java.Lang.Object
	{
		internal bool layoutRequested = true;
		internal bool drawRequested = true;
		ViewStates visibility = ViewStates.Visible;
		Drawable background;

		public View(Context context)
		{
			Context = context;
		}

		public View(Context context, IAttributeSet attrs)
			: this(context)
		{
		}

		public View(Context context, IAttributeSet attrs, int defStyle)
			: this(context)
		{
		}

		protected View(IntPtr javaReference, JniHandleOwnership transfer)
			: base(javaReference, transfer)
		{
		}

		public event EventHandler Click;
		public event EventHandler<FocusChangeEventArgs> FocusChange;

		public Context Context { get; private set; }
		public Resources Resources { get { return Context != null ? Context.Resources : Resources.System; } }
		public virtual int Id { get; set; } = -1;
		public object Tag { get; set; }
		public ViewGroup Parent { get; internal set; }
		public ViewGroup.LayoutParams LayoutParameters { get; set; }
		public virtual bool Enabled { get; set; } = true;
		/// <summary>
		/// Every view here starts focusable, whereas on Android a plain view is not focusable
		/// unless it is made so.
		/// </summary>
		public bool Focusable { get; set; } = true;
		public bool IsFocused { get; private set; }
		public int Left { get; private set; }
		public int Top { get; private set; }
		public int Right { get; private set; }
		public int Bottom { get; private set; }
		public int Width { get { return Right - Left; } }
		public int Height { get { return Bottom - Top; } }
		public int MeasuredWidth { get; private set; }
		public int MeasuredHeight { get; private set; }
		public int PaddingLeft { get; private set; }
		public int PaddingTop { get; private set; }
		public int PaddingRight { get; private set; }
		public int PaddingBottom { get; private set; }
		public int MinimumWidth { get; set; }
		public int MinimumHeight { get; set; }
		public IBinder WindowToken { get; } = new Binder();

		/// <summary>The draw calls of this view's last OnDraw (a host lists the text drawn).</summary>
		public Canvas LastDrawing { get; private set; }

		public virtual ViewStates Visibility
		{
			get { return visibility; }
			set
			{
				visibility = value;
				RequestLayout();
			}
		}

		/// <summary>Visible, and so are all its parents.</summary>
		public bool IsShown
		{
			get { return visibility == ViewStates.Visible && (Parent == null || Parent.IsShown); }
		}

		public Drawable Background
		{
			get { return background; }
			set
			{
				background = value;
				Invalidate();
			}
		}

		protected int SuggestedMinimumWidth { get { return MinimumWidth; } }
		protected int SuggestedMinimumHeight { get { return MinimumHeight; } }

		public void SetBackgroundColor(Color color)
		{
			Background = new ColorDrawable(color);
		}

		public void SetPadding(int left, int top, int right, int bottom)
		{
			PaddingLeft = left;
			PaddingTop = top;
			PaddingRight = right;
			PaddingBottom = bottom;
			RequestLayout();
		}

		public bool RequestFocus()
		{
			if (!Focusable || !IsShown)
				return false;
			var root = this;
			while (root.Parent != null)
				root = root.Parent;
			foreach (var view in root.Descendants().Where(v => v.IsFocused && v != this))
				view.SetFocus(false);
			SetFocus(true);
			return true;
		}

		void SetFocus(bool focused)
		{
			if (IsFocused == focused)
				return;
			IsFocused = focused;
			FocusChange?.Invoke(this, new FocusChangeEventArgs(focused));
		}

		/// <summary>Clicks the view as a tap would: enabled, visible views only.</summary>
		public virtual bool PerformClick()
		{
			// Unlike Android, whose performClick calls the click listener even on a disabled view,
			// this stub refuses a disabled view; it fires Click only, with no click sound or
			// accessibility event.
			if (!Enabled || Click == null)
				return false;
			Click(this, EventArgs.Empty);
			return true;
		}

		public T FindViewById<T>(int id) where T : View
		{
			return (T)FindViewById(id);
		}

		public View FindViewById(int id)
		{
			return id == -1 ? null : Descendants().FirstOrDefault(v => v.Id == id);
		}

		/// <summary>This view and every view under it, depth first.</summary>
		public IEnumerable<View> Descendants()
		{
			yield return this;
			var group = this as ViewGroup;
			if (group != null)
				foreach (var child in group.Children.ToList())
					foreach (var view in child.Descendants())
						yield return view;
		}

		public void Invalidate()
		{
			drawRequested = true;
		}

		public virtual void RequestLayout()
		{
			layoutRequested = true;
			drawRequested = true;
			if (Parent != null && !Parent.layoutRequested)
				Parent.RequestLayout();
		}

		public void RefreshDrawableState()
		{
			OnCreateDrawableState(0);
			Invalidate();
		}

		protected virtual int[] OnCreateDrawableState(int extraSpace)
		{
			var state = new List<int>();
			if (Enabled)
				state.Add(16842910);
			if (IsFocused)
				state.Add(16842908);
			return state.Concat(new int[extraSpace]).ToArray();
		}

		protected static int[] MergeDrawableStates(int[] baseState, int[] additionalState)
		{
			int i = baseState.Length - 1;
			while (i >= 0 && baseState[i] == 0)
				i--;
			Array.Copy(additionalState, 0, baseState, i + 1, additionalState.Length);
			return baseState;
		}

		public void Measure(int widthMeasureSpec, int heightMeasureSpec)
		{
			OnMeasure(widthMeasureSpec, heightMeasureSpec);
		}

		/// <summary>The size wanted, as far as the measure spec allows.</summary>
		public static int ResolveSize(int size, int measureSpec)
		{
			var specSize = MeasureSpec.GetSize(measureSpec);
			switch (MeasureSpec.GetMode(measureSpec))
			{
				case MeasureSpecMode.Exactly: return specSize;
				case MeasureSpecMode.AtMost: return Math.Min(size, specSize);
			}
			return size;
		}

		protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			SetMeasuredDimension(GetDefaultSize(SuggestedMinimumWidth, widthMeasureSpec), GetDefaultSize(SuggestedMinimumHeight, heightMeasureSpec));
		}

		public static int GetDefaultSize(int size, int measureSpec)
		{
			return MeasureSpec.GetMode(measureSpec) == MeasureSpecMode.Unspecified ? size : MeasureSpec.GetSize(measureSpec);
		}

		protected void SetMeasuredDimension(int measuredWidth, int measuredHeight)
		{
			MeasuredWidth = measuredWidth;
			MeasuredHeight = measuredHeight;
		}

		public void Layout(int l, int t, int r, int b)
		{
			int oldWidth = Width, oldHeight = Height;
			Left = l;
			Top = t;
			Right = r;
			Bottom = b;
			if (oldWidth != Width || oldHeight != Height)
				OnSizeChanged(Width, Height, oldWidth, oldHeight);
			// Android passes whether the frame changed; this stub always passes true, so OnLayout
			// runs on every Layout call.
			OnLayout(true, l, t, r, b);
			layoutRequested = false;
		}

		protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom)
		{
		}

		protected virtual void OnSizeChanged(int w, int h, int oldw, int oldh)
		{
		}

		/// <summary>
		/// Only OnDraw runs here: unlike Android's draw, neither the background nor the child views
		/// are drawn.
		/// </summary>
		public void Draw(Canvas canvas)
		{
			drawRequested = false;
			OnDraw(canvas);
			LastDrawing = canvas;
		}

		protected virtual void OnDraw(Canvas canvas)
		{
		}

		/// <summary>
		/// Android's default returns true for clickable views and clicks only on a release after a
		/// press inside the view; here any Up clicks, and otherwise the result only says whether a
		/// Click handler exists.
		/// </summary>
		public virtual bool OnTouchEvent(MotionEvent e)
		{
			if (e.Action == MotionEventActions.Up)
				return PerformClick();
			return Click != null;
		}

		/// <summary>The size the view wants when it wraps its content (text views measure their text).</summary>
		internal virtual Size ContentSize()
		{
			return new Size(SuggestedMinimumWidth + PaddingLeft + PaddingRight, SuggestedMinimumHeight + PaddingTop + PaddingBottom);
		}

		/// <summary>Takes the attributes the inflater read from the layout XML (id, visibility, padding; subclasses add theirs).</summary>
		internal virtual void ApplyAttributes(XmlAttributeSet attrs)
		{
			var id = attrs.Android("id");
			if (id != null)
				Id = ResourceTable.Number("id", id.Substring(id.IndexOf('/') + 1), true);
			var visibility = attrs.Android("visibility");
			if (visibility != null)
				Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			var enabled = attrs.Android("enabled");
			if (enabled != null)
				Enabled = enabled == "true";
			var tag = attrs.Android("tag");
			if (tag != null)
				Tag = ResourceTable.Resolve(tag);
			var background = attrs.Android("background");
			if (background != null)
				Background = background.StartsWith("#", StringComparison.Ordinal) ? new ColorDrawable(new Color(ResourceTable.ParseColor(background))) : null;
			var padding = attrs.Android("padding");
			var p = padding == null ? 0 : (int)ResourceTable.ParseDimension(padding);
			SetPadding(Dimension(attrs, "paddingLeft", p), Dimension(attrs, "paddingTop", p), Dimension(attrs, "paddingRight", p), Dimension(attrs, "paddingBottom", p));
			var minHeight = attrs.Android("minHeight");
			if (minHeight != null)
				MinimumHeight = (int)ResourceTable.ParseDimension(minHeight);
		}

		static int Dimension(XmlAttributeSet attrs, string name, int defValue)
		{
			var value = attrs.Android(name);
			return value == null ? defValue : (int)ResourceTable.ParseDimension(value);
		}

		internal struct Size
		{
			public int Width;
			public int Height;

			public Size(int width, int height)
			{
				Width = width;
				Height = height;
			}
		}

		public class FocusChangeEventArgs : EventArgs
		{
			public FocusChangeEventArgs(bool hasFocus)
			{
				HasFocus = hasFocus;
			}

			public bool HasFocus { get; private set; }
		}

		public static class MeasureSpec
		{
			public static int MakeMeasureSpec(int size, MeasureSpecMode mode)
			{
				return (size & 0x3fffffff) | (int)mode;
			}

			public static MeasureSpecMode GetMode(int measureSpec)
			{
				return (MeasureSpecMode)(measureSpec & unchecked((int)0xc0000000));
			}

			public static int GetSize(int measureSpec)
			{
				return measureSpec & 0x3fffffff;
			}
		}
	}

	public class ViewGroup : View
	{
		internal readonly List<View> Children = new List<View>();

		public ViewGroup(Context context)
			: base(context)
		{
		}

		public ViewGroup(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public int ChildCount
		{
			get { return Children.Count; }
		}

		public View GetChildAt(int index)
		{
			return index >= 0 && index < Children.Count ? Children[index] : null;
		}

		public void AddView(View child)
		{
			AddView(child, -1, child.LayoutParameters);
		}

		public void AddView(View child, LayoutParams @params)
		{
			AddView(child, -1, @params);
		}

		public virtual void AddView(View child, int index, LayoutParams @params)
		{
			// Android throws IllegalStateException here; this stub throws
			// InvalidOperationException instead.
			if (child.Parent != null)
				throw new InvalidOperationException("The specified child already has a parent.");
			child.LayoutParameters = @params ?? child.LayoutParameters ?? GenerateDefaultLayoutParams();
			child.Parent = this;
			Children.Insert(index < 0 || index > Children.Count ? Children.Count : index, child);
			RequestLayout();
		}

		public virtual void RemoveView(View view)
		{
			if (Children.Remove(view))
				view.Parent = null;
			RequestLayout();
		}

		public virtual void RemoveAllViews()
		{
			foreach (var child in Children)
				child.Parent = null;
			Children.Clear();
			RequestLayout();
		}

		protected virtual LayoutParams GenerateDefaultLayoutParams()
		{
			return new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		}

		internal virtual LayoutParams GenerateLayoutParams(int width, int height)
		{
			return new MarginLayoutParams(width, height);
		}

		/// <summary>The measure spec of a child from its layout params and the room left.</summary>
		internal static int ChildSpec(int size, int room)
		{
			if (size >= 0)
				return MeasureSpec.MakeMeasureSpec(size, MeasureSpecMode.Exactly);
			return MeasureSpec.MakeMeasureSpec(Math.Max(room, 0), size == LayoutParams.MatchParent ? MeasureSpecMode.Exactly : MeasureSpecMode.AtMost);
		}

		internal IEnumerable<View> Laid
		{
			get { return Children.Where(c => c.Visibility != ViewStates.Gone); }
		}

		/// <summary>
		/// Android's ViewGroup leaves measuring and layout to its subclasses; this stub measures
		/// each child that is not gone and, in OnLayout, puts them all at the top-left padding
		/// corner like a frame layout, with no gravity or margins.
		/// </summary>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			int width = MeasureSpec.GetSize(widthMeasureSpec) - PaddingLeft - PaddingRight;
			int height = MeasureSpec.GetSize(heightMeasureSpec) - PaddingTop - PaddingBottom;
			int wantWidth = 0, wantHeight = 0;
			foreach (var child in Laid)
			{
				var lp = child.LayoutParameters;
				child.Measure(ChildSpec(lp.Width, width), ChildSpec(lp.Height, height));
				wantWidth = Math.Max(wantWidth, child.MeasuredWidth);
				wantHeight = Math.Max(wantHeight, child.MeasuredHeight);
			}
			SetMeasuredDimension(Resolve(wantWidth + PaddingLeft + PaddingRight, widthMeasureSpec), Resolve(wantHeight + PaddingTop + PaddingBottom, heightMeasureSpec));
		}

		internal static int Resolve(int want, int spec)
		{
			switch (MeasureSpec.GetMode(spec))
			{
				case MeasureSpecMode.Exactly: return MeasureSpec.GetSize(spec);
				case MeasureSpecMode.AtMost: return Math.Min(want, MeasureSpec.GetSize(spec));
			}
			return want;
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			foreach (var child in Laid)
				child.Layout(PaddingLeft, PaddingTop, PaddingLeft + child.MeasuredWidth, PaddingTop + child.MeasuredHeight);
		}

		internal override Size ContentSize()
		{
			return new Size(Laid.Select(c => c.ContentSize().Width).DefaultIfEmpty(0).Max(), Laid.Select(c => c.ContentSize().Height).DefaultIfEmpty(0).Max());
		}

		public class LayoutParams : Java.Lang.Object
		{
			public const int MatchParent = -1;
			public const int WrapContent = -2;

			public LayoutParams(int width, int height)
			{
				Width = width;
				Height = height;
			}

			public int Width { get; set; }
			public int Height { get; set; }
		}

		public class MarginLayoutParams : LayoutParams
		{
			public MarginLayoutParams(int width, int height)
				: base(width, height)
			{
			}

			public int LeftMargin { get; set; }
			public int TopMargin { get; set; }
			public int RightMargin { get; set; }
			public int BottomMargin { get; set; }

			public void SetMargins(int left, int top, int right, int bottom)
			{
				LeftMargin = left;
				TopMargin = top;
				RightMargin = right;
				BottomMargin = bottom;
			}
		}
	}

	public class LayoutInflater : Java.Lang.Object
	{
		readonly Context context;
		static readonly Dictionary<string, Type> types = new Dictionary<string, Type>(StringComparer.OrdinalIgnoreCase);

		public LayoutInflater(Context context)
		{
			this.context = context;
		}

		public static LayoutInflater From(Context context)
		{
			return new LayoutInflater(context);
		}

		public View Inflate(int resource, ViewGroup root)
		{
			return Inflate(resource, root, root != null);
		}

		/// <summary>Builds the view tree of layout/&lt;name&gt;.xml, the name being the Resource.Layout field of that number.</summary>
		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var element = XDocument.Load(ResourceTable.File("layout", resource)).Root;
			if (element.Name.LocalName == "merge")
			{
				if (root == null || !attachToRoot)
					throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				foreach (var child in element.Elements())
					Add(child, root);
				return root;
			}
			var view = Create(element);
			var attrs = new XmlAttributeSet(element);
			// Android sets no layout params on a view inflated with a null root; this stub still
			// builds MarginLayoutParams from its layout_ attributes.
			var lp = root != null ? LayoutParamsFor(root, attrs) : LayoutParamsFor(null, attrs);
			if (root != null && attachToRoot)
			{
				root.AddView(view, lp);
				return root;
			}
			view.LayoutParameters = lp;
			return view;
		}

		void Add(XElement element, ViewGroup parent)
		{
			var attrs = new XmlAttributeSet(element);
			if (element.Name.LocalName == "include")
			{
				var layout = (string)element.Attribute("layout");
				var included = Inflate(ResourceTable.Number("layout", layout.Substring(layout.IndexOf('/') + 1), false), parent, false);
				if (attrs.Android("id") != null || attrs.Android("visibility") != null)
					included.ApplyAttributes(attrs);
				parent.AddView(included, attrs.Android("layout_width") != null ? LayoutParamsFor(parent, attrs) : included.LayoutParameters);
				return;
			}
			parent.AddView(Create(element), LayoutParamsFor(parent, attrs));
		}

		View Create(XElement element)
		{
			var attrs = new XmlAttributeSet(element);
			var tag = element.Name.LocalName == "view" ? (string)element.Attribute("class") : element.Name.LocalName;
			var type = TypeOf(tag, element.HasElements);
			var ctor = type.GetConstructor(new[] { typeof(Context), typeof(IAttributeSet) });
			var view = ctor != null ? (View)ctor.Invoke(new object[] { context, attrs }) : (View)Activator.CreateInstance(type, context);
			view.ApplyAttributes(attrs);
			var group = view as ViewGroup;
			if (group != null)
				foreach (var child in element.Elements())
					Add(child, group);
			return view;
		}

		/// <summary>The class of an XML tag: a full class name of the app, or an Android widget or view name.</summary>
		static Type TypeOf(string tag, bool hasChildren)
		{
			lock (types)
			{
				Type type;
				if (types.TryGetValue(tag, out type))
					return type;
				// Android fails to inflate a tag it cannot find; here an unknown tag becomes a
				// FrameLayout if it has child elements, else a plain View, and that choice is
				// cached per tag.
				var names = tag.Contains(".") ? new[] { tag } : new[] { "Android.Widget." + tag, "Android.Views." + tag, "Android.Webkit." + tag };
				type = AppDomain.CurrentDomain.GetAssemblies().SelectMany(Types)
					.FirstOrDefault(t => typeof(View).IsAssignableFrom(t) && names.Any(n => string.Equals(t.FullName, n, StringComparison.OrdinalIgnoreCase)));
				// A tag the stand-in does not know still takes its place in the tree.
				type = type ?? (hasChildren ? typeof(Android.Widget.FrameLayout) : typeof(View));
				types[tag] = type;
				return type;
			}
		}

		static IEnumerable<Type> Types(System.Reflection.Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (System.Reflection.ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}

		static ViewGroup.LayoutParams LayoutParamsFor(ViewGroup parent, XmlAttributeSet attrs)
		{
			int width = Size(attrs.Android("layout_width")), height = Size(attrs.Android("layout_height"));
			var lp = parent == null ? new ViewGroup.MarginLayoutParams(width, height) : parent.GenerateLayoutParams(width, height);
			var margins = lp as ViewGroup.MarginLayoutParams;
			if (margins != null)
			{
				var all = attrs.Android("layout_margin");
				int m = all == null ? 0 : (int)ResourceTable.ParseDimension(all);
				margins.SetMargins(Margin(attrs, "layout_marginLeft", m), Margin(attrs, "layout_marginTop", m), Margin(attrs, "layout_marginRight", m), Margin(attrs, "layout_marginBottom", m));
			}
			var linear = lp as Android.Widget.LinearLayout.LayoutParams;
			if (linear != null && attrs.Android("layout_weight") != null)
				linear.Weight = float.Parse(attrs.Android("layout_weight"), System.Globalization.CultureInfo.InvariantCulture);
			return lp;
		}

		static int Margin(XmlAttributeSet attrs, string name, int defValue)
		{
			var value = attrs.Android(name);
			return value == null ? defValue : (int)ResourceTable.ParseDimension(value);
		}

		static int Size(string value)
		{
			switch (value)
			{
				case null:
				case "wrap_content": return ViewGroup.LayoutParams.WrapContent;
				case "match_parent":
				case "fill_parent": return ViewGroup.LayoutParams.MatchParent;
			}
			return (int)ResourceTable.ParseDimension(value);
		}
	}

	public interface IMenu
	{
		IMenuItem FindItem(int id);
		int Size();
		IMenuItem GetItem(int index);
	}

	public interface IMenuItem
	{
		int ItemId { get; }
		string Title { get; }
		bool IsVisible { get; }
		bool IsEnabled { get; }
		IMenuItem SetVisible(bool visible);
	}

	internal class Menu : Java.Lang.Object, IMenu
	{
		internal readonly List<MenuItem> Items = new List<MenuItem>();

		public IMenuItem FindItem(int id)
		{
			return Items.FirstOrDefault(i => i.ItemId == id);
		}

		public int Size()
		{
			return Items.Count;
		}

		public IMenuItem GetItem(int index)
		{
			return Items[index];
		}
	}

	internal class MenuItem : Java.Lang.Object, IMenuItem
	{
		View actionView;

		public int ItemId { get; set; }
		public string Title { get; set; }
		public bool IsVisible { get; set; } = true;
		public bool IsEnabled { get; set; } = true;
		internal int ActionLayout { get; set; }
		internal Context Context { get; set; }

		public IMenuItem SetVisible(bool visible)
		{
			IsVisible = visible;
			return this;
		}

		internal View ActionView
		{
			get
			{
				if (actionView == null && ActionLayout != 0)
					actionView = LayoutInflater.From(Context).Inflate(ActionLayout, null, false);
				return actionView;
			}
		}

		public override string ToString()
		{
			return Title;
		}
	}

	public class MenuInflater : Java.Lang.Object
	{
		readonly Context context;

		public MenuInflater(Context context)
		{
			this.context = context;
		}

		/// <summary>Adds the items of menu/&lt;name&gt;.xml (groups flattened; an app:actionLayout becomes the item's action view).</summary>
		public void Inflate(int menuRes, IMenu menu)
		{
			var target = (Menu)menu;
			foreach (var item in XDocument.Load(ResourceTable.File("menu", menuRes)).Root.Descendants().Where(e => e.Name.LocalName == "item"))
			{
				var attrs = new XmlAttributeSet(item);
				var id = attrs.Android("id");
				var layout = attrs.Find("actionLayout");
				target.Items.Add(new MenuItem
				{
					ItemId = id == null ? 0 : ResourceTable.Number("id", id.Substring(id.IndexOf('/') + 1), true),
					Title = ResourceTable.Resolve(attrs.Android("title")),
					IsVisible = attrs.Android("visible") != "false",
					IsEnabled = attrs.Android("enabled") != "false",
					ActionLayout = layout == null ? 0 : ResourceTable.Number("layout", layout.Substring(layout.IndexOf('/') + 1), false),
					Context = context,
				});
			}
		}

		internal static View ActionViewOf(IMenuItem item)
		{
			var menuItem = item as MenuItem;
			return menuItem == null ? null : menuItem.ActionView;
		}
	}

	public class MotionEvent : Java.Lang.Object
	{
		float x, y;

		public MotionEventActions Action { get; private set; }

		public float GetX()
		{
			return x;
		}

		public float GetY()
		{
			return y;
		}

		/// <summary>
		/// Only the action and position are kept; the times and meta state are dropped, unlike
		/// Android's MotionEvent.
		/// </summary>
		public static MotionEvent Obtain(long downTime, long eventTime, MotionEventActions action, float x, float y, int metaState)
		{
			return new MotionEvent { Action = action, x = x, y = y };
		}
	}

	public class GestureDetector : Java.Lang.Object
	{
		/// <summary>How long a finger rests before a long press (ViewConfiguration's default).</summary>
		public const int LongPressTimeout = 500;

		readonly IOnGestureListener listener;
		readonly Handler handler = new Handler();
		MotionEvent down, last;
		bool moved, inLongPress;
		int downs;

		public GestureDetector(IOnGestureListener listener)
		{
			this.listener = listener;
		}

		/// <summary>Down, then moves (scrolls), then up: a tap when nothing moved; a long press when the finger rests.</summary>
		public bool OnTouchEvent(MotionEvent e)
		{
			// OnShowPress and OnFling are never called here, unlike Android, which calls them
			// after a short rest and on a fast release; a Cancel action changes nothing.
			switch (e.Action)
			{
				case MotionEventActions.Down:
					down = last = e;
					moved = inLongPress = false;
					var pressed = ++downs;
					handler.PostDelayed(() =>
					{
						if (pressed != downs || down == null || moved)
							return;
						inLongPress = true;
						listener.OnLongPress(down);
					}, LongPressTimeout);
					return listener.OnDown(e);
				case MotionEventActions.Move:
					if (down == null || inLongPress)
						return false;
					moved = true;
					var handled = listener.OnScroll(down, e, last.GetX() - e.GetX(), last.GetY() - e.GetY());
					last = e;
					return handled;
				case MotionEventActions.Up:
					var tap = down != null && !moved && !inLongPress && listener.OnSingleTapUp(e);
					down = null;
					inLongPress = false;
					return tap;
			}
			return false;
		}

		public interface IOnGestureListener
		{
			bool OnDown(MotionEvent e);
			bool OnFling(MotionEvent e1, MotionEvent e2, float velocityX, float velocityY);
			void OnLongPress(MotionEvent e);
			bool OnScroll(MotionEvent e1, MotionEvent e2, float distanceX, float distanceY);
			void OnShowPress(MotionEvent e);
			bool OnSingleTapUp(MotionEvent e);
		}
	}

	public class WindowManagerLayoutParams : ViewGroup.LayoutParams
	{
		public WindowManagerLayoutParams()
			: base(MatchParent, MatchParent)
		{
		}

		public float ScreenBrightness { get; set; } = -1f;
	}

	public class Window : Java.Lang.Object
	{
		public WindowManagerLayoutParams Attributes { get; set; } = new WindowManagerLayoutParams();
		public WindowManagerFlags Flags { get; private set; }
		public Drawable Background { get; private set; }

		/// <summary>
		/// Always true and records nothing, whatever the feature.
		/// </summary>
		public bool RequestFeature(WindowFeatures featureId)
		{
			return true;
		}

		public void SetLayout(int width, int height)
		{
			Attributes.Width = width;
			Attributes.Height = height;
		}

		public void SetBackgroundDrawable(Drawable drawable)
		{
			Background = drawable;
		}

		public void AddFlags(WindowManagerFlags flags)
		{
			Flags |= flags;
		}

		public void ClearFlags(WindowManagerFlags flags)
		{
			Flags &= ~flags;
		}
	}

	public interface ISurfaceHolder
	{
		void SetType(SurfaceType type);
		void AddCallback(ISurfaceHolderCallback callback);
	}

	public interface ISurfaceHolderCallback
	{
		void SurfaceChanged(ISurfaceHolder holder, Format format, int width, int height);
		void SurfaceCreated(ISurfaceHolder holder);
		void SurfaceDestroyed(ISurfaceHolder holder);
	}
}

namespace Android.Views.InputMethods
{
	public enum HideSoftInputFlags { None = 0 }

	public enum ShowFlags { Implicit = 1 }

	public class InputMethodManager : Java.Lang.Object
	{
		/// <summary>
		/// Both methods return true without showing or hiding any keyboard.
		/// </summary>
		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			return true;
		}

		public bool ShowSoftInput(Android.Views.View view, ShowFlags flags)
		{
			return true;
		}
	}
}

namespace Android.Util
{
	public interface IAttributeSet
	{
		string GetAttributeValue(string namespaceUri, string attribute);
	}

	/// <summary>The attributes of one element of a layout or menu XML file.</summary>
	internal class XmlAttributeSet : Java.Lang.Object, IAttributeSet
	{
		const string AndroidNamespace = "http://schemas.android.com/apk/res/android";
		readonly List<XAttribute> attributes;

		public XmlAttributeSet(XElement element)
		{
			attributes = element.Attributes().Where(a => !a.IsNamespaceDeclaration).ToList();
		}

		public string GetAttributeValue(string namespaceUri, string attribute)
		{
			var found = attributes.FirstOrDefault(a => a.Name.LocalName == attribute && (namespaceUri == null || a.Name.NamespaceName == namespaceUri));
			return found == null ? null : found.Value;
		}

		public string Android(string name)
		{
			return GetAttributeValue(AndroidNamespace, name);
		}

		/// <summary>A styleable attribute: "android_x" is android:x; "x" is the app's x (or, failing that, any x).</summary>
		public string Find(string name)
		{
			if (name.StartsWith("android_", StringComparison.Ordinal))
				return Android(name.Substring(8));
			var own = attributes.Where(a => a.Name.NamespaceName != AndroidNamespace).ToList();
			var found = own.FirstOrDefault(a => a.Name.LocalName == name)
				?? own.FirstOrDefault(a => string.Equals(a.Name.LocalName, name, StringComparison.OrdinalIgnoreCase))
				?? attributes.FirstOrDefault(a => a.Name.LocalName == name);
			return found == null ? null : found.Value;
		}
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; }
		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }
	}

	public static class Log
	{
		/// <summary>
		/// Each level returns 0, where Android returns the number of bytes written.
		/// </summary>
		public static int Debug(string tag, string msg) { return Write("D", tag, msg); }
		public static int Info(string tag, string msg) { return Write("I", tag, msg); }
		public static int Warn(string tag, string msg) { return Write("W", tag, msg); }
		public static int Error(string tag, string msg) { return Write("E", tag, msg); }

		/// <summary>Logcat goes to standard error, out of the way of a host's screen on standard output.</summary>
		static int Write(string level, string tag, string msg)
		{
			Console.Error.WriteLine(level + "/" + tag + ": " + msg);
			return 0;
		}
	}
}
