/*
 * Holds one animation as a total duration plus a dictionary of keyframe sets keyed by bone name.
 * OptimizeModel turns that dictionary into an array that follows a model's bone order, so a bone's
 * keyframes can be read by index instead of by name. Decompose passes through to every keyframe
 * set. OptimizeModel reads the dictionary as it is at call time, so it must run after the
 * dictionary is filled; replacing the dictionary later leaves the array unchanged until
 * OptimizeModel runs again.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System;
using System.Collections.Generic;

namespace Abi_2_Library.Graphics
{
    /// <summary>
    /// アニメーションのデータをまとめるためのクラス
    /// </summary>
    public class AnimationClip
    {
        /// <summary>
        /// 継続時間
        /// </summary>
        private TimeSpan totaltime;
        /// <summary>
        /// それぞれのボーンのキーフレームコレクション
        /// </summary>
        private IDictionary<string, KeyframeSet> keyframeset;

        /// <summary>
        /// Keyframe sets indexed by bone index, filled by OptimizeModel.
        /// </summary>
        private KeyframeSet[] keyframesetbyindex;

        /// <summary>
        /// 継続時間のGetter
        /// </summary>
        public TimeSpan Totaltime
        {
            get { return totaltime; }
            set { totaltime = value; }
        }

        /// <summary>
        /// ボーンのキーフレームコレクションのGetter
        /// </summary>
        public IDictionary<string, KeyframeSet> Keyframeset
        {
            get { return keyframeset; }
            set { keyframeset = value; }
        }

        /// <summary>
        /// Null until OptimizeModel runs; entry x belongs to model.Bones[x].
        /// </summary>
        public KeyframeSet[] KeyframesetbyIndex
        {
            get { return keyframesetbyindex; }
        }

        /// <summary>
        /// パブリックコンストラクタ
        /// </summary>
        public AnimationClip() 
        {
            //キーフレームコレクションを初期化
            keyframeset = new Dictionary<string, KeyframeSet>();
        }

        /// <summary>
        /// 外部から渡されたモデルに従い、アニメーションを最適化する。
        /// </summary>
        /// <param name="model">対応するモデル</param>
        public void OptimizeModel(Model model)
        {
            int length = model.Bones.Count;

            // Each call replaces the array, sized to this model's bone count.
            keyframesetbyindex = new KeyframeSet[length];

            ModelBone bone;
            for(int x = 0; x < length; x++)
            {
                bone = model.Bones[x];

                // Example: bones root, arm, leg with keyframes only for arm give [null, arm's set,
                // null].
                if (Keyframeset.ContainsKey(bone.Name))
                {
                    keyframesetbyindex[x] = Keyframeset[bone.Name];
                }
                else 
                {
                    // A null entry marks a bone this clip does not animate.
                    keyframesetbyindex[x] = null; 
                }
            }
        }

        /// <summary>
        /// 引数付きコンストラクタ
        /// </summary>
        /// <param name="total">継続時間</param>
        /// <param name="keyset">ボーンのキーフレームコレクション</param>
        public AnimationClip(TimeSpan total, IDictionary<string, KeyframeSet> keyset)
        {
            totaltime = total;
            // Stores the caller's dictionary itself, so later changes to it show through
            // Keyframeset.
            keyframeset = keyset;
        }

        /// <summary>
        /// キーフレームの行列情報を分解する
        /// </summary>
        public void Decompose()
        {
            foreach (KeyValuePair<string, KeyframeSet> pair in keyframeset)
            {
                pair.Value.Decompose();
            }
        }
    }
}
