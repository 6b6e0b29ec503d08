/*
 * A shared palette of MonoGame colours that drawing code refers to by name instead of repeating
 * channel values. Each member is a public static field that is not readonly, so an assignment
 * anywhere replaces that colour for every later reader in the process. The initializers run once,
 * in declaration order, when the class is first used.
 */
using Microsoft.Xna.Framework;

namespace DorleZa.Shared.Helpers {
    public static class ColorPaletteHelper {
        /// <summary>
        /// Each entry uses the three-int Color constructor, so the channels are red, green and blue
        /// from 0 to 255, and alpha is always fully opaque at 255.
        /// </summary>
        public static Color Gray40 = new Color(99, 102, 99);
        public static Color Gray47 = new Color(125, 120, 117);
        public static Color Gray55 = new Color(149, 147, 137);

        public static Color OrangeLight = new Color(242, 184, 136);
        public static Color Orange = new Color(235, 150, 97);

        public static Color Red = new Color(181, 89, 69);
        public static Color BrightRed = new Color(181, 71, 51);
        public static Color RedDark = new Color(115, 76, 68);
        public static Color BlackRed = new Color(61, 51, 51);
        public static Color PurpleDark = new Color(89, 62, 71);
        public static Color RedGray = new Color(122, 88, 89);
        public static Color Brown = new Color(165, 120, 85);

        public static Color Gold = new Color(222, 159, 71);

        public static Color Yellow = new Color(253, 209, 121);
        public static Color WhiteOrange = new Color(254, 225, 184);
        public static Color YellowLightGray = new Color(242, 198, 146);

        public static Color GreenWarm = new Color(166, 176, 79);
        public static Color Green = new Color(129, 148, 71);
        public static Color GreenDark = new Color(47, 77, 47);
        public static Color GrayDarkGreen = new Color(84, 103, 86);
        public static Color GreenLightBlue = new Color(137, 164, 119);
        public static Color BlueLightGray = new Color(164, 197, 175);
        public static Color BlueLightTurquoise = new Color(202, 230, 217);
        /// <summary>
        /// This is a palette entry with its own tint and differs from Color.White, which is 255 on
        /// every channel.
        /// </summary>
        public static Color White = new Color(241, 246, 240);

        public static Color Gray84 = new Color(213, 214, 219);
        public static Color Gray76Blue = new Color(187, 195, 208);
        public static Color BlueLight = new Color(150, 169, 193);
        public static Color Blue = new Color(108, 129, 161);
        public static Color BlueDark = new Color(64, 82, 115);
        public static Color Gray22 = new Color(48, 56, 67);
        public static Color BlackBlue = new Color(20, 35, 58);
        public static Color YellowBrown = new Color(181, 149, 87);
        public static Color DarkGrassGreen = new Color(60, 103, 59);
    }
}
