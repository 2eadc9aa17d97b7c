/*
 * Connection lifecycle states of a driver's shift, and the shift status codes for default, break
 * started and break ended.
 */
namespace MDTWeb.Enums
{
    public enum ShiftConnectionState
    {
        Disconnected = 1,
        Disconnecting = 2,
        Connecting = 3,
        Connected = 4,
        ConnectFailed = 5,
        DisconnectFailed = 6,
        LoggedOn = 7,
        LoggedOff = 8
    }

    public enum ShiftStatus
    {
        Default = 0,
        BreakStarted = 6,
        BreakEnded = 7
    }
}
