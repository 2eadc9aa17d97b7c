/*
 * Declares showing a brief on-screen message for a long or short time.
 */
namespace EllaRen.Services.Toast
{
    public interface IToastService
    {
        void LongAlert(string message);

        void ShortAlert(string message);
    }
}
