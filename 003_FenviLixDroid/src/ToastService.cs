/*
 * Registered as the IToast dependency, it shows a toast on the Forms context: length 1 means
 * short, 2 means long, and any other value shows nothing.
 */
using Xamarin.Forms;
using Android.Widget;
using FenviLix.Droid;
using FenviLix;

[assembly: Dependency(typeof(ToastService))]
namespace FenviLix.Droid
{
    public class ToastService : IToast
    {
        public void MakeText(string msg, int length = 1)
        {
            switch (length)
            {
                case 1:
                    Toast.MakeText(Xamarin.Forms.Forms.Context, msg, ToastLength.Short).Show();
                    break;
                case 2:
                    Toast.MakeText(Xamarin.Forms.Forms.Context, msg, ToastLength.Long).Show();
                    break;
            }
        }
    }
}
