// Stand-in for the Android.Views, Android.Widget, Android.Graphics and Android.Text bindings of Xamarin.Android
// (Mono.Android): only the members FenviLix.Droid calls. Views keep their state, layouts are built from the layout
// files in Resources/layout, and the Perform*/Choose*/Enter members act as the user does, on the main thread.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Android.Content;
using Android.Graphics;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Views;
using Android.Widget;

namespace Android
{
    public static class Resource
    {
        public static class Layout
        {
            public const int SimpleListItem1 = 0x01090003;
            public const int SimpleSpinnerItem = 0x01090008;
            public const int SimpleSpinnerDropDownItem = 0x01090009;
            public const int SimpleDropDownItem1Line = 0x0109000a;
        }

        public static class Id
        {
            public const int Text1 = 0x01020014;
        }
    }
}

namespace Android.Graphics
{
    public struct Color
    {
        readonly uint argb;
        public Color(int r, int g, int b) : this(r, g, b, 255) { }
        public Color(int r, int g, int b, int a) { argb = (uint)((a & 255) << 24 | (r & 255) << 16 | (g & 255) << 8 | (b & 255)); }
        public static Color Black => new Color(0, 0, 0);
        public static Color Gray => new Color(128, 128, 128);
        public static Color Red => new Color(255, 0, 0);
        public static Color Orange => new Color(255, 165, 0);
        public static Color OrangeRed => new Color(255, 69, 0);
        public static Color Purple => new Color(128, 0, 128);
        public override string ToString() => "#" + argb.ToString("X8");
    }

    public class Rect : Java.Lang.Object
    {
        /// <summary>
        /// Top and bottom are ignored in this stub, so the rect has only Left, Right and Width,
        /// unlike Android's Rect, which keeps all four edges.
        /// </summary>
        public Rect(int left, int top, int right, int bottom) { Left = left; Right = right; }
        public int Left { get; set; }
        public int Right { get; set; }
        public int Width() => Right - Left;
    }

    public enum TypefaceStyle { Bold = 1 }

    public class Typeface : Java.Lang.Object { }
}

namespace Android.Graphics.Drawables
{
    public class Drawable : Java.Lang.Object
    {
        /// <summary>A drawable resource; its intrinsic size is 24dp.</summary>
        public Drawable(int resourceId, float density)
        {
            Bounds = new Rect(0, 0, (int)(24 * density), (int)(24 * density));
        }
        public Rect Bounds { get; }
    }
}

namespace Android.Text
{
    public class TextChangedEventArgs : EventArgs
    {
        /// <summary>
        /// The start, before and after counts are dropped in this stub, unlike Android, whose args
        /// expose Start, BeforeCount and AfterCount for the edited range.
        /// </summary>
        public TextChangedEventArgs(IEnumerable<char> text, int start, int before, int after)
        {
            Text = text;
        }
        public IEnumerable<char> Text { get; }
    }
}

namespace Android.Database
{
    public abstract class DataSetObserver : Java.Lang.Object
    {
        public virtual void OnChanged() { }
    }
}

namespace Android.Views
{
    public enum SoftInput { AdjustPan = 32 }
    public enum ViewStates { Visible = 0, Invisible = 4, Gone = 8 }
    public enum MotionEventActions { Up = 1 }
    public enum MeasureSpecMode { Unspecified = 0, Exactly = 0x40000000, AtMost = unchecked((int)0x80000000) }
    public enum TextAlignment { TextStart = 2, ViewEnd = 6 }

    [Flags]
    public enum GravityFlags
    {
        Left = 3, CenterVertical = 16, Center = 17
    }

    public sealed class MotionEvent : Java.Lang.Object
    {
        /// <summary>
        /// Action and RawX are never set in this stub and stay at their defaults, unlike Android,
        /// where they come from the touch.
        /// </summary>
        public MotionEventActions Action { get; }
        public float RawX { get; }
    }

    public interface IViewParent { }

    public class View : Java.Lang.Object
    {
        /// <summary>
        /// Density is fixed at 2.75 in this stub, so dp sizes convert the same on every run;
        /// Android reads it from the device's display metrics.
        /// </summary>
        internal static float Density => 2.75f;
        public View(Context context) { Context = context; }

