using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Abi_2_Library.Graphics
{
	/// <summary>
	/// スキニングデータ
	/// </summary>
	public class SkinAttachData
	{
		/// <summary>
		/// ボーンインデックス
		/// </summary>
		public int index;
		/// <summary>
		/// 逆バインド行列
		/// </summary>
		public Matrix inverseBindPose;
	}
}
