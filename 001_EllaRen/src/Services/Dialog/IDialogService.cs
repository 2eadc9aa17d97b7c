/*
 * Declares async custom dialogs: an action sheet returning a string, and an alert returning a
 * bool.
 */
using EllaRen.Models;
using System.Threading.Tasks;

namespace EllaRen.Services.Dialog
{
    public interface IDialogService
    {
        Task<string> ShowActionSheetAsync(CustomActionSheetArguments arguments);

        Task<bool> DisplayAlertAsync(CustomAlertArguments arguments);
    }
}