        public Context Context { get; internal set; }
        public Content.Res.Resources Resources => Context?.Resources;
        public int Id { get; set; } = -1;
        public Java.Lang.Object Tag { get; set; }
        public IViewParent Parent { get; internal set; }
        public ViewStates Visibility { get; set; }
        public bool Enabled { get; set; } = true;
        public float Elevation { get; set; }
        public TextAlignment TextAlignment { get; set; }
        public ViewGroup.LayoutParams LayoutParameters { get; set; }
        public int Left { get; private set; }
        public int Top { get; private set; }
        public int Right { get; private set; }
        public int Bottom { get; private set; }
        public int Width => Right - Left;
        public int MeasuredWidth { get; private set; }
        public int MeasuredHeight { get; private set; }
        public int BackgroundResource { get; set; }
        public Color? BackgroundColor { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingBottom { get; set; }
        public bool IsFocused { get; private set; }
        /// <summary>True when this view and all its parents are visible.</summary>
        public bool IsShown => Visibility == ViewStates.Visible && (!(Parent is View p) || p.IsShown);

        public event EventHandler Click;
        /// <summary>
        /// Touch is declared but never raised anywhere in this stub.
        /// </summary>
        public event EventHandler<TouchEventArgs> Touch;
        public event EventHandler<FocusChangeEventArgs> FocusChange;

        public T FindViewById<T>(int id) where T : View => FindViewById(id) as T;
        public View FindViewById(int id) => Find(id);
        internal virtual View Find(int id) => Id == id ? this : null;

        public void SetBackgroundResource(int resid) { BackgroundResource = resid; BackgroundColor = null; }
        public void SetBackgroundColor(Color color) { BackgroundColor = color; BackgroundResource = 0; }
        public void SetPadding(int left, int top, int right, int bottom) { PaddingLeft = left; PaddingTop = top; PaddingRight = right; PaddingBottom = bottom; }
        /// <summary>
        /// RequestLayout does nothing here; in Android it schedules a new measure and layout pass.
        /// </summary>
        public virtual void RequestLayout() { }

        /// <summary>
        /// RequestFocus always returns true here and never takes focus away from another view,
        /// unlike Android, where one view per window holds focus and a view that cannot be focused
        /// gives false.
        /// </summary>
        public bool RequestFocus()
        {
            if (!IsFocused) { IsFocused = true; FocusChange?.Invoke(this, new FocusChangeEventArgs(true)); }
            return true;
        }

        public void Measure(int widthMeasureSpec, int heightMeasureSpec) => OnMeasure(widthMeasureSpec, heightMeasureSpec);

        protected virtual void OnMeasure(int widthMeasureSpec, int heightMeasureSpec) =>
            SetMeasuredDimension(Resolve(widthMeasureSpec, SuggestedWidth), Resolve(heightMeasureSpec, SuggestedHeight));

        protected void SetMeasuredDimension(int width, int height) { MeasuredWidth = width; MeasuredHeight = height; }

        internal virtual int SuggestedWidth => (int)(48 * Density);
        internal virtual int SuggestedHeight => Visibility == ViewStates.Gone ? 0 : (int)(48 * Density);

        static int Resolve(int spec, int wanted)
        {
            var size = MeasureSpec.GetSize(spec);
            switch (MeasureSpec.GetMode(spec))
            {
                case MeasureSpecMode.Exactly: return size;
                case MeasureSpecMode.AtMost: return Math.Min(size, wanted);
                default: return wanted;
            }
        }

        public void Layout(int l, int t, int r, int b)
        {
            bool changed = l != Left || t != Top || r != Right || b != Bottom;
            Left = l; Top = t; Right = r; Bottom = b;
            OnLayout(changed, l, t, r, b);
        }

        protected virtual void OnLayout(bool changed, int left, int top, int right, int bottom) { }

        /// <summary>A tap by the user: raises Click (nothing happens when the view is disabled or hidden).</summary>
        public bool PerformClick()
        {
            bool done = false;
            // Android's PerformClick calls the click listener without checking Enabled or
            // visibility; this stub does nothing for a disabled or hidden view.
            UI.OnMain(() => { if (Enabled && IsShown && Click != null) { Click(this, EventArgs.Empty); done = true; } });
            return done;
        }

        public override string ToString()
        {
            var name = Id > 0 ? Content.Res.Resources.NameOf("Id", Id) : null;
            var text = this is TextView t && !string.IsNullOrEmpty(t.Text) ? " \"" + t.Text + "\"" : "";
            var image = this is ImageView i && i.ImageResource != 0 ? " [" + Content.Res.Resources.NameOf("Drawable", i.ImageResource) + "]" : "";
            return GetType().Name + (name != null ? "#" + name : "") + text + image + (Visibility != ViewStates.Visible ? " (" + Visibility + ")" : "");
        }

        public static class MeasureSpec
        {
            const int ModeMask = unchecked((int)0xC0000000);
            public static int MakeMeasureSpec(int size, MeasureSpecMode mode) => (size & ~ModeMask) | ((int)mode & ModeMask);
            public static int GetSize(int measureSpec) => measureSpec & ~ModeMask;
            public static MeasureSpecMode GetMode(int measureSpec) => (MeasureSpecMode)(measureSpec & ModeMask);
        }

        public class TouchEventArgs : EventArgs
        {
            public bool Handled { get; set; }
            public MotionEvent Event { get; }
        }

        public class FocusChangeEventArgs : EventArgs
        {
            /// <summary>
            /// hasFocus is dropped in this stub, unlike Android, whose args expose HasFocus.
            /// </summary>
            public FocusChangeEventArgs(bool hasFocus) { }
        }
    }

