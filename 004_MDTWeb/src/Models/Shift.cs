using MDTWeb.Enums;
using System;

namespace MDTWeb.Models
{
    public class Shift : EntityBaseModel
    {
        public int Id { get; set; }
        public int LogonCode { get; set; }
        public int? ConnectionState { get; set; }
        public ShiftConnectionState? ShiftConnectionState { get; set; }
        public Unit Unit { get; set; }
        public int Status { get; set; }

        /// <summary>
        /// Codes that name no ShiftStatus member fall back to Default instead of throwing.
        /// Enum.TryParse accepts any integer string, so the parsed value must also be defined.
        /// </summary>
        public static ShiftStatus CodeToStatus(int code)
        {
            if (Enum.TryParse(code.ToString(), out ShiftStatus status) && Enum.IsDefined(typeof(ShiftStatus), status))
            {
                return status;
            }
            return ShiftStatus.Default;
        }
    }
}
