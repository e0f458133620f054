// Stand-in for the Plugin.CurrentActivity and Xamarin.Forms.AppLinks (Android part) packages: only the members
// FenviLix.Droid calls.
namespace Xamarin.Forms.Platform.Android.AppLinks
{
    public static class AndroidAppLinks
    {
        public static void Init(global::Android.App.Activity activity) { }
    }
}

namespace Plugin.CurrentActivity
{
    public interface ICurrentActivity
    {
        global::Android.App.Activity Activity { get; set; }
        void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle);
    }

    public static class CrossCurrentActivity
    {
        public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();

        sealed class CurrentActivityImplementation : ICurrentActivity
        {
            global::Android.App.Activity activity;
            /// <summary>The activity given to Init, until it finishes; then the activity on top.</summary>
            public global::Android.App.Activity Activity
            {
                get => activity != null && !activity.IsFinishing ? activity : global::Android.App.ActivityHost.Current;
                set => activity = value;
            }
            public void Init(global::Android.App.Activity activity, global::Android.OS.Bundle bundle) => this.activity = activity;
        }
    }
}
