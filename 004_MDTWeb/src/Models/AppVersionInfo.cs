/*
 * Holds an app version name and a version code, and orders versions by the code parsed as an
 * integer. Equality and every comparison operator go through CompareTo, so two instances are equal
 * when their codes parse to the same number, whatever their names. ToString shows the name with
 * the code in parentheses when there is one.
 */
using System;
using System.Collections.Generic;

namespace MDTWeb.Models
{
    public class AppVersionInfo : IComparable<AppVersionInfo>
    {
        public string VersionName { get; private set; }
        public string VersionCode { get; private set; }

        public AppVersionInfo(string versionName, string versionCode)
        {
            VersionName = versionName;
            VersionCode = versionCode;
        }

        public override string ToString() {
            string s = VersionName;
            // For example, name "1.2" with code "12" gives "1.2 (12)".
            if(!String.IsNullOrEmpty(VersionCode)) {
                s += " (" + VersionCode + ")";
            }
            return s;
        }

        public int CompareTo(AppVersionInfo other) {
            int codeInt;
            int otherCodeInt;
            if (other != null
                && Int32.TryParse(this.VersionCode, out codeInt)
                && Int32.TryParse(other.VersionCode, out otherCodeInt)) {
                
                return codeInt.CompareTo(otherCodeInt);
            }
            // A null other, or a code on either side that does not parse, yields 1, so this
            // instance counts as greater; two instances with code "abc" are therefore never equal.
            return 1;
        }

        public override bool Equals(object obj) {
            if(this==obj) {
                return true;
            }
            if(null == obj) {
                return false;
            }            
            // An object of another type becomes null through as, so CompareTo returns 1 and Equals
            // returns false.
            return this.CompareTo(obj as AppVersionInfo) == 0;
        }

        public override int GetHashCode() {
            var hashCode = -115684325;
            // Only the VersionCode string feeds the hash; the name is ignored.
            hashCode = hashCode * -1521134295 + EqualityComparer<string>.Default.GetHashCode(VersionCode);
            return hashCode;
        }

        public static bool operator ==(AppVersionInfo left, AppVersionInfo right) {
            // The casts to object compare references without calling this operator again.
            if((object)left == null) {
                return (object)right == null;
            }
            return left.Equals(right);
        }

        public static bool operator !=(AppVersionInfo left, AppVersionInfo right) {
            return !(left == right);
        }

        public static bool operator <(AppVersionInfo left, AppVersionInfo right) {
            // A null left operand is less than any non-null right operand.
            return left == null ? right != null : left.CompareTo(right) < 0;
        }

        public static bool operator <=(AppVersionInfo left, AppVersionInfo right) {
            return left == null || left.CompareTo(right) <= 0;
        }

        public static bool operator >(AppVersionInfo left, AppVersionInfo right) {
            return left != null && left.CompareTo(right) > 0;
        }

        public static bool operator >=(AppVersionInfo left, AppVersionInfo right) {
            return left == null ? right == null : left.CompareTo(right) >= 0;
        }
    }
}
