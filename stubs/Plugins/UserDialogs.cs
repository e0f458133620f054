// Stand-in for the Acr.UserDialogs package (not served here): only the members FenviLix calls.
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public class PendingDialog
    {
        public string Message;
        internal readonly TaskCompletionSource<bool> Answer = new TaskCompletionSource<bool>();
        public Task Task => Answer.Task;
        public void Ok() => Answer.TrySetResult(true);
    }

    public class UserDialogs
    {
        public static UserDialogs Instance { get; private set; } = new UserDialogs();
        public bool IsLoading { get; private set; }
        public readonly Queue<PendingDialog> Pending = new Queue<PendingDialog>();

        public static void Init(object activity) => Instance = new UserDialogs();

        /// <summary>
        /// This only sets IsLoading, whereas the package shows a progress dialog.
        /// </summary>
        public void ShowLoading(string title = null) { IsLoading = true; }
        public void HideLoading() => IsLoading = false;
        public void ShowError(string message, int timeoutMillis = 2000) { }

        public Task Alert(string message, string title = null, string okText = null)
        {
            // The task finishes only when AnswerNext dequeues this alert, not on a user's tap.
            var d = new PendingDialog { Message = message };
            lock (Pending) Pending.Enqueue(d);
            return d.Task;
        }

        public bool AnswerNext()
        {
            PendingDialog d;
            lock (Pending) { if (Pending.Count == 0) return false; d = Pending.Dequeue(); }
            d.Ok();
            return true;
        }
    }
}
