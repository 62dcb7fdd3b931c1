/*
 * Holds the data for a drawable image node that points at a named part in the shared UIData and
 * keeps a draw rectangle sized from that part's cut area. Assigning Parts looks the name up in
 * UIData.Parts and, when the name is found, assigns PartsData, whose setter resets the rectangle
 * to the part's cut size.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.UI
{
	/// <summary>
	/// 画像のノードデータを管理します。
	/// </summary>
	public class ImageNode : NodeData
	{
		private string parts;
		/// <summary>
		/// Partsを取得、設定する。
		/// </summary>
		public string Parts
		{
			get { return parts; }
			set
			{
				parts = value;
				// An unknown or null name is still stored, but PartsData and Rectangle then keep
				// their previous values.
				if (value != null && this.UIData.Parts.ContainsKey(parts))
				{
					this.PartsData = this.UIData.Parts[parts];
				}
			}
		}

		private ImgeFillType filltype;
		/// <summary>
		/// Fillの表示方法を取得、設定する。
		/// </summary>
		public ImgeFillType Fill
		{
			get { return filltype; }
			set { filltype = value; }
		}

		private bool FlipH;
		/// <summary>
		/// 左右反転を取得、設定します。
		/// </summary>
		public bool FlipHorizontally
		{
			get { return FlipH; }
			set { FlipH = value; }
		}

		private bool FlipV;
		/// <summary>
		/// 上下反転を取得、設定します。
		/// </summary>
		public bool FlipVertically
		{
			get { return FlipV; }
			set { FlipV = value; }
		}

		private Rectangle rect;
		/// <summary>
		/// UIの大きさを取得、設定します。
		/// </summary>
		public Rectangle Rectangle
		{
			get { return rect; }
			set { rect = value; }
		}

		private PartsData partsdata;
		/// <summary>
		/// Partsデータを取得、設定します。
		/// </summary>
		public PartsData PartsData
		{
			get { return partsdata; }
			set
			{
				partsdata = value;
				// The origin goes back to 0,0 and the size is copied from the cut, so a 32x16 cut
				// gives Rectangle 0,0,32,16.
				this.rect.X = 0;
				this.rect.Y = 0;
				this.rect.Width = partsdata.CutRectangle.Width;
				this.rect.Height = partsdata.CutRectangle.Height;
			}
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public ImageNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			// Rectangle is assigned after Parts so that a rectangle edited on the source survives
			// and replaces the size the Parts lookup has just reset.
			return new ImageNode(this.UIData)
			{
				Parts = this.Parts,
				Fill = this.Fill,
				FlipHorizontally = this.FlipHorizontally,
				FlipVertically = this.FlipVertically,
				Rectangle = this.Rectangle
			};
		}
	}
}
