// Stand-in for Xamarin.Forms.Platform.Android (Xamarin.Forms 5.0.0.2662's Android platform): only the members
// FenviLix.Droid calls, plus what lets Xamarin.Forms core run on it: platform services, renderers, modal
// navigation and the alerts, which wait until a test answers them.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.OS;
using Xamarin.Forms.Internals;
using Xamarin.Forms.Platform.Android;
using AContext = global::Android.Content.Context;

[assembly: Xamarin.Forms.ExportRenderer(typeof(Xamarin.Forms.Page), typeof(PageRenderer))]

namespace Xamarin.Forms
{
    public enum AndroidTitleBarVisibility { Never = 1 }

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    public sealed class ExportRendererAttribute : HandlerAttribute
    {
        public ExportRendererAttribute(Type handler, Type target) : base(handler, target) { }
    }

    public static class Forms
    {
        [Obsolete("Context is obsolete as of version 2.5. Please use a local context instead.")]
        public static AContext Context { get; private set; }

        public static void Init(AContext activity, global::Android.OS.Bundle bundle)
        {
            Context = activity;
            Device.PlatformServices = new AndroidPlatformServices(activity.GetType().Assembly);
            Device.Info = new AndroidDeviceInfo(activity);
            // The idiom is always Phone in this stub; Xamarin.Forms on Android picks Tablet or
            // Phone from the screen size.
            Device.SetIdiom(TargetIdiom.Phone);
            Registrar.RegisterAll(new[] { typeof(ExportRendererAttribute) });
            DependencyService.Register<ISystemResourcesProvider, ResourcesProvider>();
            Platform.Android.Platform.ListenForAlerts();
            ExpressionSearch.Default = new AndroidExpressionSearch();
        }

        public static void SetTitleBarVisibility(AndroidTitleBarVisibility visibility) { }

        /// <summary>Finds the objects of a type that an expression reads from captured fields (RelativeLayout's bounds expressions).</summary>
        sealed class AndroidExpressionSearch : System.Linq.Expressions.ExpressionVisitor, IExpressionSearch
        {
            readonly List<object> found = new List<object>();
            Type type;
            public List<T> FindObjects<T>(System.Linq.Expressions.Expression expression) where T : class
            {
                found.Clear(); type = typeof(T); Visit(expression);
                return found.Select(o => o as T).ToList();
            }
            protected override System.Linq.Expressions.Expression VisitMember(System.Linq.Expressions.MemberExpression node)
            {
                if (node.Expression is System.Linq.Expressions.ConstantExpression c && node.Member is FieldInfo f && type.IsInstanceOfType(f.GetValue(c.Value))) found.Add(f.GetValue(c.Value));
                return base.VisitMember(node);
            }
        }

        sealed class ResourcesProvider : ISystemResourcesProvider
        {
            /// <summary>
            /// This gives an empty dictionary, so the keys that Xamarin.Forms on Android supplies
            /// for Device.Styles (TitleStyle and others) are not found here.
            /// </summary>
            public IResourceDictionary GetSystemResources() => new ResourceDictionary();
        }

        sealed class AndroidDeviceInfo : DeviceInfo
        {
            readonly global::Android.Util.DisplayMetrics metrics;
            /// <summary>
            /// The orientation stays Portrait in this stub; on Android, Xamarin.Forms updates it
            /// when the device configuration changes.
            /// </summary>
            public AndroidDeviceInfo(AContext context) { metrics = context.Resources.DisplayMetrics; CurrentOrientation = DeviceOrientation.Portrait; }
            public override Size PixelScreenSize => new Size(metrics.WidthPixels, metrics.HeightPixels);
            public override Size ScaledScreenSize => new Size(metrics.WidthPixels / metrics.Density, metrics.HeightPixels / metrics.Density);
            public override double ScalingFactor => metrics.Density;
        }

        sealed class AndroidTicker : Ticker
        {
            Timer timer;
            protected override void EnableTimer() => timer = new Timer(_ => Looper.MainLooper.Post(() => SendSignals()), null, 16, 16);
            protected override void DisableTimer() { timer?.Dispose(); timer = null; }
        }

