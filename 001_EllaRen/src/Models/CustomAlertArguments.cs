namespace EllaRen.Models
{
    /// <summary>
    /// What an alert shows: a null Accept gives an alert with only the Cancel button.
    /// </summary>
    public class CustomAlertArguments
    {
        public CustomAlertArguments(string title, string message, string cancel, string accept = null)
        {
            Title = title;
            Message = message;
            Accept = accept;
            Cancel = cancel;
        }

        public string Title { get; }

        public string Message { get; }

        public string Accept { get; }

        public string Cancel { get; }
    }
}
