// Stands in for Xamarin.Essentials' Browser: opening a page in the browser is printed as
// "browse <uri>".
using System;
using System.Threading.Tasks;

namespace Xamarin.Essentials
{
    public static class Browser
    {
        public static Task OpenAsync(Uri uri)
        {
            if (uri == null)
            {
                throw new ArgumentNullException(nameof(uri));
            }

            Console.WriteLine("browse " + uri.AbsoluteUri);
            return Task.CompletedTask;
        }
    }
}
