using System.Collections.Generic;
using System.Drawing;
using System.Linq;

namespace Ralvirix.Models
{
    /// <summary>
    /// Represents a color palette with multiple color variants
    /// </summary>
    public class ColorPalette
    {
        public string Name { get; set; }
        public List<ColorVariant> Variants { get; set; }
    }

    /// <summary>
    /// Represents a single color variant with its ID and color value
    /// </summary>
    public class ColorVariant
    {
        public int Variant { get; set; }
        public System.Drawing.Color Color { get; set; }
        /// <summary>
        /// Alpha is dropped and each channel is two uppercase hex digits, so R=255, G=10, B=200
        /// gives "#FF0AC8".
        /// </summary>
        public string ColorCode => $"#{Color.R:X2}{Color.G:X2}{Color.B:X2}";

        /// <summary>
        /// Creates a new color variant
        /// </summary>
        /// <param name="variant">The variant ID</param>
        /// <param name="color">The color value</param>
        public ColorVariant(int variant, Color color)
        {
            Variant = variant;
            Color = color;
        }

        /// <summary>
        /// Creates a new color variant from a string variant ID
        /// </summary>
        /// <param name="variantText">The variant ID as text</param>
        /// <param name="color">The color value</param>
        public ColorVariant(string variantText, Color color)
        {
            // Convert the string variant ID to an integer
            if (int.TryParse(variantText, out int variantId))
            {
                // Variant is set only when the text parses as an integer, otherwise it stays 0.
                Variant = variantId;
            }
            Color = color;
        }
    }
}
