/*
 * Payment methods, with Unknown as the zero default value.
 */
namespace MDTWeb.Enums
{
    public enum PaymentType
    {
        Unknown = 0,
        Cash = 1,
        Bill = 2,
        Creditcard = 3,
        Chipknip = 4,
        OVChipCard = 5,
        PIN = 6,
    }
}
