namespace Hound.UI
{
	/// <summary>
	/// NamedFrameの動作を制御に使うクラスです。
	/// </summary>
	public class NamedFrameData
	{
		/// <summary>
		/// The default is the literal name NamedFrame, so entries left unnamed share one name.
		/// </summary>
		private string name = "NamedFrame";
		/// <summary>
		/// 名前を取得、設定します。
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private int frame;
		/// <summary>
		/// 指定フレーム数を取得、設定します。
		/// </summary>
		public int Frame
		{
			get { return frame; }
			set { frame = value; }
		}

		private NamedFrameType command;
		/// <summary>
		/// コマンドを取得、設定します。
		/// </summary>
		public NamedFrameType Command
		{
			get { return command; }
			set { command = value; }
		}

		/// <summary>
		/// This is a name string that is not resolved here. Nothing checks that it matches an
		/// entry.
		/// </summary>
		private string jumpframe;
		/// <summary>
		/// ジャンプターゲットを取得、設定します。
		/// </summary>
		public string JumpFrame
		{
			get { return jumpframe; }
			set { jumpframe = value; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public NamedFrameData()
		{
		}
	}
}
