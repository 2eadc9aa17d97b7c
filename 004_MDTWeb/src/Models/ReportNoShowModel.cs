/*
 * Order number and reason id, sent as ReportNoShow's JSON body.
 */
namespace MDTWeb.Models
{
    public class ReportNoShowModel
    {
        public int OrderNumber { get; set; }
        public int ReasonId { get; set; }
    }
}
