// Stands in for Acr.UserDialogs: alerts, confirms and toasts go to the host's screen.
// Host/test control surface (class DialogHost):
//   DialogHost.Current      the dialog on top of the screen (Title, Message, OkText, CancelText; CancelText is
//                           null for an alert), or null when none is shown; dialogs shown on top of others stack.
//   DialogHost.Toasted      raised with each toast's text.
//   DialogHost.Answer(ok)   presses OK (true) or Cancel (false) on Current: it closes, and the AlertAsync /
//                           ConfirmAsync that showed it completes (a confirm with ok). False when none is shown.
//   DialogHost.LastToast    the latest toast's text; toasts never wait for an answer.
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;

namespace Acr.UserDialogs
{
    public interface IUserDialogs
    {
        IDisposable Alert(string message, string title = null, string okText = null);
        Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null);
        IDisposable Toast(string title, TimeSpan? dismissTimer = null);
        Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null);
    }

    public static class UserDialogs
    {
        public static IUserDialogs Instance { get; set; } = new HostDialogs();
    }

    /// <summary>One dialog on the host's screen.</summary>
    public sealed class Dialog : IDisposable
    {
        internal readonly TaskCompletionSource<bool> Answered = new();

        public string Title { get; init; }
        public string Message { get; init; }
        public string OkText { get; init; }
        /// <summary>Null for an alert, the cancel button's text for a confirm.</summary>
        public string CancelText { get; init; }

        /// <summary>Closing a dialog from code counts as Cancel.</summary>
        public void Dispose() => DialogHost.Close(this, false);

        public override string ToString() =>
            $"{Title}{(string.IsNullOrEmpty(Title) ? "" : ": ")}{Message} [{OkText}{(CancelText == null ? "" : " / " + CancelText)}]";
    }

    public static class DialogHost
    {
        static readonly List<Dialog> _open = new();

        public static event Action<string> Toasted;

        public static Dialog Current { get { lock (_open) return _open.Count == 0 ? null : _open[^1]; } }
        public static string LastToast { get; private set; }

        public static bool Answer(bool ok)
        {
            var dialog = Current;
            return dialog != null && Close(dialog, ok);
        }

        internal static Dialog Show(string message, string title, string okText, string cancelText)
        {
            var dialog = new Dialog { Message = message, Title = title, OkText = okText ?? "Ok", CancelText = cancelText };
            lock (_open) _open.Add(dialog);
            return dialog;
        }

        internal static bool Close(Dialog dialog, bool ok)
        {
            lock (_open)
                if (!_open.Remove(dialog))
                    return false;
            dialog.Answered.TrySetResult(ok);
            return true;
        }

        internal static IDisposable Toast(string text)
        {
            LastToast = text;
            Toasted?.Invoke(text);
            return new Dialog { Message = text };
        }
    }

    sealed class HostDialogs : IUserDialogs
    {
        public IDisposable Alert(string message, string title = null, string okText = null) =>
            DialogHost.Show(message, title, okText, null);

        public Task AlertAsync(string message, string title = null, string okText = null, CancellationToken? cancelToken = null) =>
            DialogHost.Show(message, title, okText, null).Answered.Task;

        public IDisposable Toast(string title, TimeSpan? dismissTimer = null) => DialogHost.Toast(title);

        public Task<bool> ConfirmAsync(string message, string title = null, string okText = null, string cancelText = null, CancellationToken? cancelToken = null) =>
            DialogHost.Show(message, title, okText, cancelText ?? "Cancel").Answered.Task;
    }
}
