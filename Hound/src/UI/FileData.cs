using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.UI
{
	/// <summary>
	/// UIのファイル単位のデータを格納する構成するクラスです。
	/// </summary>
	public class Filedata
	{
		private Texture2D texture;
		/// <summary>
		/// テクスチャーを取得、設定する。
		/// </summary>
		public Texture2D Texture
		{
			get { return texture; }
			set { texture = value; }
		}

		/// <summary>
		/// This is the key used in UIData.Files. Changing it after AddFileData does not move the
		/// entry to a new key.
		/// </summary>
		private string asset;
		/// <summary>
		/// アセット名を取得、設定します。
		/// </summary>
		public string AssetName
		{
			get { return asset; }
			set { asset = value; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public Filedata()
		{
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="device">デバイス</param>
		/// <param name="filename">ファイル名</param>
		public Filedata(GraphicsDevice device, string filename)
		{
		}
	}
}
