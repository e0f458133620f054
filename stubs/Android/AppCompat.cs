// Stand-in for the AndroidX AppCompat and Android Support v7 bindings: only the members FenviLix.Droid calls.
// The two families are bridged: each Support class derives from its AndroidX class.
using Android.Content;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
        public ActionBar SupportActionBar { get; private set; }
        public AndroidX.AppCompat.Widget.Toolbar SupportToolbar { get; private set; }
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            SupportToolbar = toolbar;
            SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { Toolbar = toolbar; }
        public AndroidX.AppCompat.Widget.Toolbar Toolbar { get; }
        public bool DisplayHomeAsUpEnabled { get; private set; }
        public bool DisplayShowHomeEnabled { get; private set; }
        public void SetDisplayHomeAsUpEnabled(bool value) => DisplayHomeAsUpEnabled = value;
        public void SetDisplayShowHomeEnabled(bool value) => DisplayShowHomeEnabled = value;
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public string Title { get; set; }
        public int NavigationIcon { get; private set; }
        public void SetNavigationIcon(int resId) => NavigationIcon = resId;
        protected override void OnLayout(bool changed, int l, int t, int r, int b) { }
    }
}

namespace Android.Support.V7.App
{
    public class AppCompatActivity : AndroidX.AppCompat.App.AppCompatActivity { }
}

namespace Android.Support.V7.Widget
{
    public class Toolbar : AndroidX.AppCompat.Widget.Toolbar
    {
        public Toolbar(Context context) : base(context) { }
    }
}

namespace Android.Support.V7.App
{
    public class ActionBarDrawerToggle : Java.Lang.Object { }

    /// <summary>An alert dialog on screen; it waits until a test presses one of its buttons.</summary>
    public class AlertDialog : Android.App.Dialog
    {
        internal AlertDialog(Context context) : base(context) { }
        public string Title { get; private set; }
        public View View { get; private set; }
        public bool Cancelable { get; internal set; } = true;
        public string PositiveText { get; internal set; }
        public string NegativeText { get; internal set; }
        internal System.EventHandler<DialogClickEventArgs> Positive, Negative;
        public void SetTitle(string title) => Title = title;
        public void SetView(View view) => View = view;

        /// <summary>The user presses the positive button: its handler runs and the dialog closes.</summary>
        public void ClickPositive() => Press(Positive, -1);
        public void ClickNegative() => Press(Negative, -2);
        /// <summary>The user presses Back or taps outside (only when cancelable).</summary>
        public void Cancel() => Android.Views.UI.OnMain(() => { if (Cancelable) Dismiss(); });

        void Press(System.EventHandler<DialogClickEventArgs> handler, int which) => Android.Views.UI.OnMain(() =>
        {
            handler?.Invoke(this, new DialogClickEventArgs(which));
            Dismiss();
        });

        public override string ToString() => "AlertDialog: " + Title;

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { dialog.SetTitle(title); return this; }
            public Builder SetView(View view) { dialog.SetView(view); return this; }
            public Builder SetCancelable(bool cancelable) { dialog.Cancelable = cancelable; return this; }
            public Builder SetPositiveButton(string text, System.EventHandler<DialogClickEventArgs> handler) { dialog.PositiveText = text; dialog.Positive = handler; return this; }
            public Builder SetNegativeButton(string text, System.EventHandler<DialogClickEventArgs> handler) { dialog.NegativeText = text; dialog.Negative = handler; return this; }
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }
}
