/*
 * Holds the data for a node that draws localized text: a draw color, a box size and row and column
 * arrangement values, added on top of the common NodeData fields.
 */
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Hound.UI
{
	/// <summary>
	/// ローカライズされたテキストのノードを管理します。
	/// </summary>
	public class LocalizedTextNode : NodeData
	{

		/// <summary>
		/// Starts as opaque white; unlike the KeyFrameData color, it has no Use flag.
		/// </summary>
		private Microsoft.Xna.Framework.Graphics.Color color = Microsoft.Xna.Framework.Graphics.Color.White;
		/// <summary>
		/// UIの描画色を取得、設定する。
		/// </summary>
		public Microsoft.Xna.Framework.Graphics.Color Color
		{
			get { return color; }
			set { color = value; }
		}

		private Vector2 size;
		/// <summary>
		/// Rectのサイズを取得、設定する。
		/// </summary>
		public Vector2 Size
		{
			get { return size; }
			set { size = value; }
		}

		private UIRowArrangementType rowtype;
		/// <summary>
		/// 描画の配置を取得、設定する。
		/// </summary>
		public UIRowArrangementType RowArrangement
		{
			get { return rowtype; }
			set { rowtype = value; }
		}

		private UIColumnArrangementType columntype;
		/// <summary>
		/// 描画の配置を取得、設定する。
		/// </summary>
		public UIColumnArrangementType ColumnArrangement
		{
			get { return columntype; }
			set { columntype = value; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public LocalizedTextNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			// Copies only these four properties; NodeData.Clone then copies the shared fields and
			// clones the child nodes onto this new instance.
			return new LocalizedTextNode(this.UIData)
			{
				Color = this.Color,
				Size = this.Size,
				RowArrangement = this.RowArrangement,
				ColumnArrangement = this.ColumnArrangement
			};
		}
	}
}
