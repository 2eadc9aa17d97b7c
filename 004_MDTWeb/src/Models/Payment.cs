/*
 * Data holder for a unit's payment: amount, begin time and optional end time, a payment URL, a
 * cancel flag, related entry and attempt ids, and order status and state strings.
 */
using System;

namespace MDTWeb.Models
{
    public class Payment
    {
        public int Id { get; set; }
        public int UnitId { get; set; }
        public DateTime BeginTime { get; set; }
        public DateTime? EndTime { get; set; }
        public decimal Amount { get; set; }
        public string PaymentUrl { get; set; }
        public bool? Canceled { get; set; }
        public int? PaymentEntryId { get; set; }
        public int? PaymentAttemptId { get; set; }
        public string OrderStatus { get; set; }
        public string State { get; set; }
    }
}