    public abstract class ViewGroup : View, IViewParent
    {
        readonly List<View> children = new List<View>();
        protected ViewGroup(Context context) : base(context) { }
        public int ChildCount => children.Count;
        public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;
        public virtual void AddView(View child) => AddView(child, -1);
        public virtual void AddView(View child, int index)
        {
            // A child that already has a parent is moved here, while Android's AddView throws when
            // the child already has a parent.
            if (child.Parent is ViewGroup old) old.RemoveView(child);
            if (index < 0 || index > children.Count) children.Add(child); else children.Insert(index, child);
            child.Parent = this;
            if (child.LayoutParameters == null) child.LayoutParameters = new LayoutParams(LayoutParams.WrapContent, LayoutParams.WrapContent);
        }
        public virtual void RemoveView(View child) { if (children.Remove(child)) child.Parent = null; }
        public virtual void RemoveAllViews() { foreach (var c in children) c.Parent = null; children.Clear(); }
        internal override View Find(int id)
        {
            if (Id == id) return this;
            foreach (var c in children) { var v = c.Find(id); if (v != null) return v; }
            return null;
        }
        internal override int SuggestedHeight
        {
            get
            {
                if (Visibility == ViewStates.Gone) return 0;
                var shown = children.Where(c => c.Visibility != ViewStates.Gone).ToList();
                foreach (var c in shown) c.Measure(0, 0);
                if (shown.Count == 0) return 0;
                return this is LinearLayout l && l.Orientation == Orientation.Horizontal ? shown.Max(c => c.MeasuredHeight) : shown.Sum(c => c.MeasuredHeight);
            }
        }
        protected abstract override void OnLayout(bool changed, int l, int t, int r, int b);

        public class LayoutParams : Java.Lang.Object
        {
            public const int MatchParent = -1;
            public const int WrapContent = -2;
            public LayoutParams(int width, int height) { Width = width; Height = height; }
            public int Width { get; set; }
            public int Height { get; set; }
        }
    }

    /// <summary>Builds views from the app's layout files (Resources/layout/NAME.xml); the element name picks the class.</summary>
    public class LayoutInflater : Java.Lang.Object
    {
        static readonly Dictionary<string, XElement> layouts = new Dictionary<string, XElement>();
        static readonly Dictionary<string, Type> types = typeof(View).Assembly.GetTypes()
            .Where(t => typeof(View).IsAssignableFrom(t) && !t.IsAbstract && t.IsPublic)
            .GroupBy(t => t.FullName.ToLowerInvariant()).ToDictionary(g => g.Key, g => g.First());
        const string AndroidNs = "http://schemas.android.com/apk/res/android";

        public LayoutInflater(Context context) { Context = context; }
        public Context Context { get; }
        public static LayoutInflater From(Context context) => new LayoutInflater(context);
        public View Inflate(int resource, ViewGroup root) => Inflate(resource, root, root != null);

        public View Inflate(int resource, ViewGroup root, bool attachToRoot)
        {
            View view;
            if ((resource >> 16) == 0x0109)
            {
                view = new TextView(Context) { Id = Resource.Id.Text1 };
                view.LayoutParameters = new ViewGroup.LayoutParams(ViewGroup.LayoutParams.MatchParent, ViewGroup.LayoutParams.WrapContent);
            }
            else view = Build(Layout(resource));
            if (root != null && attachToRoot) { root.AddView(view); return root; }
            return view;
        }

