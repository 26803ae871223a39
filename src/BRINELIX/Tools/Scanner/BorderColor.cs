/*
 * Holds two fixed RGB colors as shared read-only statics, named Fixed3D and FixedSingle.
 */
using System.Drawing;

namespace BRINELIX.Tools.Scanner
{
    public static class BorderColor
    {
        public static readonly Color Fixed3D = Color.FromArgb(0, 60, 115); // #003c73
        public static readonly Color FixedSingle = Color.FromArgb(123, 158, 189); // #7b9ebd
    }
}