        /// <summary>Work for the main thread is posted to its Looper, as on Android.</summary>
        sealed class AndroidPlatformServices : IPlatformServices
        {
            readonly Assembly appAssembly;
            public AndroidPlatformServices(Assembly appAssembly) { this.appAssembly = appAssembly; }
            public bool IsInvokeRequired => Looper.MyLooper() != Looper.MainLooper;
            public string RuntimePlatform => Device.Android;
            /// <summary>
            /// This is always Light here; on Android, Xamarin.Forms reads the dark or light theme
            /// from the device configuration.
            /// </summary>
            public OSAppTheme RequestedTheme => OSAppTheme.Light;
            public void BeginInvokeOnMainThread(Action action) => Looper.MainLooper.Post(action);
            public Ticker CreateTicker() => new AndroidTicker();

            public Assembly[] GetAssemblies()
            {
                foreach (var name in appAssembly.GetReferencedAssemblies())
                    try { Assembly.Load(name); } catch (IOException) { }
                return AppDomain.CurrentDomain.GetAssemblies().Union(new[] { appAssembly }).ToArray();
            }

            public string GetHash(string input) => GetMD5Hash(input);
            public string GetMD5Hash(string input) =>
                string.Concat(MD5.HashData(Encoding.UTF8.GetBytes(input)).Select(b => b.ToString("x2")));

            public double GetNamedSize(NamedSize size, Type targetElementType, bool useOldSizes)
            {
                switch (size)
                {
                    case NamedSize.Default:
                        return typeof(InputView).IsAssignableFrom(targetElementType) || typeof(Picker).IsAssignableFrom(targetElementType)
                            || typeof(DatePicker).IsAssignableFrom(targetElementType) ? 18 : 14;
                    case NamedSize.Micro: return 10;
                    case NamedSize.Small: return 14;
                    case NamedSize.Medium: return 18;
                    case NamedSize.Large: return 22;
                    case NamedSize.Body: return 16;
                    case NamedSize.Caption: return 12;
                    case NamedSize.Header: return 96;
                    case NamedSize.Title: return 24;
                    case NamedSize.Subtitle: return 16;
                    default: throw new ArgumentOutOfRangeException(nameof(size));
                }
            }

            public Color GetNamedColor(string name) => Color.Default;

            public async Task<Stream> GetStreamAsync(Uri uri, CancellationToken cancellationToken)
            {
                using (var client = new HttpClient())
                {
                    var response = await client.GetAsync(uri, cancellationToken);
                    return response.IsSuccessStatusCode ? new MemoryStream(await response.Content.ReadAsByteArrayAsync()) : null;
                }
            }

            public IIsolatedStorageFile GetUserStoreForApplication() => new IsolatedStore();
            /// <summary>
            /// This does nothing here, so Device.OpenUri opens nothing; on Android, Xamarin.Forms
            /// starts an activity to view the URI.
            /// </summary>
            public void OpenUriAction(Uri uri) { }

            public void StartTimer(TimeSpan interval, Func<bool> callback)
            {
                Timer timer = null;
                timer = new Timer(_ => BeginInvokeOnMainThread(() =>
                {
                    if (callback()) timer.Change(interval, Timeout.InfiniteTimeSpan); else timer.Dispose();
                }), null, interval, Timeout.InfiniteTimeSpan);
            }

            public void QuitApplication() => global::Android.App.ActivityHost.Current?.Finish();

            /// <summary>
            /// This stub measures no native view and only estimates the size: 8 units per character
            /// of a Label, Button or Entry text, at least 40, capped by the width constraint, and
            /// always 40 high. For example, 10 characters with an infinite width constraint give 80
            /// by 40.
            /// </summary>
            public SizeRequest GetNativeSize(VisualElement view, double widthConstraint, double heightConstraint)
            {
                var text = (view as Label)?.Text ?? (view as Button)?.Text ?? (view as Entry)?.Text ?? "";
                double w = Math.Min(double.IsInfinity(widthConstraint) ? double.MaxValue : widthConstraint, Math.Max(40, text.Length * 8));
                return new SizeRequest(new Size(w, 40));
            }
        }

