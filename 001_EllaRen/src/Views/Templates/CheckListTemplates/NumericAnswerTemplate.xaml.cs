/*
 * Handles focus and the keyboard for a numeric answer entry: the constructor gets a keyboard
 * service from the platform container, FocusEntry focuses the entry after a 200 ms delay, and
 * finishing input unfocuses the entry and hides the keyboard.
 */
using EllaRen.Services.Keyboard;
using EllaRen.Services.PlatformDependency;
using EllaRen.ViewModels;
using System;
using System.Threading.Tasks;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Templates.CheckListTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class NumericAnswerTemplate : ContentView
    {
        IKeyboardService keyboardService;

        public NumericAnswerTemplate()
        {
            InitializeComponent();
            var service = ViewModelLocator.Resolve<IPlatformDependencyContainer>();
            keyboardService = service.GetKeyboardService();
        }

        public void FocusEntry()
        {
            // The task is not awaited, so FocusEntry returns before the delay and the focus
            // happen.
            Device.InvokeOnMainThreadAsync(async () =>
            {
                await Task.Delay(200);
                numericAnswerEntry.Focus();
            });
        }

        private void CustomEntry_Completed(object sender, EventArgs e)
        {
            numericAnswerEntry.Unfocus();

            keyboardService.HideKeyboard();
        }
    }
}
