using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Runtime.InteropServices;

namespace Hound.Graphics.Sprite
{
	/// <summary>
	/// 補間タイプ
	/// </summary>
	public enum InterpolationType
	{
		/// <summary>none</summary>
		None = 0,
		/// <summary>リニア補間</summary>
		Liner = 1,
		/// <summary>エルミート曲線(経由点も存在するため、ベジェ曲線)補間</summary>
		Spline = 2,
	} // public enum InterpolationType


	/// <summary>
	/// キーフレームコントローラのキーフレームコマンド
	/// </summary>
	[StructLayoutAttribute(LayoutKind.Explicit)]
	public struct KeyFrameCommand
	{
		/// <summary>
		/// キーフレームコマンドのタイプ
		/// </summary>
		[FieldOffset(0)]
		public KeyFrameCommandType Type;

		/// <summary>
		/// Type==KeyFrameCommandType:Position
		/// </summary>
		[FieldOffset(4)]
		public Vector2 Position;

		/// <summary>
		/// Type==KeyFrameCommandType:Angle
		/// </summary>
		[FieldOffset(4)]
		public Single Angle;

		/// <summary>
		/// Type==KeyFrameCommandType:Scale
		/// </summary>
		[FieldOffset(4)]
		public Vector2 Scale;

		/// <summary>
		/// Type==KeyFrameCommandType:Origin
		/// </summary>
		[FieldOffset(4)]
		public Vector2 Origin;

		/// <summary>
		/// Type==KeyFrameCommandType:Alpha
		/// </summary>
		[FieldOffset(4)]
		public Single Alpha;

		/// <summary>
		/// Type==KeyFrameCommandType:Color
		/// </summary>
		[FieldOffset(4)]
		public Color Color;

		/// <summary>
		/// Type==KeyFrameCommandType:Visible
		/// </summary>
		[FieldOffset(4)]
		public bool Visible;

		/// <summary>
		/// Type==KeyFrameCommandType:Enable
		/// </summary>
		[FieldOffset(4)]
		public bool Enable;

		/// <summary>
		/// Type==KeyFrameCommandType:Priority
		/// </summary>
		[FieldOffset(4)]
		public Single Priority;

		/// <summary>
		/// Type==KeyFrameCommandType:Rectangle
		/// </summary>
		[FieldOffset(4)]
		public Rectangle Rectangle;
	} // public struct KeyFrameCommand


	/// <summary>
	/// キーフレームコマンドのタイプ
	/// </summary>
	public enum KeyFrameCommandType
	{
		/// <summary>Type==KeyFrameCommandType:Position時</summary>
		Position = 0,

		/// <summary>Type==KeyFrameCommandType:Angle時</summary>
		Angle = 1,

		/// <summary>Type==KeyFrameCommandType:Scale時</summary>
		Scale = 2,

		/// <summary>Type==KeyFrameCommandType:Origin時</summary>
		Origin = 3,

		/// <summary>Type==KeyFrameCommandType:Alpha時</summary>
		Alpha = 4,

		/// <summary>Type==KeyFrameCommandType:Color時</summary>
		Color = 5,

		/// <summary>Type==KeyFrameCommandType:Visible時</summary>
		Visible = 6,

		/// <summary>Type==KeyFrameCommandType:Enable時</summary>
		Enable = 7,

		/// <summary>Type==KeyFrameCommandType:Priority時</summary>
		Priority = 8,

		/// <summary>Type==KeyFrameCommandType:Rectangle時</summary>
		Rectangle = 9,

		/// <summary>Type==KeyFrameCommandType:Event時</summary>
		Event = 10,
	} // public enum KeyFrameCommandType
} // namespace Hound.Graphics.Sprite