        static XElement Layout(int resource)
        {
            var name = Content.Res.Resources.NameOf("Layout", resource)
                ?? throw new Content.Res.Resources.NotFoundException("Resource ID #0x" + resource.ToString("x"));
            lock (layouts)
            {
                if (layouts.TryGetValue(name, out var cached)) return cached;
                var path = System.IO.Path.Combine(AppContext.BaseDirectory, "Resources", "layout", name + ".xml");
                if (!File.Exists(path)) throw new Content.Res.Resources.NotFoundException("File res/layout/" + name + ".xml");
                return layouts[name] = XDocument.Load(path).Root;
            }
        }

        View Build(XElement e)
        {
            var tag = e.Name.LocalName;
            if (!types.TryGetValue(tag.ToLowerInvariant(), out var type)
                && !types.TryGetValue("android.widget." + tag.ToLowerInvariant(), out type)
                && !types.TryGetValue("android.views." + tag.ToLowerInvariant(), out type))
                throw new InvalidOperationException("Binary XML: error inflating class " + tag);
            var view = (View)Activator.CreateInstance(type, Context);
            // Only the attributes read below are applied; any other layout attribute is ignored in
            // this stub, while Android applies them all.
            string A(string name) => (string)e.Attribute(XName.Get(name, AndroidNs));
            var id = A("id");
            if (id != null) view.Id = IdOf(id);
            view.LayoutParameters = new ViewGroup.LayoutParams(Dimension(A("layout_width")), Dimension(A("layout_height")));
            switch (A("visibility")) { case "invisible": view.Visibility = ViewStates.Invisible; break; case "gone": view.Visibility = ViewStates.Gone; break; }
            if (A("enabled") == "false") view.Enabled = false;
            // Only @drawable backgrounds are applied here; a colour or other background value is
            // ignored.
            if (A("background") is string bg && bg.StartsWith("@drawable/")) view.SetBackgroundResource(Drawable(bg));
            if (view is TextView text)
            {
                if (A("text") is string t) text.Text = t;
                if (A("hint") is string h) text.Hint = h;
                var d = new[] { A("drawableLeft") ?? A("drawableStart"), A("drawableTop"), A("drawableRight") ?? A("drawableEnd"), A("drawableBottom") }
                    .Select(n => n == null ? null : new Graphics.Drawables.Drawable(Drawable(n), View.Density)).ToArray();
                text.SetCompoundDrawablesWithIntrinsicBounds(d[0], d[1], d[2], d[3]);
            }
            if (view is ImageView image && A("src") is string src) image.SetImageResource(Drawable(src));
            if (view is LinearLayout linear && A("orientation") == "vertical") linear.Orientation = Orientation.Vertical;
            if (view is ViewGroup group)
                foreach (var child in e.Elements()) group.AddView(Build(child));
            return view;
        }

        static int IdOf(string value)
        {
            // Any @android:id other than text1 gives 0 here.
            if (value.StartsWith("@android:id/")) return value == "@android:id/text1" ? Resource.Id.Text1 : 0;
            var name = value.Substring(value.IndexOf('/') + 1);
            var f = Content.Res.Resources.ResourceClass("Id")?.GetField(name);
            return f == null ? throw new InvalidOperationException("No Resource.Id." + name) : (int)f.GetValue(null);
        }

        static int Drawable(string value)
        {
            var f = Content.Res.Resources.ResourceClass("Drawable")?.GetField(value.Substring(value.IndexOf('/') + 1));
            return f == null ? 0 : (int)f.GetValue(null);
        }

        static int Dimension(string value)
        {
            switch (value)
            {
                case null: case "wrap_content": return ViewGroup.LayoutParams.WrapContent;
                case "match_parent": case "fill_parent": return ViewGroup.LayoutParams.MatchParent;
            }
            var number = new string(value.TakeWhile(c => char.IsDigit(c) || c == '.').ToArray());
            var n = double.Parse(number, System.Globalization.CultureInfo.InvariantCulture);
            return (int)(value.EndsWith("px") ? n : n * View.Density);
        }
    }

    /// <summary>Runs user actions on the main thread; a caller on another thread then waits until the main thread is idle.</summary>
    internal static class UI
    {
        internal static void OnMain(Action action)
        {
            var looper = Looper.MainLooper;
            looper.Send(action);
            if (!looper.IsCurrentThread) looper.WaitForIdle();
        }
    }
}

namespace Android.Widget
{
    public enum ToastLength { Short = 0, Long = 1 }
    public enum Orientation { Horizontal = 0, Vertical = 1 }
    [Flags] public enum ShowDividers { Middle = 2 }

