/*
 * Describes a part: a named cut rectangle inside one texture file of the shared UIData. Setting
 * Name registers the part in UIData.Parts under that name, and GetTexture resolves File through
 * UIData.Files.
 */
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.UI
{
	/// <summary>
	/// UIのパーツデータを管理します。
	/// </summary>
	public class PartsData
	{
		private UIData uidata;
		/// <summary>
		/// UIデータを取得。
		/// </summary>
		public UIData UIData
		{
			get { return uidata; }
		}

		private string partname;
		/// <summary>
		/// パーツ名を取得、設定します。
		/// </summary>
		public string Name
		{
			get { return partname; }
			set
			{
				if (value != null)
				{
					// Renaming removes the old key first, so renaming from a to b leaves only b. A
					// null name is ignored, and an existing part under the new name is replaced.
					if (partname != null && uidata.Parts.ContainsKey(partname))
					{
						uidata.Parts.Remove(partname);
					}

					partname = value;
					uidata.Parts[partname] = this;
				}
			}
		}

		private Rectangle cutrect;
		/// <summary>
		/// 切り抜き範囲を取得、設定する。
		/// </summary>
		public Rectangle CutRectangle
		{
			get { return cutrect; }
			set { cutrect = value; }
		}

		private string filedata;
		/// <summary>
		/// 元ファイル名を取得、設定します。
		/// </summary>
		public string File
		{
			get { return filedata; }
			set
			{
				// Only names already in UIData.Files are accepted; any other value leaves the old
				// one in place.
				if (value != null && uidata.Files.ContainsKey(value))
				{
					filedata = value;
				}
			}
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public PartsData(UIData data)
		{
			this.uidata = data;
		}
		/// <summary>
		/// テクスチャーを取得します。
		/// </summary>
		/// <returns>テクスチャー</returns>
		public Texture2D GetTexture()
		{
			if (filedata != null && uidata.Files.ContainsKey(filedata))
			{
				return uidata.Files[filedata].Texture;
			}
			// Null when File was never set or when that file has since been removed from
			// UIData.Files.
			return null;
		}
	}
}
