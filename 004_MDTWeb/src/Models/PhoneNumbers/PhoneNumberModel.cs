/*
 * Phone number value that is parsed from text and shown as text, compared by Number and
 * Description only; PhoneNumberType plays no part in equality or the hash.
 */
using System;
using System.Collections.Generic;
namespace MDTWeb.Models.PhoneNumbers
{
    public class PhoneNumberModel : IEquatable<PhoneNumberModel>
    {
        public PhoneNumberModel()
        {
        }

        /// <summary>
        /// Splits on single spaces and keeps at most the first two parts, so "555 work cell" gives
        /// Number "555" and Description "work". Null or empty input leaves both null.
        /// </summary>
        public PhoneNumberModel(string phoneNumber)
        {
            if (!string.IsNullOrEmpty(phoneNumber))
            {
                var parts = phoneNumber.Split(' ');
                Number = parts[0];
                if (parts.Length > 1)
                {
                    Description = parts[1];
                }
            }
        }

        public string Description { get; set; }
        public string Number { get; set; }

        public PhoneNumberType PhoneNumberType { get; set; }

        public bool Equals(PhoneNumberModel other)
        {
            return Description == other?.Description && Number == other?.Number;
        }

        public override string ToString()
        {
            // Number "555" with Description "work" gives "555 (work)"; a blank Description gives
            // just the number.
            if (string.IsNullOrWhiteSpace(Description))
            {
                return Number;
            }
            return Number + " (" + Description + ")";
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as PhoneNumberModel);
        }

        public override int GetHashCode()
        {
            var hashCode = 202208049;
            // The default string comparer handles null, so null Description or Number values hash
            // without throwing.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Description);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Number);
            return hashCode;
        }
    }
}
