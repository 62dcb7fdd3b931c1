using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Graphics.Sprite
{
	/// <summary>
	/// 名前付きフレームのタイプ
	/// </summary>
	public enum NamedFrameType
	{
		/// <summary>再生開始</summary>
		Play=0,
		/// <summary>停止開始</summary>
		Stop=1,
		/// <summary>指定時間ジャンプ</summary>
		Jump=2,
		/// <summary>指定時間ジャンプして再生開始</summary>
		JumpAndPlay=3,
		/// <summary>指定時間ジャンプして停止開始</summary>
		JumpAndStop = 4,
	} // enum NamedFrameType

    /// <summary>
    /// キーフレームコントローラーのキーフレーム作動時アラーム
    /// </summary>
    public delegate void KeyFrameEventHandler(object sender, int time);

    /// <summary>ポストエフェクト</summary>
	public delegate void PostEffectHandler(SpriteBatch sprite, Texture2D target, GameTime gametime);
} // namespace Hound.Graphics.Sprite
