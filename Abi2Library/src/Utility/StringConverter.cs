/*
 * Turns comma-separated text into XNA colors, rectangles and vectors. Each public method gets a
 * fixed-length array from a private helper and copies its elements into the matching components in
 * order. Missing trailing fields therefore stay zero, extra fields are ignored, and a null string
 * gives an all-zero value.
 */
using Microsoft.Xna.Framework.Graphics;

namespace Abi_2_Library.Utility
{
    public class StringConverter
    {
        public static Color ToColor(string str)
        {
            // Example: "255,128,0" gives R 255, G 128 and B 0, with A left at 0 because the
            // unfilled slot stays zero.
            var value = GetCommaSplitInts(str, 4);
            Color ret = new Color();
            if (value.Length >= 1)
            {
                // The byte cast keeps only the low 8 bits in an unchecked context, so 256 becomes
                // 0 and -1 becomes 255.
                ret.R = (byte)value[0];
            }
            if (value.Length >= 2)
            {
                ret.G = (byte)value[1];
            }
            if (value.Length >= 3)
            {
                ret.B = (byte)value[2];
            }
            if (value.Length >= 4)
            {
                ret.A = (byte)value[3];
            }
            return ret;
        }

        public static Microsoft.Xna.Framework.Rectangle ToRect(string str)
        {
            // Fields map in X, Y, Width, Height order, so "10,20" gives a rectangle at 10,20 with
            // zero size.
            var value = GetCommaSplitInts(str, 4);
            var ret = new Microsoft.Xna.Framework.Rectangle();
            if (value.Length >= 1)
            {
                ret.X = value[0];
            }
            if (value.Length >= 2)
            {
                ret.Y = value[1];
            }
            if (value.Length >= 3)
            {
                ret.Width = value[2];
            }
            if (value.Length >= 4)
            {
                ret.Height = value[3];
            }
            return ret;
        }

        public static Microsoft.Xna.Framework.Vector2 ToVector2(string str)
        {
            // Example: "1.5" gives X 1.5 and Y 0; "1,2,3" ignores the 3.
            var value = GetCommaSplitFloat(str, 2);
            var ret = new Microsoft.Xna.Framework.Vector2();
            if (value.Length >= 1)
            {
                ret.X = value[0];
            }
            if (value.Length >= 2)
            {
                ret.Y = value[1];
            }
            return ret;
        }

        public static Microsoft.Xna.Framework.Vector3 ToVector3(string str)
        {
            var value = GetCommaSplitFloat(str, 3);
            var ret = new Microsoft.Xna.Framework.Vector3();
            if (value.Length >= 1)
            {
                ret.X = value[0];
            }
            if (value.Length >= 2)
            {
                ret.Y = value[1];
            }
            if (value.Length >= 3)
            {
                ret.Z = value[2];
            }
            return ret;
        }

        /// <summary>
        /// The result always has elementNum entries, with unparsed slots left at 0. int.Parse
        /// throws FormatException on a piece with no number, such as the middle piece of "1,,2".
        /// </summary>
        private static int[] GetCommaSplitInts(string str, int elementNum)
        {
            var ret = new int[elementNum];
            if (str != null)
            {
                var buf = str.Split(',');
                var validElem = buf.Length;
                if (validElem > elementNum)
                {
                    validElem = elementNum;
                }
                for (int i = 0; i < validElem; i++)
                {
                    ret[i] = int.Parse(buf[i]);
                }
            }
            return ret;
        }

        /// <summary>
        /// This uses the same trimming and zero-filling as the integer form, but parses with
        /// float.Parse.
        /// </summary>
        private static float[] GetCommaSplitFloat(string str, int elementNum)
        {
            var ret = new float[elementNum];
            if (str != null)
            {
                var buf = str.Split(',');
                var validElem = buf.Length;
                if (validElem > elementNum)
                {
                    validElem = elementNum;
                }
                for (int i = 0; i < validElem; i++)
                {
                    // Setting text always uses a decimal point, whatever the machine's locale.
                    ret[i] = float.Parse(buf[i], System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            return ret;
        }
    }
}
