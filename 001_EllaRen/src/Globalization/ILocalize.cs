/*
 * Declares reading and setting the culture used for localization.
 */
using System.Globalization;

namespace EllaRen.Globalization
{
    public interface ILocalize
    {
        CultureInfo GetCurrentCultureInfo();

        void SetLocale(CultureInfo ci);
    }
}