    public class Toast : Java.Lang.Object
    {
        /// <summary>Every toast shown, oldest first (lock it to read).</summary>
        public static readonly List<Toast> Shown = new List<Toast>();
        Toast(Context context, string text, ToastLength duration) { Text = text; }
        public string Text { get; }
        public static Toast MakeText(Context context, string text, ToastLength duration) => new Toast(context, text, duration);
        /// <summary>
        /// Show only adds the toast to Shown and displays nothing; Android puts the text on screen.
        /// Context and duration are ignored.
        /// </summary>
        public void Show() { lock (Shown) Shown.Add(this); }
        public override string ToString() => Text;
    }

    public class TextView : View
    {
        string text = "";
        Graphics.Drawables.Drawable[] drawables = new Graphics.Drawables.Drawable[4];
        public TextView(Context context) : base(context) { }

        public string Text
        {
            get => text;
            set
            {
                var old = text;
                text = value ?? "";
                OnTextChanged(old);
            }
        }

        /// <summary>
        /// Each change is reported as replacing the whole text from 0, unlike Android, which
        /// reports only the edited range.
        /// </summary>
        internal virtual void OnTextChanged(string old) =>
            TextChanged?.Invoke(this, new Text.TextChangedEventArgs(text, 0, old.Length, text.Length));

        public string Hint { get; set; }
        public GravityFlags Gravity { get; set; }
        public float TextSize { get; set; } = 14;
        public int CompoundDrawablePadding { get; set; }
        public Color TextColor { get; set; }
        public Color HintTextColor { get; set; }
        public Typeface Typeface { get; set; }
        public TypefaceStyle TypefaceStyle { get; set; }
        public bool AllCaps { get; set; }
        public bool TextIsSelectable { get; set; }
        public bool CursorVisible { get; set; }
        public event EventHandler<Text.TextChangedEventArgs> TextChanged;

        public void SetTextColor(Color color) => TextColor = color;
        public void SetHintTextColor(Color color) => HintTextColor = color;
        /// <summary>
        /// The unit is ignored in this stub and the size is stored as given, unlike Android, which
        /// converts it by the unit.
        /// </summary>
        public void SetTextSize(ComplexUnitType unit, float size) => TextSize = size;
        public void SetTypeface(Typeface tf, TypefaceStyle style) { Typeface = tf; TypefaceStyle = style; }
        public void SetTextIsSelectable(bool selectable) => TextIsSelectable = selectable;
        public void SetAllCaps(bool allCaps) => AllCaps = allCaps;
        public void SetCursorVisible(bool visible) => CursorVisible = visible;
        public Graphics.Drawables.Drawable[] GetCompoundDrawables() => (Graphics.Drawables.Drawable[])drawables.Clone();
        public void SetCompoundDrawablesWithIntrinsicBounds(Graphics.Drawables.Drawable left, Graphics.Drawables.Drawable top,
            Graphics.Drawables.Drawable right, Graphics.Drawables.Drawable bottom) => drawables = new[] { left, top, right, bottom };
        internal override int SuggestedWidth => Math.Max(base.SuggestedWidth, (int)(text.Length * TextSize * 0.6f * Density));
    }

    public class EditText : TextView
    {
        public EditText(Context context) : base(context) { }
        /// <summary>The user types the text into the field (replacing what was there).</summary>
        public void Enter(string text) => UI.OnMain(() => { RequestFocus(); Text = text; });
    }

    public class AutoCompleteTextView : EditText
    {
        IListAdapter adapter;
        bool blockCompletion;
        readonly ListView dropDown;

        public AutoCompleteTextView(Context context) : base(context) { dropDown = new ListView(context); }

        public IListAdapter Adapter
        {
            get => adapter;
            set { adapter = value; }
        }

        const int Threshold = 2;
        public event EventHandler<AdapterView.ItemClickEventArgs> ItemClick;

        /// <summary>The texts the drop-down offers now (after the filter ran on the typed text).</summary>
        public IReadOnlyList<string> DropDownItems =>
            Enumerable.Range(0, adapter?.Count ?? 0).Select(i => ResultText(adapter.GetItem(i))).ToList();

        string ResultText(Java.Lang.Object item) =>
            (adapter as IFilterable)?.Filter?.ConvertResultToStringFormatted(item)?.ToString() ?? item?.ToString();

        /// <summary>
        /// ShowDropDown does nothing in this stub; in Android it opens the suggestion popup.
        /// </summary>
        public void ShowDropDown() { }

        internal override void OnTextChanged(string old)
        {
            base.OnTextChanged(old);
            if (blockCompletion || adapter == null) return;
            if (Text.Length >= Threshold && adapter is IFilterable f && f.Filter != null)
                f.Filter.InvokeFilter(new Java.Lang.String(Text));
        }

