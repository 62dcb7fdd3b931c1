namespace Hound.UI
{
	/// <summary>
	/// パッドプレスに対応したボタンを管理します。
	/// </summary>
	public class ButtonNode : SkinNode
	{
		private ButtonNodeType buttontype;
		/// <summary>
		/// ボタンタイプを取得、設定します。
		/// </summary>
		public ButtonNodeType ButtonType
		{
			get { return buttontype; }
			set { buttontype = value; }
		}

		private PadPressType presstype;
		/// <summary>
		/// ボタンの入力タイプを取得、設定する。
		/// </summary>
		public PadPressType PressType
		{
			get { return presstype; }
			set { presstype = value; }
		}

		/// <summary>
		/// This is a scene name only. It is not checked against UIData.Scenes here.
		/// </summary>
		private string nextScene;
		/// <summary>
		/// 次のシーンを取得、設定します。
		/// </summary>
		public string NextScene
		{
			get { return nextScene; }
			set { nextScene = value; }
		}

		private bool stayvisible;
		/// <summary>
		/// 存在し続けるかを取得、設定します。
		/// </summary>
		public bool StayVisible
		{
			get { return stayvisible; }
			set { stayvisible = value; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public ButtonNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			return new ButtonNode(this.UIData) { ButtonType = this.ButtonType, PressType = this.PressType, NextScene = this.NextScene, StayVisible = this.StayVisible };
		}
	}
}
