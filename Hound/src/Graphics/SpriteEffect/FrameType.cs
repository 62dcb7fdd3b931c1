using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Graphics.SpriteEffect
{
	/// <summary>フレームのタイプ（部品で表現するか発射器で表現するか）</summary>
	public enum FrameType
	{
		/// <summary>通常パーツ</summary>
		Parts=0,
		/// <summary>発射</summary>
		Particle=1,
	}
}
