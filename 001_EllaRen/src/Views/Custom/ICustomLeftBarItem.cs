/*
 * Declares a single read-only string property named Icon.
 */
namespace EllaRen.Views.Custom
{
    public interface ICustomLeftBarItem
    {
        string Icon { get; }
    }
}
