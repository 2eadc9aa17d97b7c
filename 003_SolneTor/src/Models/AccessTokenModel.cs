/*
 * Holds a token string, its type, its lifetime in seconds and a refresh token, and measures expiry
 * from the moment the object was built in UTC. It counts as valid only while all three strings are
 * non-blank and it has not expired. Equality and hashing look at the three strings alone, so
 * lifetime and creation time never affect them.
 */
using System;
using System.Collections.Generic;

namespace SolneTor.Models
{
    public class AccessTokenModel : IEquatable<AccessTokenModel>
    {
        /// <summary>
        /// Taken when the object is constructed, so after deserialization the clock starts then,
        /// not when the token was issued.
        /// </summary>
        private readonly DateTime createdAt = DateTime.UtcNow;

        public string AccessToken { get; set; }
        public string TokenType { get; set; }
        public int ExpiresIn { get; set; }
        public string RefreshToken { get; set; }

        /// <summary>
        /// For example, created at 12:00:00 with ExpiresIn 3600 gives 13:00:00, while ExpiresIn 0
        /// gives the creation instant itself.
        /// </summary>
        public DateTime ExpirationDate { get { return createdAt.AddSeconds(ExpiresIn); } }
        public bool IsExpired()
        {
            // Expired only once the current time is strictly later than the expiration date.
            return DateTime.Compare(this.ExpirationDate, DateTime.UtcNow) < 0;
        }
        public override string ToString()
        {
            // Shows "***" in place of any non-empty token so that logging this object does not
            // print the secrets.
            return $"AccessToken {(string.IsNullOrEmpty(AccessToken) ? string.Empty : "***")}, RefreshToken {(string.IsNullOrEmpty(RefreshToken) ? string.Empty : "***")}";
        }
        public bool IsValid()
        {
            return !string.IsNullOrWhiteSpace(this.AccessToken) && !string.IsNullOrWhiteSpace(this.RefreshToken) && !string.IsNullOrWhiteSpace(this.TokenType) && !IsExpired();
        }


        public override bool Equals(object obj)
        {
            return Equals(obj as AccessTokenModel);
        }

        public bool Equals(AccessTokenModel other)
        {
            if (other == null)
            {
                return false;
            }

            if (ReferenceEquals(this, other))
            {
                return true;
            }
            // ExpiresIn and creation time are left out, so two copies of one token compare equal
            // however old each is.
            return AccessToken == other.AccessToken &&
                   TokenType == other.TokenType &&
                   RefreshToken == other.RefreshToken;
        }

        public override int GetHashCode()
        {
            // Combines exactly the fields Equals compares, which keeps equal objects on equal hash
            // codes.
            var hashCode = -728612373;
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(AccessToken);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(TokenType);
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(RefreshToken);
            return hashCode;
        }
    }
}
