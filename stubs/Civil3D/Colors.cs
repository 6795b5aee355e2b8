// Stand-in for AutoCAD's colors (Autodesk.AutoCAD.Colors).
namespace Autodesk.AutoCAD.Colors
{
    public class Color
    {
        private Color(System.Drawing.Color color)
        {
            ColorValue = color;
        }

        public System.Drawing.Color ColorValue { get; }

        public static Color FromColor(System.Drawing.Color color) => new Color(color);
    }
}
