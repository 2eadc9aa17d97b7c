using System.Collections.Generic;

namespace EllaRen.Models
{
    /// <summary>
    /// What an action sheet shows: a title, its buttons in order, and optional cancel and
    /// destruction buttons.
    /// </summary>
    public class CustomActionSheetArguments
    {
        public string Title { get; set; }

        public string Cancel { get; set; }

        public string Destruction { get; set; }

        public IEnumerable<string> Buttons { get; set; }
    }
}
