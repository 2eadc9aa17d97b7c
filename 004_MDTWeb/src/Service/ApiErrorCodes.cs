/*
 * Holds the service's string error codes as named constants, so callers compare against one shared
 * value instead of repeating literals.
 */
namespace MDTWeb.Service
{
    public static class ApiErrorCodes
    {
        public const string TripNotFound = "trip_not_found";
        public const string TripStateUnexpected = "trip_unexpected_state";
        public const string ErrorUnknown = "error_unknown";
        public const string DeviceNotFound = "device_not_found";
        /// <summary>
        /// Matches the standard OAuth 2.0 token error code for a rejected grant.
        /// </summary>
        public const string InvalidGrant = "invalid_grant";
        public const string UnitNotFound = "unit_not_found";
        public const string ShiftStateUnexpected = "shift_unexpected_state";
        public const string ShiftNotFound = "shift_not_found";
    }
}
