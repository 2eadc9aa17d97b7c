namespace EllaRen.Models
{
    /// <summary>
    /// A side menu row that opens a page or runs an action, shown with an icon font glyph.
    /// </summary>
    public class IconMenuPageItem : MenuItem
    {
        public string IconSource { get; set; }
    }
}