        /// <summary>The user picks the drop-down row at the position: the text becomes the item's text, then ItemClick is raised.</summary>
        public void ChooseItem(int position) => UI.OnMain(() =>
        {
            if (adapter == null || position < 0 || position >= adapter.Count) throw new ArgumentOutOfRangeException(nameof(position));
            var item = adapter.GetItem(position);
            var row = adapter.GetView(position, null, dropDown);
            blockCompletion = true;
            try { Text = ResultText(item); } finally { blockCompletion = false; }
            ItemClick?.Invoke(this, new AdapterView.ItemClickEventArgs(dropDown, row, position, adapter.GetItemId(position)));
        });

        /// <summary>The user picks the drop-down row showing this text.</summary>
        public void ChooseItem(string text)
        {
            var items = DropDownItems.ToList();
            var position = items.IndexOf(text);
            if (position < 0) throw new ArgumentException("\"" + text + "\" is not in the drop-down: " + string.Join(" | ", items));
            ChooseItem(position);
        }
    }

    public class Button : TextView
    {
        public Button(Context context) : base(context) { }
    }

    public class CompoundButton : Button
    {
        public CompoundButton(Context context) : base(context) { }
    }

    public class RadioButton : CompoundButton
    {
        public RadioButton(Context context) : base(context) { }
    }

    public class ImageView : View
    {
        public ImageView(Context context) : base(context) { }
        public int ImageResource { get; private set; }
        public void SetImageResource(int resId) => ImageResource = resId;
    }

    public class ImageButton : ImageView
    {
        public ImageButton(Context context) : base(context) { }
    }

    public class ProgressBar : View
    {
        public ProgressBar(Context context) : base(context) { }
        public bool Indeterminate { get; set; }
    }

    public class LinearLayout : ViewGroup
    {
        public LinearLayout(Context context) : base(context) { }
        public Orientation Orientation { get; set; }
        public ShowDividers ShowDividers { get; set; }
        /// <summary>
        /// Every child is placed at x 0, and a horizontal layout stacks all children at y 0 on top
        /// of one another. Weights, gravity and padding are ignored, unlike Android's LinearLayout,
        /// which places horizontal children side by side.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            int y = 0;
            for (int i = 0; i < ChildCount; i++)
            {
                var c = GetChildAt(i);
                if (c.Visibility == ViewStates.Gone) continue;
                c.Measure(View.MeasureSpec.MakeMeasureSpec(r - l, MeasureSpecMode.AtMost), 0);
                c.Layout(0, y, c.LayoutParameters?.Width == ViewGroup.LayoutParams.MatchParent ? r - l : c.MeasuredWidth, y + c.MeasuredHeight);
                if (Orientation == Orientation.Vertical) y += c.MeasuredHeight;
            }
        }
    }

    public class RadioGroup : LinearLayout
    {
        public RadioGroup(Context context) : base(context) { }
    }

    public class NumberPicker : LinearLayout
    {
        string[] displayed;
        int value;
        public NumberPicker(Context context) : base(context) { }
        public int MinValue { get; set; }
        public int MaxValue { get; set; }
        public int Value { get => value; set => this.value = Math.Max(MinValue, Math.Min(MaxValue, value)); }
        public void SetDisplayedValues(string[] values) => displayed = values;
        public string[] GetDisplayedValues() => displayed;
    }

