namespace Hound.UI
{
	/// <summary>表示のリサイズタイプ引き延ばすか、指定した座標に矩形決め打ちで入れるか。</summary>
	public enum ImgeFillType
	{
		/// <summary>元のサイズのまま決めた座標に入れる</summary>
		None,
		/// <summary>決めた座標まで引き伸ばす</summary>
		Fit,
	}
}
