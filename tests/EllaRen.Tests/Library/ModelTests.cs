/*
 * Pins down two model rules: UserAccount equality and hashing ignore Id, and Shift.CodeToStatus
 * maps code 6 to BreakStarted and code 3 to Default.
 */
using System.Collections.Generic;
using MDTWeb.Enums;
using MDTWeb.Models;
using Xunit;

namespace EllaRen.Tests.Library
{
    public class ModelTests
    {
        [Fact]
        public void Accounts_equal_by_name_unit_and_email_are_one_key()
        {
            UserAccount Account(int id) => new UserAccount { Id = id, FirstName = "Ella", LastName = "de Vries", UnitName = "Taxi 101", Email = "ella@example.com" };
            var accounts = new HashSet<UserAccount> { Account(1) };

            // Operator == is checked as well as Equals, since C# lets the two be defined
            // separately.
            Assert.True(Account(1) == Account(2));
            // HashSet lookup needs GetHashCode to agree with Equals; a hash that included Id would
            // miss Account(2).
            Assert.Contains(Account(2), accounts);
        }

        [Theory]
        [InlineData(6, ShiftStatus.BreakStarted)]
        [InlineData(3, ShiftStatus.Default)]
        public void Shift_codes_that_name_no_status_are_Default(int code, ShiftStatus status)
        {
            Assert.Equal(status, Shift.CodeToStatus(code));
        }
    }
}
