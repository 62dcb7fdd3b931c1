/*
 * Computes the absolute bone matrices of a model for an animation clip at a given time. The
 * constructor sizes its arrays to the model's bone count. Update walks the bones in index order.
 * For each bone it takes a local transform, from the clip's keyframe set (looked up by index when
 * KeyframesetbyIndex exists, otherwise by bone name) or else from the bone's bind transform. It
 * then multiplies that by the parent's absolute matrix, already computed. The two-argument Update
 * writes into the array exposed by Transform, and the three-argument form writes into an array the
 * caller supplies.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Abi_2_Library.Graphics
{
	public class AnimationPlayer
	{
		/// <summary>
		/// アニメーションを再生しているモデル
		/// </summary>
		private Model currenttarget;

		/// <summary>
		/// 現在のアニメーションを再生しているモデルのフレームインデックス
		/// </summary>
		private int[] frameindex;
		private TimeSpan[] timeindex;

		/// <summary>
		/// スキニングメッシュ用ボーン
		/// </summary>
		private Matrix[] worldTransforms;

		public Matrix[] Transform
		{
			get{ return this.worldTransforms; }
		}

		/// <summary>
		/// アニメーションを再生しているモデル
		/// </summary>
		public Model Target
		{
			get{ return this.currenttarget; }
		}

		/// <summary>
		/// ループするか
		/// </summary>
		public bool IsLoop{ get; set; }

		/// <summary>
		/// アニメーション再生クラス作成
		/// </summary>
		/// <param name="target"></param>
		public AnimationPlayer( Model target )
		{
			this.currenttarget = target;
			this.worldTransforms = new Matrix[ target.Bones.Count ];
			this.frameindex = new int[ target.Bones.Count ];
			this.timeindex = new TimeSpan[ target.Bones.Count ];
			this.IsLoop = true;
		}

        /// <summary>
        /// Returns the local transform of bone 0 at the given time, reading only the index-keyed
        /// sets. It gives identity when they are absent or entry 0 is null, and never consults the
        /// name-keyed dictionary.
        /// </summary>
        public Matrix GetTopKeyFrame(AnimationClip clip, TimeSpan time)
        {
            Matrix boneTransform = Matrix.Identity;
            if (clip.KeyframesetbyIndex != null && clip.KeyframesetbyIndex[ 0 ] != null)
            {
                KeyframeSet keyframeSet = clip.KeyframesetbyIndex[0];
                boneTransform = keyframeSet.GetTransform(time, this.IsLoop);
            }
            return boneTransform;
        }

        /// <summary>
		/// 変換行列の更新
		/// </summary>
		/// <param name="clip"></param>
		/// <param name="time"></param>
		public void Update( AnimationClip clip , ref TimeSpan time , Matrix[] boneTransforms )
		{
			// With no clip, the model's own absolute bind-pose matrices are copied out, and no
			// time is used.
			if ( clip == null )
			{
				this.currenttarget.CopyAbsoluteBoneTransformsTo( boneTransforms );
				return;
			}
			int size = this.currenttarget.Bones.Count;
			for ( int count = 0 ; count < size ; ++count )
			{
				ModelBone bone = this.currenttarget.Bones[ count ];
				Matrix boneTransform;
				// 接点のキーフレームを取得
                if (clip.KeyframesetbyIndex != null)
                {
                    // When index-keyed sets exist, the array is indexed by every bone number; a
                    // null entry falls back to the bone's bind transform.
                    if (clip.KeyframesetbyIndex[count] != null)
                    {
                        KeyframeSet keyframeSet = clip.KeyframesetbyIndex[count];
                        boneTransform = keyframeSet.GetTransform(time, this.IsLoop);
                    }
                    else
                    {
                        boneTransform = bone.Transform;
                    }
                }
                else
                {
                    if (clip.Keyframeset.ContainsKey(bone.Name))
                    {
                        KeyframeSet keyframeSet = clip.Keyframeset[bone.Name];
                        boneTransform = keyframeSet.GetTransform(time, this.IsLoop);
                    }
                    else
                    {
                        boneTransform = bone.Transform;
                    }
                }
				// 親がいないならそのまま変換行列を適応
				if ( bone.Parent != null )
				{
					// The parent's entry must already be written this pass, so this relies on
					// every parent having a lower index than its children.
					boneTransforms[ count ] = boneTransform * boneTransforms[ bone.Parent.Index ];
				}
				else
				{
					boneTransforms[ count ] = boneTransform;
				}
			}
		}

		/// <summary>
		/// 変換行列の更新
		/// </summary>
		/// <param name="clip"></param>
		/// <param name="time"></param>
		public void Update( AnimationClip clip , ref TimeSpan time )
		{
			this.Update( clip , ref time , this.worldTransforms );
		}
	}
}
