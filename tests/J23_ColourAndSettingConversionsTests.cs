/*
 * Checks colour-space and text conversions: HSVColor must round-trip RGBA values through hue,
 * saturation and value, and StringConverter must turn comma-separated text into colours,
 * rectangles and vectors. The tests pin edge cases such as hue wrap-around, greys and black, short
 * or long field lists, null and empty input, and parsing under a culture whose decimal mark is a
 * comma.
 */
using System;
using System.Globalization;
using Abi_2_Library.Graphics;
using Abi_2_Library.Utility;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J23_ColourAndSettingConversionsTests
    {
        [Fact]
        public void J23_ColourAndSettingConversions()
        {
            HSVColor green = new HSVColor(new Color(0, 255, 0, 255));
            // Pure green sits a third of the way round the hue circle, checked to four decimal
            // places.
            Assert.Equal(1f / 3f, green.H, 4);
            Assert.Equal(1f, green.S);
            Assert.Equal(new Color(0, 255, 0, 255), green.ToRgba());

            Assert.Equal(new Color(10, 20, 30, 40), StringConverter.ToColor("10,20,30,40"));
            Assert.Equal(new Rectangle(1, 2, 3, 4), StringConverter.ToRect("1,2,3,4"));
            Assert.Equal(new Vector2(1.5f, 2f), StringConverter.ToVector2("1.5,2"));
            Assert.Equal(new Vector3(1f, 2f, 3f), StringConverter.ToVector3("1,2,3"));
        }

        [Fact]
        public void HsvCoversEverySectorAndTheGreyAndBlackCases()
        {
            // Pure and mixed hues from around the circle; the last is half transparent, so the
            // round trip must also keep alpha.
            Color[] colours =
            {
                new Color(255, 0, 0, 255), new Color(255, 255, 0, 255), new Color(0, 255, 255, 255),
                new Color(0, 0, 255, 255), new Color(255, 0, 255, 255), new Color(255, 128, 0, 128),
            };
            foreach (Color colour in colours)
            {
                Assert.Equal(colour, new HSVColor(colour).ToRgba());
            }
            // Magenta's hue wraps from -1/6 to 5/6.
            Assert.Equal(5f / 6f, new HSVColor(new Color(255, 0, 255, 255)).H, 4);

            HSVColor black = new HSVColor(new Color(0, 0, 0, 255));
            Assert.Equal(0f, black.H);
            Assert.Equal(0f, black.V);
            // The arguments are hue, saturation, value and alpha; with saturation 0 every channel
            // takes the value, so 128/255 gives 128.
            Assert.Equal(new Color(128, 128, 128, 255), new HSVColor(0f, 0f, 128f / 255f, 1f).ToRgba());
            // Hue 1 wraps to red; a grey has hue 0, so raising its saturation tints it red.
            Assert.Equal(new Color(255, 0, 0, 255), new HSVColor(1f, 1f, 1f, 1f).ToRgba());
            HSVColor grey = new HSVColor(new Color(128, 128, 128, 255));
            Assert.Equal(0f, grey.H);
            grey.S = 0.5f;
            // Worked: V is 128/255 and hue 0 lies in the red sector, so red stays 128 while green
            // and blue fall to 128 × (1 − 0.5) = 64.
            Assert.Equal(new Color(128, 64, 64, 255), grey.ToRgba());
            // A hue outside the six sectors gives transparent black.
            Assert.Equal(new Color(0, 0, 0, 0), new HSVColor(-0.5f, 1f, 1f, 1f).ToRgba());
        }

        [Fact]
        public void ConvertersFillMissingFieldsWithZeroAndIgnoreExtras()
        {
            // 300 comes back as 44, so channels wrap modulo 256; the missing blue and alpha fields
            // read as 0.
            Assert.Equal(new Color(300 - 256, 2, 0, 0), StringConverter.ToColor("300,2"));
            Assert.Equal(new Rectangle(1, 2, 3, 4), StringConverter.ToRect("1,2,3,4,5"));
            Assert.Equal(new Vector2(1.5f, 0f), StringConverter.ToVector2("1.5"));
            // A null string gives zeros, while an empty one throws FormatException.
            Assert.Equal(Vector3.Zero, StringConverter.ToVector3(null));
            Assert.Throws<FormatException>(() => StringConverter.ToRect(""));

            // Decimals read with a point where the culture writes a comma.
            CultureInfo previous = CultureInfo.CurrentCulture;
            // The clone of the invariant culture swaps the decimal and group marks, so a
            // culture-sensitive parse would misread 1.5.
            CultureInfo comma = (CultureInfo)CultureInfo.InvariantCulture.Clone();
            comma.NumberFormat.NumberDecimalSeparator = ",";
            comma.NumberFormat.NumberGroupSeparator = ".";
            CultureInfo.CurrentCulture = comma;
            try
            {
                Assert.Equal(new Vector2(1.5f, 2f), StringConverter.ToVector2("1.5,2"));
            }
            finally
            {
                // Restored in finally so that a failed assertion does not leave the culture
                // changed for later tests.
                CultureInfo.CurrentCulture = previous;
            }
        }
    }
}
