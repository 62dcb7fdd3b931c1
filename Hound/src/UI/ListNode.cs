namespace Hound.UI
{
	/// <summary>
	/// リストのノードデータを管理します。
	/// </summary>
	public class ListNode : NodeData
	{
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">uidata</param>
		public ListNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			// ListNode has no fields of its own. The override keeps the copy's type as ListNode.
			ListNode newdata = new ListNode(this.UIData);
			return newdata;
		}
	}
}
