/*
 * Contract for showing messages to the user: an alert in fire-and-forget and awaitable forms, a
 * short toast, and a confirmation that returns a bool.
 */
using GarleRex.Models;
using System.Threading.Tasks;


namespace GarleRex.Services
{
    public interface IDialogService
    {
        void ShowDialog(string message, string title = null, string buttonLabel = null);

        Task ShowDialogAsync(string message, string title = null, string buttonLabel = null);

        void ShowToast(string message);

        Task<bool> ConfirmAsync(string message, string title = null, string buttonLabel = null, string cancelLabel = null);
    }
}
