namespace Hound.UI
{
	/// <summary>
	/// カウンターノードを管理します。
	/// </summary>
	public class CounterNode : SkinNode
	{
		/// <summary>
		/// The default is 2, and as a byte it can hold 0 to 255. ZeroSet is false by default.
		/// </summary>
		private byte digit = 2;
		/// <summary>
		/// Digitを取得、設定する。
		/// </summary>
		public byte Digit
		{
			get { return digit; }
			set { digit = value; }
		}

		private bool zero;
		/// <summary>
		/// ZeroSetを取得、設定する。
		/// </summary>
		public bool ZeroSet
		{
			get { return zero; }
			set { zero = value; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public CounterNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			return new CounterNode(this.UIData) { Digit = this.Digit, ZeroSet = this.ZeroSet };
		}
	}
}
