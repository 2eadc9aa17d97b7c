/*
 * Lists nine shape kinds; Box is zero and thus the default.
 */
namespace EllaRen.Views.Custom
{
    public enum ShapeType
    {
        Box,
        Circle,
        Star,
        Triangle,
        Oval,
        Diamond,
        Heart,
        ProgressCircle,
        Path
    }
}