        /// <summary>Application storage (Application.Properties) in the data folder.</summary>
        sealed class IsolatedStore : IIsolatedStorageFile
        {
            static string Full(string path) => Path.Combine(global::Android.App.ActivityHost.DataDir, "files", path);
            public Task CreateDirectoryAsync(string path) { Directory.CreateDirectory(Full(path)); return Task.CompletedTask; }
            public Task<bool> GetDirectoryExistsAsync(string path) => Task.FromResult(Directory.Exists(Full(path)));
            public Task<bool> GetFileExistsAsync(string path) => Task.FromResult(File.Exists(Full(path)));
            public Task<DateTimeOffset> GetLastWriteTimeAsync(string path) => Task.FromResult(new DateTimeOffset(File.GetLastWriteTimeUtc(Full(path))));
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access) => OpenFileAsync(path, mode, access, FileShare.None);
            public Task<Stream> OpenFileAsync(string path, FileMode mode, FileAccess access, FileShare share)
            {
                Directory.CreateDirectory(Path.GetDirectoryName(Full(path)));
                return Task.FromResult<Stream>(new FileStream(Full(path), mode, access, share));
            }
        }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>An alert, action sheet or prompt on screen, waiting for the user's answer.</summary>
    public sealed class PendingAlert
    {
        readonly Action<object> answer;
        internal PendingAlert(Page page, string kind, string title, string message, string accept, string cancel, string destruction,
            string[] buttons, Action<object> answer)
        {
            Kind = kind; Title = title; Message = message; this.answer = answer;
        }
        /// <summary>"alert", "actionsheet" or "prompt".</summary>
        public string Kind { get; }
        public string Title { get; }
        public string Message { get; }
        /// <summary>Alert: true presses Accept, false Cancel. Action sheet: the button text. Prompt: the text entered (null cancels).</summary>
        public void Answer(object value) { if (Platform.Remove(this)) answer(value); }
        public override string ToString() => Kind + ": " + Title + " / " + Message;
    }

    public class Platform : INavigation
    {
        public static readonly BindableProperty RendererProperty =
            BindableProperty.CreateAttached("Renderer", typeof(IVisualElementRenderer), typeof(Platform), default(IVisualElementRenderer));

        static readonly List<PendingAlert> alerts = new List<PendingAlert>();
        static readonly object alertSubscriber = new object();
        static bool listening;
        /// <summary>The platform of the activity that loaded the application last.</summary>
        public static Platform Current { get; private set; }

        readonly AContext context;
        readonly List<Page> modals = new List<Page>();

        internal Platform(AContext context) { this.context = context; Current = this; }

        /// <summary>The root page (Application.MainPage) as shown.</summary>
        public Page Page { get; private set; }
        /// <summary>The page on top: the last modal page, else the root page.</summary>
        public Page CurrentPage { get { lock (modals) return modals.LastOrDefault() ?? Page; } }
        /// <summary>The innermost page the user sees: CurrentPage, through navigation, flyout and tabbed pages.</summary>
        public Page VisiblePage => Leaf(CurrentPage);

        public static IVisualElementRenderer GetRenderer(BindableObject bindable) => (IVisualElementRenderer)bindable.GetValue(RendererProperty);
        public static void SetRenderer(BindableObject bindable, IVisualElementRenderer value) => bindable.SetValue(RendererProperty, value);

        /// <summary>Creates the renderer registered for the element (ExportRenderer), with the context, and gives it the element.</summary>
        public static IVisualElementRenderer CreateRendererWithContext(VisualElement element, AContext context)
        {
            var type = Registrar.Registered.GetHandlerTypeForObject(element);
            if (type == null) return null;
            var withContext = type.GetConstructor(new[] { typeof(AContext) });
            var renderer = (IVisualElementRenderer)(withContext != null ? withContext.Invoke(new object[] { context }) : Activator.CreateInstance(type));
            renderer.SetElement(element);
            return renderer;
        }

