/*
 * Lists warning kinds; None is zero and thus the default.
 */
namespace EllaRen.ViewModels.Base
{
    public enum VisibleWarning
    {
        None,
        NoInternet,
        NoNotifications,
        ActivePayment
    }
}