    public class FrameLayout : ViewGroup
    {
        public FrameLayout(Context context) : base(context) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b)
        {
            // Every child fills the whole frame here, whatever its layout params or gravity,
            // unlike Android's FrameLayout, which sizes each child from its params.
            for (int i = 0; i < ChildCount; i++) GetChildAt(i).Layout(0, 0, r - l, b - t);
        }
    }

    public class ScrollView : FrameLayout
    {
        public ScrollView(Context context) : base(context) { }
    }

    public class DatePicker : FrameLayout
    {
        public DatePicker(Context context) : base(context) { }
    }

    public interface IAdapter
    {
        int Count { get; }
        Java.Lang.Object GetItem(int position);
        long GetItemId(int position);
        View GetView(int position, View convertView, ViewGroup parent);
        void RegisterDataSetObserver(Database.DataSetObserver observer);
        void UnregisterDataSetObserver(Database.DataSetObserver observer);
    }

    public interface IListAdapter : IAdapter { }
    public interface ISpinnerAdapter : IAdapter { }
    public interface IFilterable { Filter Filter { get; } }

    public abstract class BaseAdapter : Java.Lang.Object, IListAdapter, ISpinnerAdapter
    {
        readonly List<Database.DataSetObserver> observers = new List<Database.DataSetObserver>();
        public abstract int Count { get; }
        public abstract Java.Lang.Object GetItem(int position);
        public abstract long GetItemId(int position);
        public abstract View GetView(int position, View convertView, ViewGroup parent);
        public void RegisterDataSetObserver(Database.DataSetObserver observer) { if (!observers.Contains(observer)) observers.Add(observer); }
        public void UnregisterDataSetObserver(Database.DataSetObserver observer) => observers.Remove(observer);
        public void NotifyDataSetChanged() { foreach (var o in observers.ToArray()) o.OnChanged(); }
    }

    public abstract class BaseAdapter<T> : BaseAdapter
    {
        public abstract T this[int position] { get; }
        public override Java.Lang.Object GetItem(int position) => ArrayAdapter.Wrap(this[position]);
    }

    /// <summary>Lists items as text rows; its Filter keeps the items whose text (or a word of it) starts with the typed text.</summary>
    public class ArrayAdapter : BaseAdapter, IFilterable
    {
        internal List<object> items;
        internal List<object> originals;
        readonly int resource;

        internal ArrayAdapter(Context context, int resource, List<object> items) { Context = context; this.resource = resource; this.items = items; }

        public Context Context { get; }
        public override int Count => items.Count;
        public override Java.Lang.Object GetItem(int position) => Wrap(items[position]);
        public override long GetItemId(int position) => position;
        public virtual Filter Filter => new ArrayFilter(this);

        public override View GetView(int position, View convertView, ViewGroup parent)
        {
            var view = convertView ?? LayoutInflater.From(Context).Inflate(resource, parent, false);
            var text = view as TextView ?? view.FindViewById<TextView>(Resource.Id.Text1);
            if (text != null) text.Text = items[position]?.ToString();
            return view;
        }

        public void Add(Java.Lang.Object @object) { items.Add(Unwrap(@object)); originals?.Add(Unwrap(@object)); NotifyDataSetChanged(); }
        public void Clear() { items.Clear(); originals?.Clear(); NotifyDataSetChanged(); }

        internal static Java.Lang.Object Wrap(object item) =>
            item == null ? null : item as Java.Lang.Object ?? (item is string s ? new Java.Lang.String(s) : new Java.Lang.Object { Boxed = item });
        internal static object Unwrap(Java.Lang.Object o) => o is Java.Lang.String || o?.Boxed == null ? (object)o?.ToString() ?? o : o.Boxed;

        sealed class ArrayFilter : Filter
        {
            readonly ArrayAdapter adapter;
            public ArrayFilter(ArrayAdapter adapter) { this.adapter = adapter; }

            protected override FilterResults PerformFiltering(Java.Lang.ICharSequence constraint)
            {
                var all = adapter.originals ?? (adapter.originals = new List<object>(adapter.items));
                var prefix = constraint?.ToString().ToLowerInvariant() ?? "";
                var found = prefix.Length == 0 ? all.ToList() : all.Where(i =>
                {
                    var text = (i?.ToString() ?? "").ToLowerInvariant();
                    return text.StartsWith(prefix) || text.Split(' ').Any(w => w.StartsWith(prefix));
                }).ToList();
                return new FilterResults { Values = new Java.Lang.Object { Boxed = found }, Count = found.Count };
            }

            protected override void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results)
            {
                adapter.items = (List<object>)results.Values.Boxed;
                adapter.NotifyDataSetChanged();
            }
        }
    }

    public class ArrayAdapter<T> : ArrayAdapter
    {
        public ArrayAdapter(Context context, int textViewResourceId, IList<T> objects)
            : base(context, textViewResourceId, objects.Cast<object>().ToList()) { }
    }

    public abstract class Filter : Java.Lang.Object
    {
        protected abstract FilterResults PerformFiltering(Java.Lang.ICharSequence constraint);
        protected abstract void PublishResults(Java.Lang.ICharSequence constraint, FilterResults results);
        public virtual Java.Lang.ICharSequence ConvertResultToStringFormatted(Java.Lang.Object resultValue) =>
            new Java.Lang.String(resultValue?.ToString() ?? "");
        /// <summary>
        /// The filter runs synchronously here, so the results are published before InvokeFilter
        /// returns; Android runs PerformFiltering on a worker thread and PublishResults later on
        /// the main thread.
        /// </summary>
        public void InvokeFilter(Java.Lang.ICharSequence constraint) => PublishResults(constraint, PerformFiltering(constraint));

        public class FilterResults : Java.Lang.Object
        {
            public Java.Lang.Object Values { get; set; }
            public int Count { get; set; }
        }
    }

    public abstract class AdapterView : ViewGroup
    {
        protected AdapterView(Context context) : base(context) { }
        internal abstract IAdapter RawAdapter { get; }
        public int Count => RawAdapter?.Count ?? 0;
        public int SelectedItemPosition { get; internal set; } = -1;
        public event EventHandler<ItemSelectedEventArgs> ItemSelected;
        /// <summary>
        /// Rows are never laid out here, so they keep zero bounds, unlike Android's ListView and
        /// Spinner.
        /// </summary>
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }

        internal void RaiseItemSelected(int position)
        {
            // The view argument is always null here, and position -1 raises nothing, unlike
            // Android, which passes the selected view and raises NothingSelected.
            if (position >= 0) ItemSelected?.Invoke(this, new ItemSelectedEventArgs(this, null, position, RawAdapter.GetItemId(position)));
        }

        public class ItemClickEventArgs : EventArgs
        {
            /// <summary>
            /// Only View is kept in this stub; Android's args also expose Parent, Position and Id.
            /// </summary>
            public ItemClickEventArgs(AdapterView parent, View view, int position, long id) { View = view; }
            public View View { get; }
        }

        public class ItemSelectedEventArgs : EventArgs
        {
            /// <summary>
            /// Only Position is kept in this stub; Android's args also expose Parent, View and Id.
            /// </summary>
            public ItemSelectedEventArgs(AdapterView parent, View view, int position, long id) { Position = position; }
            public int Position { get; }
        }
    }

    public abstract class AdapterView<T> : AdapterView where T : class, IAdapter
    {
        T adapter;
        readonly Observer observer;
        protected AdapterView(Context context) : base(context) { observer = new Observer(this); }
        internal override IAdapter RawAdapter => adapter;
        public virtual T Adapter
        {
            get => adapter;
            set
            {
                adapter?.UnregisterDataSetObserver(observer);
                adapter = value;
                adapter?.RegisterDataSetObserver(observer);
                OnAdapterSet();
            }
        }
        internal virtual void OnAdapterSet() { }
        internal virtual void OnDataSetChanged() { }

        sealed class Observer : Database.DataSetObserver
        {
            readonly AdapterView<T> view;
            public Observer(AdapterView<T> view) { this.view = view; }
            public override void OnChanged() => view.OnDataSetChanged();
        }
    }

    /// <summary>Shows a row view (from the adapter's GetView) for each item as its children.</summary>
    public class ListView : AdapterView<IListAdapter>
    {
        public ListView(Context context) : base(context) { }
        public int DividerHeight { get; set; } = 2;
        internal override void OnAdapterSet() { RemoveAllViews(); Populate(); }
        internal override void OnDataSetChanged() => Populate();

        /// <summary>
        /// A row is built for every item, not only for the visible ones as in Android's ListView.
        /// </summary>
        void Populate()
        {
            var old = Enumerable.Range(0, ChildCount).Select(GetChildAt).ToList();
            RemoveAllViews();
            for (int i = 0; i < Count; i++)
            {
                var row = Adapter.GetView(i, i < old.Count ? old[i] : null, this);
                if (row != null) AddView(row);
            }
        }
    }

    public class Spinner : AdapterView<ISpinnerAdapter>
    {
        int reported = -1;
        bool notifyPosted;
        public Spinner(Context context) : base(context) { }
        public View SelectedView { get; private set; }

        internal override void OnAdapterSet()
        {
            reported = -1;
            Select(Count > 0 ? 0 : -1);
        }

        internal override void OnDataSetChanged() { if (SelectedItemPosition >= Count) Select(Count > 0 ? 0 : -1); else Select(SelectedItemPosition); }

        /// <summary>Selects the item (the user's choice, or the app's). ItemSelected follows after the running callback, once.</summary>
        public void SetSelection(int position) => UI.OnMain(() => { if (position >= 0 && position < Count) Select(position); });

        void Select(int position)
        {
            SelectedItemPosition = position;
            RemoveAllViews();
            SelectedView = position >= 0 ? Adapter.GetView(position, null, this) : null;
            if (SelectedView != null) AddView(SelectedView);
            if (notifyPosted) return;
            notifyPosted = true;
            Looper.MainLooper.Post(() =>
            {
                notifyPosted = false;
                if (SelectedItemPosition == reported) return;
                reported = SelectedItemPosition;
                RaiseItemSelected(reported);
            });
        }
    }
}
