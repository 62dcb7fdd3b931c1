using Hound;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Abi_2_Library.Visualizer
{
    /// <summary>
    /// Holds one named parameter, a group and an argument name, with a separate field for each
    /// value type it may carry. The record itself does not say which field is in use.
    /// </summary>
    public class VisualizerParamRecord
    {
        public string group;
        public string argument;

        public string string_value;
        public bool bool_value;
        public int int_value;
        public float float_value;
        public Point point_value;
        public Vector2 vector2_value;
        public Vector3 vector3_value;
        public Rectangle rect_value;
        public Color color_value;
    }
}
