/*
 * Hides the on-screen keyboard when the open-answer editor completes input or loses focus. It uses
 * a keyboard service fetched once in the constructor from the platform dependency container.
 */
using EllaRen.Services.Keyboard;
using EllaRen.Services.PlatformDependency;
using EllaRen.ViewModels;
using System;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace EllaRen.Views.Templates.CheckListTemplates
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class OpenAnswerTemplate : ContentView
    {
        private readonly IKeyboardService keyboardService;
        public OpenAnswerTemplate()
        {
            InitializeComponent();
            // Resolved after InitializeComponent, so both handlers depend on construction having
            // succeeded.
            var platformDepService = ViewModelLocator.Resolve<IPlatformDependencyContainer>();

            keyboardService = platformDepService.GetKeyboardService();
        }

        private void Editor_Completed(object sender, EventArgs e)
        {
            keyboardService.HideKeyboard();
        }

        /// <summary>
        /// Covers focus moving elsewhere without the completed event.
        /// </summary>
        private void Editor_Unfocused(object sender, FocusEventArgs e)
        {
            keyboardService.HideKeyboard();
        }
    }
}
