using Microsoft.Xna.Framework;

namespace Hound.UI
{
	/// <summary>
	/// カーソルを管理します。
	/// </summary>
	public class CursorNode : SkinNode
	{
		Vector2 offset;
		/// <summary>
		/// オフセットを取得、設定する。
		/// </summary>
		public Vector2 Offset
		{
			get { return offset; }
			set { offset = value; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public CursorNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			// Offset is a struct and copies by value. Assigning Skins makes the copy look its
			// SkinsData up again.
			return new CursorNode(this.UIData) { Offset = this.Offset, Skins = this.Skins };
		}
	}
}
