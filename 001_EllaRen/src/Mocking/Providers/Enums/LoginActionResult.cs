/*
 * Lists three login outcomes, including success without a device token.
 */
namespace EllaRen.Mocking.Providers.Enums
{
    public enum LoginActionResult
    {
        Succeeded,
        Failed,
        WithoutDeviceToken
    }
}
