/*
 * Describes one key frame of a timeline: a time, an interpolation mode and a set of node values,
 * each paired with a Use flag. A setter raises its flag only when the new value differs from the
 * matching value in the shared Default instance, so a frame records which properties it actually
 * overrides. Time and InterpolationType have no flag, and Color is checked against opaque white
 * instead of Default.
 */
namespace Hound.UI
{
	/// <summary>
	/// TimeLineのキーフレームを管理するクラスです。
	/// </summary>
	public class KeyFrameData
	{
		/// <summary>
		/// Built from the field initializers alone, so every Use flag on it stays false; it is one
		/// shared mutable instance, and changing its values changes what every later setter counts
		/// as the default.
		/// </summary>
		private static KeyFrameData def = new KeyFrameData();
		/// <summary>
		/// デフォルト値を管理する。
		/// </summary>
		public static KeyFrameData Default
		{
			get { return def; }
		}

		private float alpha = 1.0f;
		/// <summary>
		/// 透過を取得、設定します。
		/// </summary>
		public float Alpha
		{
			get { return alpha; }
			set
			{

				// The comparison is exact float equality: 1.0 clears UseAlpha, while 0.5 or even
				// 0.9999 sets it, and setting 1.0 again after 0.5 clears the flag.
				if (value != def.Alpha)
				{
					usealpha = true;
				}
				else
				{
					usealpha = false;
				}

				alpha = value;
			}
		}

		/// <summary>
		/// Stored as given, with no Use flag.
		/// </summary>
		private InterpolationType interpolation;
		/// <summary>
		/// 補間方法を取得、設定します。
		/// </summary>
		public InterpolationType InterpolationType
		{
			get { return interpolation; }
			set { interpolation = value; }
		}

		/// <summary>
		/// Time has no Use flag; every frame carries its own.
		/// </summary>
		private int time;
		/// <summary>
		/// Timeを取得、設定する。
		/// </summary>
		public int Time
		{
			get { return time; }
			set { time = value; }
		}

		private float nodevalue;
		/// <summary>
		/// ノード値を取得、設定する。
		/// </summary>
		public float Value
		{
			get { return nodevalue; }
			set
			{

				// The default Value is 0, so any nonzero value marks the frame as overriding it.
				if (value != def.Value)
				{
					usevalue = true;
				}
				else
				{
					usevalue = false;
				}

				nodevalue = value;
			}
		}

		private bool usevalue;
		/// <summary>
		/// Valueを使うかどうかを取得する。
		/// </summary>
		public bool UseValue
		{
			get { return usevalue; }
		}

		private Microsoft.Xna.Framework.Vector2 position = Microsoft.Xna.Framework.Vector2.Zero;
		/// <summary>
		/// UIのスクリーン座標を取得、設定します。
		/// </summary>
		public Microsoft.Xna.Framework.Vector2 Position
		{
			get { return position; }
			set
			{

				// Vector2 equality compares both components; the default is Vector2.Zero, so (0,5)
				// sets UsePosition.
				if (value != def.Position)
				{
					useposition = true;
				}
				else
				{
					useposition = false;
				}

				position = value;
			}
		}

		private float angle;
		/// <summary>
		/// Angleを取得、設定する。
		/// </summary>
		public float Angle
		{
			get { return angle; }
			set
			{

				if (value != def.Angle)
				{
					useangle = true;
				}
				else
				{
					useangle = false;
				}

				angle = value;
			}
		}

		private Microsoft.Xna.Framework.Vector2 scale = new Microsoft.Xna.Framework.Vector2(1f, 1f);
		/// <summary>
		/// スケールを取得、設定します。
		/// </summary>
		public Microsoft.Xna.Framework.Vector2 Scale
		{
			get { return scale; }
			set
			{

				// The default Scale is (1,1): (2,1) sets UseScale and (1,1) clears it.
				if (value != def.Scale)
				{
					usescale = true;
				}
				else
				{
					usescale = false;
				}

				scale = value;
			}
		}

		private Microsoft.Xna.Framework.Vector2 origin = Microsoft.Xna.Framework.Vector2.Zero;
		/// <summary>
		/// Originを取得、設定する。
		/// </summary>
		public Microsoft.Xna.Framework.Vector2 Origin
		{
			get { return origin; }
			set
			{

				if (value != def.Origin)
				{
					useorigin = true;
				}
				else
				{
					useorigin = false;
				}

				origin = value;
			}
		}

