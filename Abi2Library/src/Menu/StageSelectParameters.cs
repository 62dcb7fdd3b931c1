using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Graphics;

namespace Abi_2_Library.Menu
{
	/// <summary>
	/// Stage select menu settings. Sound fields hold names. Each Src rectangle is a texture region,
	/// and the matching Dst vector is where it is drawn.
	/// </summary>
	public class StageSelectParameters
	{
		/// <summary>
		/// メニューBGM
		/// </summary>
		public string BGM{ get; set; }

		/// <summary>
		/// プロフィールを開く時のジャケットのロールの音
		/// </summary>
		public string SE_JacketRoll{ get; set; }
		/// <summary>
		/// Sound played when the profile window opens.
		/// </summary>
		public string SE_ProfileOpen{ get; set; }
		/// <summary>
		/// プロフィール消えるとき
		/// </summary>
		public string SE_ProfileClose{ get; set; }
		/// <summary>
		/// 難易度切り替え時
		/// </summary>
		public string SE_MusicaLevel{ get; set; }
		/// <summary>
		/// 決定時
		/// </summary>
		public string SE_Decide{ get; set; }
		/// <summary>
		/// キャンセル
		/// </summary>
		public string SE_Cancel{ get; set; }
        /// <summary>
        /// クリアしてない時
        /// </summary>
        public string SE_NotSelect { get; set; }

		/// <summary>
		/// シーン名
		/// </summary>
		public Rectangle SceneNameSrc{ get; set; }
		/// <summary>
		/// Draw position for the scene name region above.
		/// </summary>
		public Vector2 SceneNameDst{ get; set; }

		/// <summary>
		/// プロフィールウィンドウ
		/// </summary>
		public Rectangle ProfileWindowSrc{ get; set; }
		public Vector2 ProfileWindowDst{ get; set; }

		/// <summary>
		/// プロフィールウィンドウ上下のキャプション
		/// </summary>
		public Rectangle ProfileCaptionSrc{ get; set; }
		public Vector2 ProfileCaptionDst{ get; set; }

		/// <summary>
		/// プロフィールメッセージの表示領域
		/// </summary>
		public Rectangle PrifileMsgRect{ get; set; }

		/// <summary>
		/// 難易度テクスチャ
		/// </summary>
		public List<Rectangle> MusicaLevelSrc{ get; set; }
		public Vector2 MusicaLevelDst{ get; set; }

		/// <summary>
		/// 難易度表示のカーソル
		/// </summary>
		public List<Rectangle> MusicaLevelCurSrc{ get; set; }
		/// <summary>
		/// Cursor sources and positions are kept in separate lists of their own lengths.
		/// </summary>
		public List<Vector2> MusicaLevelCurDst{ get; set; }

		/// <summary>
		/// ジャケットカーソル
		/// </summary>
		public List<Rectangle> JacketCurSrc{ get; set; }
		public List<Vector2> JacketCurDst{ get; set; }

		/// <summary>
		/// Time the profile window stays visible. The unit is left to the code that reads it.
		/// </summary>
		public float ProfileWindowVisibleTime{ get; set; }

        /// <summary>
        /// 表示するMUSICAの名前
        /// </summary>
        public List<string> AppearMusicaLabel { get; set; }

        /// <summary>
        /// Colours are held as a list, one entry per use chosen by the reader.
        /// </summary>
        public List<Color> BaseColor { get; set; }

        // 階級判定の座標
        public List<Rectangle> RankSrc { get; set; }
        public Vector2 RankDst { get; set; }
    }
}
