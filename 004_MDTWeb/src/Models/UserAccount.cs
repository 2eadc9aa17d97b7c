/*
 * User account with name, unit, email, shift and access rights. Its identity for Equals, ==, !=
 * and the hash is built from FullName, UnitName and Email. Id, ShiftId and AccessRight are not
 * compared.
 */
using System.Collections.Generic;

namespace MDTWeb.Models
{
    public class UserAccount
    {
        public int Id { get; set; }

        public string FirstName { get; set; }

        public string LastName { get; set; }

        public string UnitName { get; set; }

        public int? ShiftId { get; set; }

        public string Email { get; set; }

        /// <summary>
        /// An account sent without access rights has DispatchID 0, so it has no dispatch right.
        /// </summary>
        public AccessRight AccessRight { get; set; } = new AccessRight();

        /// <summary>
        /// Adds a space only when FirstName is non-empty. "Ann" and "Lee" give "Ann Lee", and a
        /// null FirstName gives "Lee". Both null give an empty string, because concatenating null
        /// strings yields empty text.
        /// </summary>
        public string FullName
        {
            get
            {
                var name = FirstName;

                if (!string.IsNullOrEmpty(name))
                {
                    name += " ";
                }

                name += LastName;

                return name;
            }
        }

        public override bool Equals(object obj)
        {
            // Null or any object that is not a UserAccount is unequal. Otherwise two accounts
            // match when FullName, UnitName and Email are all equal under ordinal string
            // comparison.
            if (!(obj is UserAccount))
            {
                return false;
            }
            UserAccount user = obj as UserAccount;
            return user.FullName == FullName &&
                   user.UnitName == UnitName &&
                   user.Email == Email;
        }

        public override int GetHashCode()
        {
            var hashCode = -115684325;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(UnitName);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(FullName);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(Email);
            return hashCode;
        }

        public static bool operator ==(UserAccount account1, UserAccount account2)
        {
            // The default comparer handles null on either side before it calls the overridden
            // Equals, so two nulls are equal.
            return EqualityComparer<UserAccount>.Default.Equals(account1, account2);
        }

        public static bool operator !=(UserAccount account1, UserAccount account2)
        {
            return !(account1 == account2);
        }

        public bool IsEmpty()
        {
            // True only when all four text fields are null or empty; Id, ShiftId and AccessRight
            // are not checked.
            return string.IsNullOrEmpty(FirstName) && string.IsNullOrEmpty(LastName) && string.IsNullOrEmpty(UnitName) && string.IsNullOrEmpty(Email);
        }
    }
}
