namespace Hound.UI
{
	/// <summary>UI上での挙動を決める列挙体</summary>
	public enum ButtonNodeType
	{
		/// <summary>なし</summary>
		None=0,
		/// <summary>ナビゲーション</summary>
		Navigation,
		/// <summary>戻る</summary>
		Back,
		/// <summary>チェック</summary>
		Check,
	}
}
