using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Abi_2_Library.Graphics
{
    /// <summary>
    /// Hue, saturation and value each run from 0 to 1, and hue wraps around, so red is 0 and green
    /// is 1/3.
    /// </summary>
    public struct HSVColor
	{
		float h, s, v, a;
		private const float DIV = 1.0f / 6.0f;

		public float H { get { return h; } set { h = value; } }
		public float S { get { return s; } set { s = value; } }
		public float V { get { return v; } set { v = value; } }
		public float A { get { return a; } set { a = value; } }

		public HSVColor(float h, float s, float v, float a) { this.h = h; this.s = s; this.v = v; this.a = a; }

		// rgbからhsvへの変換
		public HSVColor(Color rgba)
		{
			Vector4 v4 = rgba.ToVector4();
			float max = Math.Max(v4.X, v4.Y);
			max = Math.Max(max, v4.Z);
			float min = Math.Min(v4.X, v4.Y);
			min = Math.Min(min, v4.Z);
			// For black, all components are set to zero, which avoids dividing by max.
			if (max > 0.0f)
			{
				if (max == v4.X)
				{
					// Red as max: pure magenta (1,0,1) gives a negative hue here, which the wrap
					// below turns into 5/6. A grey, whose max is also its min, comes here too and
					// gets hue 0.
					h = max > min ? DIV * (v4.Y - v4.Z) / (max - min) + 0.0f : 0.0f;
				}
				else if (max == v4.Y)
				{
					h = DIV * (v4.Z - v4.X) / (max - min) + 1.0f / 3.0f;
				}
				else
				{
					h = DIV * (v4.X - v4.Y) / (max - min) + 2.0f / 3.0f;
				}
				if (h < 0.0f) h++;
				s = (max - min) / max;
				v = max;
			}
			else
			{
				h = 0.0f;
				s = 0.0f;
				v = 0.0f;
			}
			a = v4.W;
		}

		// hsvからrgbへの変換
		public Color ToRgba()
		{
			if (s > 0.0f)
			{
				// Picks one of six hue sectors, 0 to 5, and f is the fraction within it. For h = 0.5,
				// h / DIV is 3, so Hi is 3 and f is 0; h = 1 wraps to sector 0.
				int Hi = (int)(h / DIV) % 6;
				float f = (h / DIV - (int)(h / DIV));
				float a2 = v * (1.0f - s);
				float b = v * (1.0f - f * s);
				float c = v * (1.0f - (1.0f - f) * s);
				switch (Hi)
				{
					case 0:
						return new Color(v, c, a2, a);
					case 1:
						return new Color(b, v, a2, a);
					case 2:
						return new Color(a2, v, c, a);
					case 3:
						return new Color(a2, b, v, a);
					case 4:
						return new Color(c, a2, v, a);
					case 5:
						return new Color(v, a2, b, a);
				}
			}
			else
			{
				return new Color(v, v, v, a);
			}
			// Reached only when Hi is outside 0 to 5, for example when h is negative, and gives a
			// transparent black.
			return new Color();
		}
    }
}
