namespace Hound.UI
{
	/// <summary>
	/// セレクトボックスのノードを管理します。
	/// </summary>
	public class SelectBoxNode : NodeData
	{
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public SelectBoxNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			// SelectBoxNode has no fields of its own. The override keeps the copy's type as
			// SelectBoxNode.
			SelectBoxNode newdata = new SelectBoxNode(this.UIData);
			return newdata;
		}
	}
}