        static Page Leaf(Page page)
        {
            switch (page)
            {
                case FlyoutPage f: return Leaf(f.IsPresented ? f.Flyout : f.Detail);
                case IPageContainer<Page> c when c.CurrentPage != null: return Leaf(c.CurrentPage);
                default: return page;
            }
        }

        internal void SetPage(Page page) => Looper.MainLooper.Send(() => SetPageOnMain(page));

        void SetPageOnMain(Page page)
        {
            var old = CurrentPage;
            List<Page> dropped;
            lock (modals) { dropped = modals.ToList(); modals.Clear(); }
            old?.SendDisappearing();
            foreach (var m in dropped) Unrender(m);
            if (Page != null && Page != page) Unrender(Page);
            Page = page;
            if (page == null) return;
            Render(page);
            page.SendAppearing();
        }

        void Render(Page page)
        {
            if (page == null) return;
            if (GetRenderer(page) == null)
            {
                ((IVisualElementController)page).IsPlatformEnabled = true;
                var renderer = CreateRendererWithContext(page, context);
                if (renderer != null)
                {
                    SetRenderer(page, renderer);
                    var metrics = context.Resources.DisplayMetrics;
                    renderer.View.Layout(0, 0, metrics.WidthPixels, metrics.HeightPixels);
                }
                page.PropertyChanged += ChildPageChanged;
                page.DescendantAdded += DescendantAdded;
                foreach (var v in Descendants(page)) RenderView(v);
            }
            switch (page)
            {
                case FlyoutPage f: Render(f.Flyout); Render(f.Detail); break;
                case IPageContainer<Page> c: Render(c.CurrentPage); break;
            }
        }

