using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace Abi_2_Library.Graphics
{
	/// <summary>
	/// アニメーションデータ
	/// </summary>
	public class AnimationData
	{
		/// <summary>
		/// アニメーションデータ
		/// </summary>
		private IDictionary< string, AnimationClip > animationClipsValue;

		/// <summary>
		/// アニメーションデータ読み込みプロパティ
		/// </summary>
		public IDictionary< string, AnimationClip > AnimationClips
		{
			get{ return this.animationClipsValue; }
		}

		/// <summary>
		/// 作成
		/// </summary>
		/// <param name="clips"></param>
		public AnimationData( IDictionary< string, AnimationClip > clips )
		{
			// Keeps the caller's dictionary itself, so later changes to it are visible through
			// AnimationClips.
			this.animationClipsValue = clips;
		}
	}
}