		private bool useposition;
		/// <summary>
		/// Positionを使うかどうかを取得する。
		/// </summary>
		public bool UsePosition
		{
			get { return useposition; }
		}

		private bool useangle;
		/// <summary>
		/// Angleを使うかどうかを取得する。
		/// </summary>
		public bool UseAngle
		{
			get { return useangle; }
		}

		private bool usescale;
		/// <summary>
		/// Scaleを使うかどうかを取得する。
		/// </summary>
		public bool UseScale
		{
			get { return usescale; }
		}

		private bool useorigin;
		/// <summary>
		/// Originを使うかどうかを取得する。
		/// </summary>
		public bool UseOrigin
		{
			get { return useorigin; }
		}

		private float priority;
		/// <summary>
		/// Priorityを取得、設定する。
		/// </summary>
		public float Priority
		{
			get { return priority; }
			set
			{

				if (value != def.Priority)
				{
					usepriority = true;
				}
				else
				{
					usepriority = false;
				}

				priority = value;
			}
		}

		private bool visible = true;
		/// <summary>
		/// UIの可視状態を取得、設定します。
		/// </summary>
		public bool Visible
		{
			get { return visible; }
			set
			{

				// Visible is true by default, so only false sets UseVisible.
				if (value != def.Visible)
				{
					usevisible = true;
				}
				else
				{
					usevisible = false;
				}

				visible = value;
			}
		}

		private bool enable = true;
		/// <summary>
		/// UIの有効状態を取得、設定します。
		/// </summary>
		public bool Enable
		{
			get { return enable; }
			set
			{

				// Enable also defaults to true, so only false raises UseEnable.
				if (value != def.Enable)
				{
					useenable = true;
				}
				else
				{
					useenable = false;
				}

				enable = value;
			}
		}

		private bool usepriority;
		/// <summary>
		/// Priorityを使うかどうかを取得する。
		/// </summary>
		public bool UsePriority
		{
			get { return usepriority; }
		}

		private bool usevisible;
		/// <summary>
		/// Visibleを使っているかを取得する。
		/// </summary>
		public bool UseVisible
		{
			get { return usevisible; }
		}

		private bool useenable;
		/// <summary>
		/// Enableを使っているかを取得する。
		/// </summary>
		public bool UseEnable
		{
			get { return useenable; }
		}

		private Microsoft.Xna.Framework.Graphics.Color color = Microsoft.Xna.Framework.Graphics.Color.White;
		/// <summary>
		/// UIの描画色を取得、設定する。
		/// </summary>
		public Microsoft.Xna.Framework.Graphics.Color Color
		{
			get { return color; }
			set
			{

				// Only exact opaque white (255,255,255,255) counts as unset; white with alpha 254
				// still raises UseColor.
				if (value.A == 255 && value.R == 255 && value.G == 255 && value.B == 255)
				{
					usecolor = false;
				}
				else
				{
					usecolor = true;
				}

				color = value;
			}
		}

		private bool usecolor;
		/// <summary>
		/// カラーを使うかどうかを取得する。
		/// </summary>
		public bool UseColor
		{
			get { return usecolor; }
		}

		private Microsoft.Xna.Framework.Rectangle rect = Microsoft.Xna.Framework.Rectangle.Empty;
		/// <summary>
		/// 大きさ設定を取得、設定する。
		/// </summary>
		public Microsoft.Xna.Framework.Rectangle Rectangle
		{
			get { return rect; }
			set
			{

				// The default is Rectangle.Empty, so a rectangle with any nonzero X, Y, Width or
				// Height raises UseSize.
				if (value != def.Rectangle)
				{
					usesize = true;
				}
				else
				{
					usesize = false;
				}

				rect = value;
			}
		}

		private bool usesize;
		/// <summary>
		/// 大きさの設定を使うかどうかを取得する。
		/// </summary>
		public bool UseSize
		{
			get { return usesize; }
		}

		private bool usealpha;
		/// <summary>
		/// 透過の設定を使っているかを取得します。
		/// </summary>
		public bool UseAlpha
		{
			get { return usealpha; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public KeyFrameData()
		{
		}
	}
}
