// Stand-in for the AndroidX AppCompat and Android Support v7 bindings: only the members FenviLix.Droid calls.
// The two families are bridged: each Support class derives from its AndroidX class.
using Android.Content;
using Android.Views;

namespace AndroidX.AppCompat.App
{
    public class AppCompatActivity : Android.App.Activity
    {
        public ActionBar SupportActionBar { get; private set; }
        public void SetSupportActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar)
        {
            SupportActionBar = toolbar == null ? null : new ActionBar(toolbar);
        }
    }

    public class ActionBar : Java.Lang.Object
    {
        internal ActionBar(AndroidX.AppCompat.Widget.Toolbar toolbar) { }
        public void SetDisplayHomeAsUpEnabled(bool value) { }
        public void SetDisplayShowHomeEnabled(bool value) { }
    }
}

namespace AndroidX.AppCompat.Widget
{
    public class Toolbar : ViewGroup
    {
        public Toolbar(Context context) : base(context) { }
        public string Title { get; set; }
        public void SetNavigationIcon(int resId) { }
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

    /// <summary>An alert dialog on screen, until it is dismissed.</summary>
    public class AlertDialog : Android.App.Dialog
    {
        internal AlertDialog(Context context) : base(context) { }
        public string Title { get; private set; }
        public View View { get; private set; }
        public void SetTitle(string title) => Title = title;
        public void SetView(View view) => View = view;

        public override string ToString() => "AlertDialog: " + Title;

        public class Builder : Java.Lang.Object
        {
            readonly AlertDialog dialog;
            public Builder(Context context) { dialog = new AlertDialog(context); }
            public Builder SetTitle(string title) { dialog.SetTitle(title); return this; }
            public Builder SetView(View view) { dialog.SetView(view); return this; }
            /// <summary>
            /// The flag is ignored in this stub, unlike Android, where false keeps Back and outside
            /// taps from dismissing the dialog.
            /// </summary>
            public Builder SetCancelable(bool cancelable) { return this; }
            /// <summary>
            /// This stub adds no button and never calls the handler; on Android the button appears
            /// and a tap runs the handler.
            /// </summary>
            public Builder SetPositiveButton(string text, System.EventHandler<DialogClickEventArgs> handler) { return this; }
            public Builder SetNegativeButton(string text, System.EventHandler<DialogClickEventArgs> handler) { return this; }
            public AlertDialog Create() => dialog;
            public AlertDialog Show() { dialog.Show(); return dialog; }
        }
    }
}
