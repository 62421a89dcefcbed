/*
 * Holds a color string, such as a name or #RRGGBB, and converts it with ColorTranslator.FromHtml
 * each time GetColor is called.
 */
using System.Drawing;

namespace Just.Drawing
{
    /// <summary>
    /// 由颜色名或#RRGGBB得到颜色
    /// </summary>
    public class JcColor
    {
        private string sColor;

        public JcColor(string color)
        {
            sColor = color;
        }

        public Color GetColor()
        {
            return ColorTranslator.FromHtml(sColor);
        }
    }
}
