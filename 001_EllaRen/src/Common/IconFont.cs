/*
 * Holds single-character string constants, each naming one icon glyph by its code point. A value
 * shows the intended icon only when drawn in a font that defines a glyph at that code point.
 * Changing a value swaps the icon wherever the constant is used.
 */
namespace EllaRen.Common
{
    public static class IconFont
    {
        public const string IconMenu1 = "\ue800";
        public const string IconPhone = "\ue802";
        public const string IconNavigation = "\ue803";
        public const string IconCarX = "\ue804";
        public const string IconCarArrowRight = "\ue805";
        public const string IconLock = "\ue806";
        public const string IconSettings = "\ue807";
        public const string IconOk = "\ue808";
        public const string IconCancel1 = "\ue809";
        public const string IconChat = "\ue80a";
        public const string IconRightBig = "\ue80c";
        public const string IconPerson = "\ue80d";
        public const string IconMessage = "\ue810";
        public const string IconAngleRight = "\ue811";
        public const string IconAlertWarning = "\ue812";
        public const string IconLogout = "\ue908";
        public const string IconRight = "\uf178";
    }
}
