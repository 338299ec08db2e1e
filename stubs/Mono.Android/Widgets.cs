// Stand-in for the Android/Java libraries (Mono.Android): Android.Widget and Android.Webkit, the widgets the app's
// layouts and code use, with their clicks, checks, selections, adapters and toasts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using Android.Content;
using Android.Content.Res;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.Runtime;
using Android.Util;
using Android.Views;

namespace Android.Widget
{
	/// <summary>
	/// Imitates the Android widgets on top of the stub View and ViewGroup: text views measure their
	/// text, compound buttons and radio groups keep their checked state in step, linear layouts
	/// stack their children, adapter views rebuild their rows from the adapter at the next measure
	/// and post ItemSelected through StandIn, toasts are collected in StandIn.Toasts, and a web
	/// view keeps its page so it can be read back as text.
	/// </summary>
	public enum Orientation { Horizontal = 0, Vertical = 1 }

	public enum ChoiceMode { Single = 1 }

	public enum ToastLength { Short = 0, Long = 1 }

	public class TextView : View
	{
		string text = "";

		public TextView(Context context) : base(context) { }
		public TextView(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public TextView(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
		protected TextView(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public virtual string Text
		{
			get { return text; }
			set
			{
				text = value ?? "";
				RequestLayout();
			}
		}

		public string Hint { get; set; }
		/// <summary>
		/// A fixed 28 pixels, whereas Android scales its default text size by the display density.
		/// </summary>
		public float TextSize { get; set; } = 14f * 2f;
		public Color CurrentTextColor { get; private set; } = Color.Black;
		public PaintFlags PaintFlags { get; set; }

		public void SetTextColor(Color color)
		{
			CurrentTextColor = color;
			Invalidate();
		}

		internal override Size ContentSize()
		{
			var paint = new Paint { TextSize = TextSize };
			var lines = Text.Split('\n');
			return new Size((int)lines.Max(l => paint.MeasureText(l)) + PaddingLeft + PaddingRight, (int)(lines.Length * TextSize * 1.2f) + PaddingTop + PaddingBottom);
		}

		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			var size = ContentSize();
			SetMeasuredDimension(ViewGroup.Resolve(Math.Max(size.Width, SuggestedMinimumWidth), widthMeasureSpec), ViewGroup.Resolve(Math.Max(size.Height, SuggestedMinimumHeight), heightMeasureSpec));
		}

		internal override void ApplyAttributes(XmlAttributeSet attrs)
		{
			base.ApplyAttributes(attrs);
			var value = attrs.Android("text");
			if (value != null)
				Text = ResourceTable.Resolve(value);
			value = attrs.Android("hint");
			if (value != null)
				Hint = ResourceTable.Resolve(value);
			value = attrs.Android("textSize");
			if (value != null)
				TextSize = ResourceTable.ParseDimension(value);
		}
	}

	public class Button : TextView
	{
		public Button(Context context) : base(context) { }
		public Button(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public Button(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
		protected Button(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }
	}

	public class EditText : TextView
	{
		public EditText(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>
		/// Selects nothing here; Android's EditText selects all of its text.
		/// </summary>
		public void SelectAll()
		{
		}
	}

	public class CompoundButton : Button
	{
		bool isChecked;

		public CompoundButton(Context context) : base(context) { }
		public CompoundButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<CheckedChangeEventArgs> CheckedChange;

		public bool Checked
		{
			get { return isChecked; }
			set
			{
				if (isChecked == value)
					return;
				isChecked = value;
				var group = Parent as RadioGroup;
				if (value && group != null)
					group.ChildChecked(this);
				CheckedChange?.Invoke(this, new CheckedChangeEventArgs(value));
				Invalidate();
			}
		}

		public virtual void Toggle()
		{
			Checked = !Checked;
		}

		/// <summary>
		/// Unlike Android, this returns true whenever the view is enabled, even with no Click
		/// handler, and a disabled button neither toggles nor fires.
		/// </summary>
		public override bool PerformClick()
		{
			if (!Enabled)
				return false;
			Toggle();
			base.PerformClick();
			return true;
		}

		internal override void ApplyAttributes(XmlAttributeSet attrs)
		{
			base.ApplyAttributes(attrs);
			if (attrs.Android("checked") == "true")
				Checked = true;
		}

		public class CheckedChangeEventArgs : EventArgs
		{
			public CheckedChangeEventArgs(bool isChecked)
			{
				IsChecked = isChecked;
			}

			public bool IsChecked { get; private set; }
		}
	}

	public class CheckBox : CompoundButton
	{
		public CheckBox(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class RadioButton : CompoundButton
	{
		public RadioButton(Context context) : base(context) { }
		public RadioButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>A radio button is checked by a click, never unchecked.</summary>
		public override void Toggle()
		{
			Checked = true;
		}
	}

	public class ToggleButton : CompoundButton
	{
		public ToggleButton(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public string TextOn { get; set; } = "ON";
		public string TextOff { get; set; } = "OFF";

		public override string Text
		{
			get { return Checked ? TextOn : TextOff; }
			// Setting Text is ignored, so the label is always TextOn or TextOff; on Android
			// setText changes the label until the next check change.
			set { }
		}

		internal override void ApplyAttributes(XmlAttributeSet attrs)
		{
			base.ApplyAttributes(attrs);
			TextOn = ResourceTable.Resolve(attrs.Android("textOn")) ?? TextOn;
			TextOff = ResourceTable.Resolve(attrs.Android("textOff")) ?? TextOff;
		}
	}

	public class ImageView : View
	{
		public ImageView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public Drawable Drawable { get; private set; }
		public Bitmap Bitmap { get; private set; }

		public void SetImageResource(int resId)
		{
			Drawable = Resources.GetDrawable(resId);
			Bitmap = null;
			Invalidate();
		}

		public void SetImageBitmap(Bitmap bm)
		{
			// Android wraps the bitmap in a drawable, so Drawable would not be null there; here it
			// is cleared.
			Bitmap = bm;
			Drawable = null;
			Invalidate();
		}
	}

	public class ProgressBar : View
	{
		int progress;

		public ProgressBar(Context context) : base(context) { }
		public ProgressBar(Context context, IAttributeSet attrs) : base(context, attrs) { }
		public ProgressBar(Context context, IAttributeSet attrs, int defStyle) : base(context, attrs, defStyle) { }
		protected ProgressBar(IntPtr javaReference, JniHandleOwnership transfer) : base(javaReference, transfer) { }

		public int Max { get; set; } = 100;
		public bool Indeterminate { get; set; }

		public int Progress
		{
			get { return progress; }
			set
			{
				progress = Math.Max(0, Math.Min(value, Max));
				Invalidate();
			}
		}

		internal override void ApplyAttributes(XmlAttributeSet attrs)
		{
			base.ApplyAttributes(attrs);
			if (attrs.Android("max") != null)
				Max = ResourceTable.ParseInteger(attrs.Android("max"));
			if (attrs.Android("progress") != null)
				Progress = ResourceTable.ParseInteger(attrs.Android("progress"));
			Indeterminate = attrs.Android("indeterminate") == "true";
		}
	}

	public class TimePicker : FrameLayout
	{
		public TimePicker(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>
		/// Both start at 0, where Android's picker starts at the current time.
		/// </summary>
		public Java.Lang.Integer CurrentHour { get; set; } = new Java.Lang.Integer(0);
		public Java.Lang.Integer CurrentMinute { get; set; } = new Java.Lang.Integer(0);
	}

	public class FrameLayout : ViewGroup
	{
		public FrameLayout(Context context) : base(context) { }
		public FrameLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class ScrollView : FrameLayout
	{
		/// <summary>
		/// Measured like a frame layout within its own height and never scrolls; Android measures
		/// its child with unbounded height.
		/// </summary>
		public ScrollView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class LinearLayout : ViewGroup
	{
		public LinearLayout(Context context) : base(context) { }
		public LinearLayout(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public virtual Orientation Orientation { get; set; } = Orientation.Horizontal;

		internal override ViewGroup.LayoutParams GenerateLayoutParams(int width, int height)
		{
			return new LayoutParams(width, height);
		}

		protected override ViewGroup.LayoutParams GenerateDefaultLayoutParams()
		{
			return Orientation == Orientation.Vertical ? new LayoutParams(LayoutParams.MatchParent, LayoutParams.WrapContent) : new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
		}

		internal override void ApplyAttributes(XmlAttributeSet attrs)
		{
			base.ApplyAttributes(attrs);
			if (attrs.Android("orientation") != null)
				Orientation = attrs.Android("orientation") == "vertical" ? Orientation.Vertical : Orientation.Horizontal;
		}

		/// <summary>Children one after another (no weights): each gets what the ones before it left.</summary>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			bool vertical = Orientation == Orientation.Vertical;
			int width = MeasureSpec.GetSize(widthMeasureSpec) - PaddingLeft - PaddingRight;
			int height = MeasureSpec.GetSize(heightMeasureSpec) - PaddingTop - PaddingBottom;
			int along = 0, across = 0;
			foreach (var child in Laid)
			{
				var lp = child.LayoutParameters;
				var m = lp as MarginLayoutParams;
				int mw = m == null ? 0 : m.LeftMargin + m.RightMargin, mh = m == null ? 0 : m.TopMargin + m.BottomMargin;
				if (vertical)
				{
					child.Measure(ChildSpec(lp.Width, width - mw), ChildSpec(lp.Height, height - along - mh));
					along += child.MeasuredHeight + mh;
					across = Math.Max(across, child.MeasuredWidth + mw);
				}
				else
				{
					child.Measure(ChildSpec(lp.Width, width - along - mw), ChildSpec(lp.Height, height - mh));
					along += child.MeasuredWidth + mw;
					across = Math.Max(across, child.MeasuredHeight + mh);
				}
			}
			int wantWidth = (vertical ? across : along) + PaddingLeft + PaddingRight, wantHeight = (vertical ? along : across) + PaddingTop + PaddingBottom;
			SetMeasuredDimension(Resolve(wantWidth, widthMeasureSpec), Resolve(wantHeight, heightMeasureSpec));
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			int x = PaddingLeft, y = PaddingTop;
			foreach (var child in Laid)
			{
				var m = child.LayoutParameters as MarginLayoutParams;
				int left = x + (m == null ? 0 : m.LeftMargin), top = y + (m == null ? 0 : m.TopMargin);
				child.Layout(left, top, left + child.MeasuredWidth, top + child.MeasuredHeight);
				if (Orientation == Orientation.Vertical)
					y = top + child.MeasuredHeight + (m == null ? 0 : m.BottomMargin);
				else
					x = left + child.MeasuredWidth + (m == null ? 0 : m.RightMargin);
			}
		}

		public new class LayoutParams : MarginLayoutParams
		{
			public LayoutParams(int width, int height)
				: base(width, height)
			{
			}

			public float Weight { get; set; }
		}
	}

	public class TableLayout : LinearLayout
	{
		public TableLayout(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }
	}

	public class TableRow : LinearLayout
	{
		public TableRow(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public class RadioGroup : LinearLayout
	{
		public RadioGroup(Context context, IAttributeSet attrs) : base(context, attrs) { Orientation = Orientation.Vertical; }

		public int CheckedRadioButtonId { get; private set; } = -1;

		internal void ChildChecked(CompoundButton button)
		{
			foreach (var other in Children.OfType<CompoundButton>().Where(b => b != button))
				other.Checked = false;
			CheckedRadioButtonId = button.Id;
		}

		public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
		{
			base.AddView(child, index, @params);
			var button = child as CompoundButton;
			if (button != null && button.Checked)
				ChildChecked(button);
		}
	}

	public class ViewAnimator : FrameLayout
	{
		int displayed;

		public ViewAnimator(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>Only the displayed child is visible; the others are gone.</summary>
		public int DisplayedChild
		{
			get { return displayed; }
			set
			{
				displayed = value >= ChildCount ? 0 : value < 0 ? ChildCount - 1 : value;
				for (int i = 0; i < ChildCount; i++)
					GetChildAt(i).Visibility = i == displayed ? ViewStates.Visible : ViewStates.Gone;
			}
		}

		public override void AddView(View child, int index, ViewGroup.LayoutParams @params)
		{
			base.AddView(child, index, @params);
			child.Visibility = ChildCount == 1 ? ViewStates.Visible : ViewStates.Gone;
		}
	}

	public class ViewFlipper : ViewAnimator
	{
		public ViewFlipper(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}

	public interface IAdapter
	{
		int Count { get; }
		Java.Lang.Object GetItem(int position);
		View GetView(int position, View convertView, ViewGroup parent);
	}

	public interface IListAdapter : IAdapter
	{
	}

	public interface ISpinnerAdapter : IAdapter
	{
	}

	public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
	{
		protected BaseAdapter()
		{
		}

		internal event Action Changed;

		public abstract int Count { get; }
		public abstract Java.Lang.Object GetItem(int position);
		public abstract long GetItemId(int position);
		public abstract View GetView(int position, View convertView, ViewGroup parent);

		public virtual void NotifyDataSetChanged()
		{
			Changed?.Invoke();
		}
	}

	public abstract class BaseAdapter<T> : BaseAdapter
	{
		public abstract T this[int position] { get; }

		public override Java.Lang.Object GetItem(int position)
		{
			return Java.Lang.Object.Wrap(this[position]);
		}
	}

	public class ArrayAdapter : BaseAdapter
	{
		readonly Context context;
		readonly int resource;
		internal readonly IList Items;

		public ArrayAdapter(Context context, int textViewResourceId, IList objects)
		{
			this.context = context;
			resource = textViewResourceId;
			Items = objects;
		}

		public override int Count
		{
			get { return Items.Count; }
		}

		public override Java.Lang.Object GetItem(int position)
		{
			return Java.Lang.Object.Wrap(Items[position]);
		}

		public override long GetItemId(int position)
		{
			return position;
		}

		/// <summary>The row layout (or a plain TextView when it cannot be loaded) showing the item's ToString().</summary>
		public override View GetView(int position, View convertView, ViewGroup parent)
		{
			View row;
			// A missing row layout gives a plain TextView here, and a row that is not a TextView
			// is searched for its first TextView; Android throws in both cases.
			try
			{
				row = convertView ?? LayoutInflater.From(context).Inflate(resource, parent, false);
			}
			catch (Resources.NotFoundException)
			{
				row = new TextView(context);
			}
			var text = row as TextView ?? row.Descendants().OfType<TextView>().FirstOrDefault();
			if (text != null)
				text.Text = Convert.ToString(Items[position]);
			return row;
		}
	}

	public class ArrayAdapter<T> : ArrayAdapter
	{
		public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
			: base(context, textViewResourceId, (IList)(objects as IList ?? objects.ToList()))
		{
		}
	}

	/// <summary>A list or spinner: its rows come from the adapter at the next layout.</summary>
	public abstract class AdapterView : ViewGroup
	{
		IAdapter adapter;
		bool dirty;
		int firedPosition = -1;
		int selected = -1;

		protected AdapterView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public event EventHandler<ItemClickEventArgs> ItemClick;
		public event EventHandler<ItemSelectedEventArgs> ItemSelected;

		internal IAdapter RawAdapter
		{
			get { return adapter; }
			set
			{
				var old = adapter as BaseAdapter;
				if (old != null)
					old.Changed -= DataChanged;
				adapter = value;
				var added = adapter as BaseAdapter;
				if (added != null)
					added.Changed += DataChanged;
				firedPosition = -1;
				selected = adapter != null && adapter.Count > 0 && SelectsFirst ? 0 : -1;
				DataChanged();
			}
		}

		internal virtual bool SelectsFirst
		{
			get { return false; }
		}

		void DataChanged()
		{
			dirty = true;
			RequestLayout();
		}

		public int SelectedItemPosition
		{
			get { return selected; }
		}

		public Java.Lang.Object SelectedItem
		{
			get { return adapter != null && selected >= 0 && selected < adapter.Count ? adapter.GetItem(selected) : null; }
		}

		public int Count
		{
			get { return adapter == null ? 0 : adapter.Count; }
		}

		public void SetSelection(int position)
		{
			selected = position;
			dirty |= SelectsFirst;
			RequestLayout();
		}

		public bool PerformItemClick(View view, int position, long id)
		{
			OnItemClicked(position);
			if (ItemClick == null)
				return false;
			ItemClick(this, new ItemClickEventArgs(this, view, position, id));
			return true;
		}

		internal virtual void OnItemClicked(int position)
		{
		}

		/// <summary>The positions whose rows are in the tree (a spinner shows its selected one).</summary>
		internal virtual IEnumerable<int> Shown
		{
			get { return Enumerable.Range(0, Count); }
		}

		/// <summary>
		/// Unlike Android's lists, every shown row is created at once with no convertView, so rows
		/// are never recycled and the list does not scroll.
		/// </summary>
		protected override void OnMeasure(int widthMeasureSpec, int heightMeasureSpec)
		{
			if (dirty)
			{
				dirty = false;
				RemoveAllViews();
				foreach (var position in Shown.ToList())
					AddView(adapter.GetView(position, null, this));
			}
			if (selected != firedPosition && adapter != null && selected < adapter.Count && ItemSelected != null)
			{
				// Android tells the listener about a new selection after the layout that shows it.
				firedPosition = selected;
				var position = selected;
				StandIn.Post(() => ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, position)));
			}
			base.OnMeasure(widthMeasureSpec, heightMeasureSpec);
			int y = 0;
			foreach (var child in Laid)
				y += child.MeasuredHeight;
			SetMeasuredDimension(MeasuredWidth, Resolve(y + PaddingTop + PaddingBottom, heightMeasureSpec));
		}

		protected override void OnLayout(bool changed, int l, int t, int r, int b)
		{
			int y = PaddingTop;
			foreach (var child in Laid)
			{
				child.Layout(PaddingLeft, y, PaddingLeft + child.MeasuredWidth, y + child.MeasuredHeight);
				y += child.MeasuredHeight;
			}
		}

		/// <summary>The row an item event is about (Android's ItemClick and ItemSelected carry the same fields).</summary>
		public abstract class ItemEventArgs : EventArgs
		{
			protected ItemEventArgs(AdapterView parent, View view, int position, long id)
			{
				Parent = parent;
				View = view;
				Position = position;
				Id = id;
			}

			public AdapterView Parent { get; private set; }
			public View View { get; private set; }
			public int Position { get; private set; }
			public long Id { get; private set; }
		}

		public class ItemClickEventArgs : ItemEventArgs
		{
			public ItemClickEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
		}

		public class ItemSelectedEventArgs : ItemEventArgs
		{
			public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) : base(parent, view, position, id) { }
		}
	}

	public class ListView : AdapterView
	{
		public ListView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public IListAdapter Adapter
		{
			get { return (IListAdapter)RawAdapter; }
			set { RawAdapter = value; }
		}

		public ChoiceMode ChoiceMode { get; set; }
		public int CheckedItemPosition { get; private set; } = -1;

		internal override void OnItemClicked(int position)
		{
			if (ChoiceMode == ChoiceMode.Single)
				CheckedItemPosition = position;
		}
	}

	public class Spinner : AdapterView
	{
		public Spinner(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ISpinnerAdapter Adapter
		{
			get { return (ISpinnerAdapter)RawAdapter; }
			set { RawAdapter = value; }
		}

		internal override bool SelectsFirst
		{
			get { return true; }
		}

		internal override IEnumerable<int> Shown
		{
			get { return SelectedItemPosition >= 0 && SelectedItemPosition < Count ? new[] { SelectedItemPosition } : new int[0]; }
		}
	}

	public class Toast : Java.Lang.Object
	{
		string text;

		public static Toast MakeText(Context context, string text, ToastLength duration)
		{
			return new Toast { text = text };
		}

		/// <summary>
		/// The text is only recorded in StandIn.Toasts; the context and duration are ignored and
		/// nothing appears on screen.
		/// </summary>
		public void Show()
		{
			lock (StandIn.Toasts)
				StandIn.Toasts.Add(text);
		}
	}

	public class Scroller : Java.Lang.Object
	{
		public Scroller(Context context)
		{
			IsFinished = true;
		}

		public bool IsFinished { get; private set; }
		public int CurrX { get; private set; }
		public int CurrY { get; private set; }
		int finalX;

		/// <summary>As on Android, a new final position restarts the scroll.</summary>
		public int FinalX
		{
			get { return finalX; }
			set
			{
				finalX = value;
				IsFinished = false;
			}
		}
		public int FinalY { get; private set; }

		/// <summary>A fling travels a third of a second's velocity (within the bounds) in one step.</summary>
		public void Fling(int startX, int startY, int velocityX, int velocityY, int minX, int maxX, int minY, int maxY)
		{
			CurrX = startX;
			CurrY = startY;
			FinalX = Math.Max(minX, Math.Min(maxX, startX + velocityX / 3));
			FinalY = Math.Max(minY, Math.Min(maxY, startY + velocityY / 3));
			IsFinished = false;
		}

		public void ForceFinished(bool finished)
		{
			IsFinished = finished;
		}

		/// <summary>
		/// One call jumps straight to the final position and finishes, where Android moves there
		/// step by step over time.
		/// </summary>
		public bool ComputeScrollOffset()
		{
			if (IsFinished)
				return false;
			CurrX = FinalX;
			CurrY = FinalY;
			IsFinished = true;
			return true;
		}
	}

	public class VideoView : View
	{
		public VideoView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		public ISurfaceHolder Holder { get; } = new SurfaceHolder();

		class SurfaceHolder : Java.Lang.Object, ISurfaceHolder
		{
			/// <summary>
			/// The holder does nothing: no callback is ever kept or called, unlike a real surface
			/// holder.
			/// </summary>
			public void SetType(SurfaceType type)
			{
			}

			public void AddCallback(ISurfaceHolderCallback callback)
			{
			}
		}
	}
}

namespace Android.Webkit
{
	public class WebView : Android.Widget.FrameLayout
	{
		public WebView(Context context, IAttributeSet attrs) : base(context, attrs) { }

		/// <summary>The page loaded last, as the app handed it in.</summary>
		public string Data { get; private set; }

		/// <summary>
		/// Only the HTML is kept; the base URL, MIME type, encoding and history URL are ignored,
		/// and nothing is rendered.
		/// </summary>
		public void LoadDataWithBaseURL(string baseUrl, string data, string mimeType, string encoding, string historyUrl)
		{
			Data = data;
		}

		/// <summary>The page's text as the browser shows it: a line a paragraph or line break, no tags, entities decoded.</summary>
		public string Text
		{
			get
			{
				var text = Regex.Replace(Data ?? "", @"\s+", " ");
				text = Regex.Replace(text, @"<(br|/?p|/?div|/?li|/?tr|/?h[1-6])\b[^>]*>", "\n", RegexOptions.IgnoreCase);
				text = System.Net.WebUtility.HtmlDecode(Regex.Replace(text, "<[^>]*>", ""));
				return string.Join("\n", text.Split('\n').Select(line => line.Trim()).Where(line => line.Length > 0));
			}
		}
	}
}
