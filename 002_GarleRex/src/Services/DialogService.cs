using System;
using System.Threading.Tasks;
using Acr.UserDialogs;

namespace GarleRex.Services
{
    /// <summary>
    /// Device user dialogs
    /// </summary>
    public class DialogService : IDialogService
    {
        /// <summary>
        /// Displays a non-cancelable dialog with the provided content and clickable Ok button
        /// </summary>
        /// <param name="message">Message for the dialog</param>
        /// <param name="title">Title for dialog</param>
        /// <param name="buttonLabel">Text for central button</param>
        public void ShowDialog(string message, string title = null, string buttonLabel = null)
        {
            // This returns without waiting for the user; use ShowDialogAsync when the next step
            // must wait for the dialog to close.
            UserDialogs.Instance.Alert(message, title, buttonLabel);
        }

        /// <summary>
        /// Displays a non-cancelable dialog with the provided content and clickable Ok button
        /// </summary>
        /// <param name="message">Message for the dialog</param>
        /// <param name="title">Title for dialog</param>
        /// <param name="buttonLabel">Text for central button</param>
        public async Task ShowDialogAsync(string message, string title = null, string buttonLabel = null)
        {
            await UserDialogs.Instance.AlertAsync(message, title, buttonLabel);
        }

        /// <summary>
        /// Toasts an in-app alert with 2 sec timeout
        /// </summary>
        /// <param name="message">Alert message</param>
        public void ShowToast(string message)
        {
            // The toast timeout is fixed at two seconds for every caller.
            UserDialogs.Instance.Toast(message, TimeSpan.FromSeconds(2));
        }

        /// <summary>
        /// Displays a non-cancelable confirmation dialog with the provided content and two options buttons
        /// </summary>
        /// <param name="message">Message for the dialog</param>
        /// <param name="title">Title for dialog</param>
        /// <param name="buttonLabel">Text for right button</param>
        /// <param name="cancelLabel">Text for left button</param>
        /// <returns>True if users click on the 'OK' button, otherwise false</returns>
        public async Task<bool> ConfirmAsync(string message, string title = null, string buttonLabel = null, string cancelLabel = null)
        {
            // A null label leaves the button text to the dialog library's defaults.
            return await UserDialogs.Instance.ConfirmAsync(message, title, buttonLabel, cancelLabel);
        }
    }
}
