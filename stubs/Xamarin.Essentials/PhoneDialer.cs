// Stands in for Xamarin.Essentials' PhoneDialer: opening the dialer with a number is printed as
// "dial <number>".
using System;

namespace Xamarin.Essentials
{
    public static class PhoneDialer
    {
        public static void Open(string number)
        {
            if (string.IsNullOrWhiteSpace(number))
            {
                throw new ArgumentNullException(nameof(number));
            }

            Console.WriteLine("dial " + number);
        }
    }
}
