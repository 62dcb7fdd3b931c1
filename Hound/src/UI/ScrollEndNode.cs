namespace Hound.UI
{
	/// <summary>
	/// スクロールの終端位置を管理するノードです。
	/// </summary>
	public class ScrollEndNode : NodeData
	{
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public ScrollEndNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			// ScrollEndNode has no fields of its own. The override keeps the copy's type as
			// ScrollEndNode.
			ScrollEndNode newdata = new ScrollEndNode(this.UIData);
			return newdata;
		}
	}
}
