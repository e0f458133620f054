/*
 * Wraps platform UI calls. Toasts go through the IToast implementation resolved from
 * DependencyService, while loading spinners and alerts go through the Acr.UserDialogs singleton.
 * Each toast method turns the millisecond duration into one of two length codes passed to
 * MakeText.
 */
using Acr.UserDialogs;
using Xamarin.Forms;

namespace FenviLix
{
	public class DialogService
    {
        /// <summary>
        /// A null message becomes empty. Any duration up to 2000 ms, including zero or a negative
        /// value, selects code 1, and anything longer selects code 2.
        /// </summary>
        public static void Toast(string msg, int duration = 2000)
        {
            if (msg == null)
            {
                msg = "";
            }

            if (duration <= 2000)
            {
                IToast toast = DependencyService.Get<IToast>();
                toast.MakeText(msg, 1);
            }
            else
            {
                IToast toast = DependencyService.Get<IToast>();
                toast.MakeText(msg, 2);
            }
        }

		public static void ShowError(string msg, int duration = 2000)
		{
			if (msg == null)
			{
				msg = "";
			}

			if (duration <= 2000)
			{
				IToast toast = DependencyService.Get<IToast> ();
				toast.MakeText(msg,1);
			}
			else
			{
				IToast toast = DependencyService.Get<IToast> ();
				toast.MakeText(msg,2);
			}
		}

        public static void ShowServiceError(int errorCode = 0, string errorMessage = "Something went wrong, Please refresh page!")
        {
        }

		/// <summary>
		/// desc falls back to msg and then to an empty string, so the toast never receives null.
		/// </summary>
		public static void WarnToast(string msg, string desc = null, int duration = 2000)
		{
			if (desc == null)
			{
				desc = msg ?? "";
			}

			if (duration <= 2000)
			{
				IToast toast = DependencyService.Get<IToast> ();
				// When desc is given, only desc is shown; otherwise msg is shown.
				toast.MakeText(desc,1);
			}
			else
			{
				IToast toast = DependencyService.Get<IToast> ();
				toast.MakeText(desc,2);
			}
		}

		/// <summary>
		/// ShowLoading and HideLoading both act on the single UserDialogs.Instance, so a later
		/// HideLoading closes the spinner opened here.
		/// </summary>
		public static void ShowLoading(string msg)
		{
			UserDialogs.Instance.ShowLoading(msg);
		}

		public static void HideLoading()
		{
			UserDialogs.Instance.HideLoading();
		}

		public static void Alert(string msg, string title = null, string okText = null)
		{
			UserDialogs.Instance.Alert(msg, title, okText);
		}

	}
}