        void ChildPageChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName != "CurrentPage" && e.PropertyName != "Detail" && e.PropertyName != "Flyout") return;
            var container = (Page)sender;
            var child = e.PropertyName == "CurrentPage" ? ((IPageContainer<Page>)container).CurrentPage
                : e.PropertyName == "Detail" ? ((FlyoutPage)container).Detail : ((FlyoutPage)container).Flyout;
            Render(child);
            if (IsShown(container)) child?.SendAppearing();
        }

        bool IsShown(Element e)
        {
            for (; e != null; e = e.Parent) if (e == CurrentPage) return true;
            return false;
        }

        void DescendantAdded(object sender, ElementEventArgs e)
        {
            if (e.Element is VisualElement v && !(v is Page)) { RenderView(v); foreach (var d in Descendants(v)) RenderView(d); }
        }

        /// <summary>Views get a renderer only when the app registered one for them (its custom renderers).</summary>
        void RenderView(VisualElement view)
        {
            if (view is Page || GetRenderer(view) != null || Registrar.Registered.GetHandlerTypeForObject(view) == null) return;
            var renderer = CreateRendererWithContext(view, context);
            if (renderer != null) SetRenderer(view, renderer);
        }

        static IEnumerable<VisualElement> Descendants(Element element)
        {
            foreach (var child in ((IElementController)element).LogicalChildren)
            {
                if (child is Page) continue;
                if (child is VisualElement v) yield return v;
                foreach (var d in Descendants(child)) yield return d;
            }
        }

        void Unrender(Page page)
        {
            page.PropertyChanged -= ChildPageChanged;
            page.DescendantAdded -= DescendantAdded;
            foreach (var v in Descendants(page)) DisposeRenderer(v);
            switch (page)
            {
                case FlyoutPage f: if (f.Flyout != null) Unrender(f.Flyout); if (f.Detail != null) Unrender(f.Detail); break;
                case IPageContainer<Page> c: foreach (var p in ((IElementController)page).LogicalChildren.OfType<Page>()) Unrender(p); break;
            }
            DisposeRenderer(page);
        }

        static void DisposeRenderer(VisualElement element)
        {
            var renderer = GetRenderer(element);
            if (renderer == null) return;
            renderer.Dispose();
            if (GetRenderer(element) == renderer) SetRenderer(element, null);
        }

        // INavigation: Application.NavigationProxy hands modal navigation to the platform, as on Android.
        public IReadOnlyList<Page> ModalStack { get { lock (modals) return modals.ToList(); } }
        public IReadOnlyList<Page> NavigationStack => new List<Page>();

        public Task PushModalAsync(Page modal) => PushModalAsync(modal, true);
        /// <summary>
        /// The animated flag is ignored, and the page is pushed before this returns, so the task is
        /// already complete; Xamarin.Forms on Android can animate the push.
        /// </summary>
        public Task PushModalAsync(Page modal, bool animated)
        {
            Looper.MainLooper.Send(() =>
            {
                CurrentPage?.SendDisappearing();
                lock (modals) modals.Add(modal);
                Render(modal);
                if (CurrentPage == modal) { modal.SendAppearing(); if (modal is FlyoutPage f) { f.Flyout?.SendAppearing(); f.Detail?.SendAppearing(); } } // both attach to the window, as their renderers do on Android
            });
            return Task.CompletedTask;
        }

        public Task<Page> PopModalAsync() => PopModalAsync(true);
        public Task<Page> PopModalAsync(bool animated)
        {
            Page modal = null;
            Looper.MainLooper.Send(() =>
            {
                lock (modals)
                {
                    if (modals.Count == 0) throw new InvalidOperationException("PopModalAsync failed because modal stack is currently empty.");
                    modal = modals[modals.Count - 1];
                    modals.RemoveAt(modals.Count - 1);
                }
                modal.SendDisappearing();
                Unrender(modal);
                CurrentPage?.SendAppearing();
            });
            return Task.FromResult(modal);
        }

        const string GlobalNavigation = "{0} is not supported globally on Android, please use a NavigationPage.";
        public void InsertPageBefore(Page page, Page before) => throw new InvalidOperationException(string.Format(GlobalNavigation, "InsertPageBefore"));
        public Task<Page> PopAsync() => PopAsync(true);
        public Task<Page> PopAsync(bool animated) => throw new InvalidOperationException(string.Format(GlobalNavigation, "PopAsync"));
        public Task PopToRootAsync() => PopToRootAsync(true);
        public Task PopToRootAsync(bool animated) => throw new InvalidOperationException(string.Format(GlobalNavigation, "PopToRootAsync"));
        public Task PushAsync(Page root) => PushAsync(root, true);
        public Task PushAsync(Page root, bool animated) => throw new InvalidOperationException(string.Format(GlobalNavigation, "PushAsync"));
        public void RemovePage(Page page) => throw new InvalidOperationException(string.Format(GlobalNavigation, "RemovePage"));

        // Alerts: Page.DisplayAlert/DisplayActionSheet/DisplayPromptAsync send these; the user answers them.
        /// <summary>Waits until an alert is on screen and returns the oldest; null after the timeout.</summary>
        public static PendingAlert WaitForAlert(int timeoutMilliseconds = 10000)
        {
            var end = DateTime.UtcNow.AddMilliseconds(timeoutMilliseconds);
            lock (alerts)
            {
                while (alerts.Count == 0)
                {
                    var left = end - DateTime.UtcNow;
                    if (left <= TimeSpan.Zero || !Monitor.Wait(alerts, left)) return alerts.FirstOrDefault();
                }
                return alerts[0];
            }
        }

        internal static bool Remove(PendingAlert alert) { lock (alerts) return alerts.Remove(alert); }

        static void Add(PendingAlert alert) { lock (alerts) { alerts.Add(alert); Monitor.PulseAll(alerts); } }

        /// <summary>
        /// This stub shows no Android dialog for DisplayAlert, DisplayActionSheet or
        /// DisplayPromptAsync. Each request is queued as a PendingAlert, and the awaiting page code
        /// only resumes when Answer is called on it.
        /// </summary>
        internal static void ListenForAlerts()
        {
            if (listening) return;
            listening = true;
            MessagingCenter.Subscribe<Page, AlertArguments>(alertSubscriber, Page.AlertSignalName, (page, a) =>
                Add(new PendingAlert(page, "alert", a.Title, a.Message, a.Accept, a.Cancel, null, null, v => a.SetResult((bool)v))));
            MessagingCenter.Subscribe<Page, ActionSheetArguments>(alertSubscriber, Page.ActionSheetSignalName, (page, a) =>
                Add(new PendingAlert(page, "actionsheet", a.Title, null, null, a.Cancel, a.Destruction, a.Buttons?.ToArray(), v => a.SetResult((string)v))));
            MessagingCenter.Subscribe<Page, PromptArguments>(alertSubscriber, Page.PromptSignalName, (page, a) =>
                Add(new PendingAlert(page, "prompt", a.Title, a.Message, a.Accept, a.Cancel, null, null, v => a.SetResult((string)v))));
        }
    }

    public class FormsAppCompatActivity : global::Android.Support.V7.App.AppCompatActivity
    {
        Application application;
        bool started;
        public Platform Platform { get; private set; }

        protected void LoadApplication(Application application)
        {
            this.application = application ?? throw new ArgumentNullException(nameof(application));
            Application.SetCurrentApplication(application);
            Platform = new Platform(this);
            application.NavigationProxy.Inner = Platform;
            application.PropertyChanged += (s, e) => { if (e.PropertyName == nameof(Application.MainPage)) Platform.SetPage(application.MainPage); };
            Platform.SetPage(application.MainPage);
        }

        protected override void OnStart()
        {
            base.OnStart();
            if (application == null) return;
            if (!started) application.SendStart(); else application.SendResume();
            started = true;
        }

        protected override void OnStop()
        {
            base.OnStop();
            application?.SendSleep();
        }
    }

    public class ElementChangedEventArgs<TElement> : EventArgs where TElement : Element
    {
        public ElementChangedEventArgs(TElement oldElement, TElement newElement) { OldElement = oldElement; NewElement = newElement; }
        public TElement OldElement { get; }
        public TElement NewElement { get; }
    }

    public interface IVisualElementRenderer : IRegisterable, IDisposable
    {
        global::Android.Views.View View { get; }
        void SetElement(VisualElement element);
    }

    public class FormsViewGroup : global::Android.Views.ViewGroup
    {
        public FormsViewGroup(AContext context) : base(context) { }
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
    }

    public abstract class VisualElementRenderer<TElement> : FormsViewGroup, IVisualElementRenderer where TElement : VisualElement
    {
        protected VisualElementRenderer(AContext context) : base(context) { }
        [Obsolete("This constructor is obsolete as of version 2.5. Please use VisualElementRenderer(Context) instead.")]
        protected VisualElementRenderer() : base(Forms.Context) { }

        public TElement Element { get; private set; }
        global::Android.Views.View IVisualElementRenderer.View => this;

        void IVisualElementRenderer.SetElement(VisualElement element) => SetElement((TElement)element);

        public void SetElement(TElement element)
        {
            var old = Element;
            if (old != null) old.PropertyChanged -= OnPropertyChanged;
            Element = element;
            if (element != null) element.PropertyChanged += OnPropertyChanged;
            OnElementChanged(new ElementChangedEventArgs<TElement>(old, element));
        }

        void OnPropertyChanged(object sender, PropertyChangedEventArgs e) => OnElementPropertyChanged(sender, e);

        protected virtual void OnElementChanged(ElementChangedEventArgs<TElement> e) { }
        protected virtual void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e) { }

        public override void Dispose()
        {
            if (Element != null) { Element.PropertyChanged -= OnPropertyChanged; Element = null; }
            base.Dispose();
        }
    }

    public class PageRenderer : VisualElementRenderer<Page>
    {
        public PageRenderer(AContext context) : base(context) { }
        [Obsolete("This constructor is obsolete as of version 2.5. Please use PageRenderer(Context) instead.")]
        public PageRenderer() { }
    }
}

