namespace Hound.UI
{
	/// <summary>
	/// ImagePresenterのノードを管理します。
	/// </summary>
	public class ImagePresenterNode : ImageNode
	{
		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public ImagePresenterNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			// This repeats ImageNode's copy so the result is an ImagePresenterNode. Rectangle
			// again has to follow Parts.
			return new ImagePresenterNode(this.UIData)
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
