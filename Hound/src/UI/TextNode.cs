using Microsoft.Xna.Framework.Graphics;

namespace Hound.UI
{
	/// <summary>
	/// テキストのノードを管理します。
	/// </summary>
	public class TextNode : NodeData
	{
		/// <summary>
		/// The default is opaque white. Unlike KeyFrameData.Color, there is no flag recording
		/// whether it was set.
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

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public TextNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			return new TextNode(this.UIData) { Color = this.Color };
		}
	}
}