namespace Xamarin.Forms.Platform.Android
{
    public abstract class ViewRenderer<TView, TNativeView> : VisualElementRenderer<TView>
        where TView : View where TNativeView : global::Android.Views.View
    {
        protected ViewRenderer(AContext context) : base(context) { }
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ViewRenderer(Context) instead.")]
        protected ViewRenderer() { }
        public TNativeView Control { get; private set; }
        protected virtual TNativeView CreateNativeControl() => default(TNativeView);

        protected void SetNativeControl(TNativeView control)
        {
            if (Control != null) RemoveView(Control);
            Control = control;
            if (control != null) AddView(control);
        }

        protected override void OnElementChanged(ElementChangedEventArgs<TView> e)
        {
            if (e.NewElement != null && Control == null) SetNativeControl(CreateNativeControl());
            base.OnElementChanged(e);
        }
    }

    public class FormsEditText : global::Android.Widget.EditText
    {
        public FormsEditText(AContext context) : base(context) { }
    }

    /// <summary>Entry text goes both ways between the Forms element and the native field.</summary>
    public abstract class EntryRendererBase<TControl> : ViewRenderer<Entry, TControl> where TControl : global::Android.Views.View
    {
        protected EntryRendererBase(AContext context) : base(context) { }
        protected abstract global::Android.Widget.EditText EditText { get; }

