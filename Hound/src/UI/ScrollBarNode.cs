namespace Hound.UI
{
	/// <summary>
	/// スクロールバーのノードを管理します。
	/// </summary>
	public class ScrollBarNode : NodeData
	{
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public ScrollBarNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			// ScrollBarNode has no fields of its own. The override keeps the copy's type as
			// ScrollBarNode.
			ScrollBarNode newdata = new ScrollBarNode(this.UIData);
			return newdata;
		}
	}
}
