namespace Hound.UI
{
	/// <summary>
	/// プログレスバーのノードを管理します。
	/// </summary>
	public class ProgressBarNode : SkinNode
	{
		private bool maxblink;
		/// <summary>
		/// MaxBlinkを取得、設定する。
		/// </summary>
		public bool MaxBlink
		{
			get { return maxblink; }
			set { maxblink = value; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public ProgressBarNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			// Skins is assigned again so the copy looks its SkinsData up in UIData.
			return new ProgressBarNode(this.UIData) { MaxBlink = this.MaxBlink, Skins = this.Skins };
		}
	}
}