        protected override void OnElementChanged(ElementChangedEventArgs<Entry> e)
        {
            var created = Control == null;
            base.OnElementChanged(e);
            if (e.NewElement == null) return;
            if (created && EditText != null)
                EditText.TextChanged += (s, a) =>
                {
                    if (Element != null && Element.Text != EditText.Text) ((IElementController)Element).SetValueFromRenderer(Entry.TextProperty, EditText.Text);
                };
            Update();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Entry.TextProperty.PropertyName || e.PropertyName == Entry.PlaceholderProperty.PropertyName) Update();
        }

        void Update()
        {
            if (EditText == null || Element == null) return;
            if (EditText.Text != (Element.Text ?? "")) EditText.Text = Element.Text;
            EditText.Hint = Element.Placeholder;
        }
    }

    public class EntryRenderer : EntryRendererBase<FormsEditText>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use EntryRenderer(Context) instead.")]
        public EntryRenderer() : base(Forms.Context) { }
        protected override FormsEditText CreateNativeControl() => new FormsEditText(Context);
        protected override global::Android.Widget.EditText EditText => Control;
    }

    public class ButtonRenderer : ViewRenderer<Button, global::Android.Widget.Button>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ButtonRenderer(Context) instead.")]
        public ButtonRenderer() { }

        protected override global::Android.Widget.Button CreateNativeControl()
        {
            var button = new global::Android.Widget.Button(Context);
            button.Click += (s, e) => ((IButtonController)Element)?.SendClicked();
            return button;
        }

        protected override void OnElementChanged(ElementChangedEventArgs<Button> e)
        {
            base.OnElementChanged(e);
            // Only the text is copied to the native button here; Xamarin.Forms on Android also
            // applies the colours, font, border and image.
            if (e.NewElement != null) Control.Text = e.NewElement.Text;
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Button.TextProperty.PropertyName) Control.Text = Element.Text;
        }
    }

    /// <summary>Shows the selected item; the user picks through the Forms Picker's SelectedIndex.</summary>
    public class PickerRenderer : ViewRenderer<Picker, global::Android.Widget.EditText>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use PickerRenderer(Context) instead.")]
        public PickerRenderer() { }
        protected override global::Android.Widget.EditText CreateNativeControl() => new global::Android.Widget.EditText(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<Picker> e)
        {
            base.OnElementChanged(e);
            Update();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == Picker.SelectedIndexProperty.PropertyName || e.PropertyName == Picker.TitleProperty.PropertyName) Update();
        }

        void Update()
        {
            if (Element == null) return;
            Control.Hint = Element.Title;
            Control.Text = Element.SelectedIndex >= 0 && Element.SelectedIndex < Element.Items.Count ? Element.Items[Element.SelectedIndex] : null;
        }
    }

    /// <summary>Shows the date; a tap opens a DatePickerDialog whose answer sets the Forms DatePicker's Date.</summary>
    public abstract class DatePickerRendererBase<TControl> : ViewRenderer<DatePicker, TControl>, global::Android.App.DatePickerDialog.IOnDateSetListener
        where TControl : global::Android.Widget.EditText
    {
        protected DatePickerRendererBase() { }

        protected override void OnElementChanged(ElementChangedEventArgs<DatePicker> e)
        {
            var created = Control == null;
            base.OnElementChanged(e);
            if (created && Control != null)
                Control.Click += (s, a) => new global::Android.App.DatePickerDialog(Context, this, Element.Date.Year, Element.Date.Month - 1, Element.Date.Day).Show();
            Update();
        }

        protected override void OnElementPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            base.OnElementPropertyChanged(sender, e);
            if (e.PropertyName == DatePicker.DateProperty.PropertyName || e.PropertyName == DatePicker.FormatProperty.PropertyName) Update();
        }

        void Update() { if (Element != null && Control != null) Control.Text = Element.Date.ToString(Element.Format); }

        void global::Android.App.DatePickerDialog.IOnDateSetListener.OnDateSet(global::Android.Widget.DatePicker view, int year, int month, int dayOfMonth) =>
            ((IElementController)Element).SetValueFromRenderer(DatePicker.DateProperty, new DateTime(year, month + 1, dayOfMonth));
    }

    public class DatePickerRenderer : DatePickerRendererBase<global::Android.Widget.EditText>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use DatePickerRenderer(Context) instead.")]
        public DatePickerRenderer() { }
        protected override global::Android.Widget.EditText CreateNativeControl() => new global::Android.Widget.EditText(Context);
    }

    public class FrameRenderer : VisualElementRenderer<Frame>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use FrameRenderer(Context) instead.")]
        public FrameRenderer() { }
    }

    public class ProgressBarRenderer : ViewRenderer<ProgressBar, global::Android.Widget.ProgressBar>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ProgressBarRenderer(Context) instead.")]
        public ProgressBarRenderer() { }
        protected override global::Android.Widget.ProgressBar CreateNativeControl() => new global::Android.Widget.ProgressBar(Context);
    }

    public class ImageRenderer : ViewRenderer<Image, global::Android.Widget.ImageView>
    {
        [Obsolete("This constructor is obsolete as of version 2.5. Please use ImageRenderer(Context) instead.")]
        public ImageRenderer() { }
        protected override global::Android.Widget.ImageView CreateNativeControl() => new global::Android.Widget.ImageView(Context);

        protected override void OnElementChanged(ElementChangedEventArgs<Image> e)
        {
            base.OnElementChanged(e);
            // Only a FileImageSource is loaded, and only when the element is set; later Source
            // changes and other source kinds are not shown, unlike Xamarin.Forms on Android.
            if (e.NewElement?.Source is FileImageSource file) Control.SetImageResource(ResourceManager.GetDrawableByName(file.File));
        }
    }

    public static class ColorExtensions
    {
        public static global::Android.Graphics.Color ToAndroid(this Color self) =>
            self.IsDefault ? global::Android.Graphics.Color.Black
            : new global::Android.Graphics.Color((int)(self.R * 255), (int)(self.G * 255), (int)(self.B * 255), (int)(self.A * 255));
    }

    /// <summary>Drawables by file name, looked up in the app's Resource.Drawable.</summary>
    public static class ResourceManager
    {
        public static int GetDrawableByName(string name) =>
            name == null ? 0 : global::Android.App.ActivityHost.Application?.Resources.GetIdentifier(Path.GetFileNameWithoutExtension(name), "drawable", null) ?? 0;

        public static global::Android.Graphics.Drawables.Drawable GetDrawable(this global::Android.Content.Res.Resources resource, string name)
        {
            var id = resource.GetIdentifier(Path.GetFileNameWithoutExtension(name), "drawable", null);
            return id == 0 ? null : new global::Android.Graphics.Drawables.Drawable(id, resource.DisplayMetrics.Density);
        }
    }
}
