/*
 * Parses a trip's three phone strings into typed number models, then picks the numbers to show for
 * the current trip status. When no number matches that status, it falls back to the customer's
 * numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MDTWeb.Enums;

namespace MDTWeb.Models.PhoneNumbers
{
    public static class TripPhoneNumberManager
    {
        public static IEnumerable<PhoneNumberModel> NumbersForTripStatus(List<PhoneNumberModel> phoneNumbers, TripStatus currentTripStatus)
        {
            List<PhoneNumberModel> filteredNumbers;
            // Accepted picks the pickup numbers; every other status picks the drop-off numbers.
            if (currentTripStatus == TripStatus.Accepted)
                filteredNumbers = phoneNumbers.Where(it => it.PhoneNumberType == PhoneNumberType.PickupPhone).ToList();
            else
                filteredNumbers = phoneNumbers.Where(it => it.PhoneNumberType == PhoneNumberType.DropOffPhone).ToList();

            //  are there any numbers for the status (if not, get the traveler) phone number
            if (!filteredNumbers.Any())
            {
                // If the customer has no numbers either, the result is empty.
                filteredNumbers.AddRange(phoneNumbers.Where(it => it.PhoneNumberType == PhoneNumberType.CustomerPhone));
            }
            return filteredNumbers;
        }

        public static IEnumerable<PhoneNumberModel> PhoneNumbersFromTrip(Trip trip)
        {
            var numbers = new List<PhoneNumberModel>();
            // A null trip yields an empty list rather than throwing.
            if (trip != null)
            {
                numbers.AddRange(PhoneNumberFromString(trip.TravelerPhone, PhoneNumberType.CustomerPhone));
                numbers.AddRange(PhoneNumberFromString(trip.PickUpPhone, PhoneNumberType.PickupPhone));
                numbers.AddRange(PhoneNumberFromString(trip.DropOffPhone, PhoneNumberType.DropOffPhone));
            }
            return numbers;
        }

        static IEnumerable<PhoneNumberModel> PhoneNumberFromString(string numbersWithDescriptions, PhoneNumberType phoneNumberType)
        {
            var numbers = new List<PhoneNumberModel>();

            if (numbersWithDescriptions == null)
                return numbers;

            // Entries are separated by commas and may take the form number=description; empty
            // entries from doubled commas are dropped.
            var entries = numbersWithDescriptions.Split(new []{','}, StringSplitOptions.RemoveEmptyEntries);

            // For "555 123=Home,  =x", the first entry gives Number "555123" and Description
            // "Home"; the second entry has no digit in its number part and is skipped. Any text
            // after a second '=' is dropped.
            numbers.AddRange(entries
                .Select(pair => pair.Split(new []{'='}))
                .Select(split => new { split, number = split[0] })
                .Where(t => t.number.Any(char.IsDigit))
                .Select(t => new PhoneNumberModel { Number = t.split[0].Replace(" ", ""), Description = t.split.Length > 1 ? t.split[1] : string.Empty, PhoneNumberType = phoneNumberType }));

            return numbers;
        }
    }
}
