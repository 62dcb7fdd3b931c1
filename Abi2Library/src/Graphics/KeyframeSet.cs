using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Abi_2_Library.Graphics
{
	/// <summary>
	/// キーフレームセット
	/// </summary>
	public class KeyframeSet
	{
		/// <summary>
		/// キーフレームリスト
		/// </summary>
		private IList< Keyframe > keyframesValue;

		/// <summary>
		/// キーフレームリストプロパティ
		/// </summary>
		public IList< Keyframe > Keyframes
		{
			get{ return this.keyframesValue; }
			set{ this.keyframesValue = value; }
		}

		/// <summary>
		/// 作成
		/// </summary>
		public KeyframeSet()
		{
			this.keyframesValue = new List< Keyframe >();
		}

		/// <summary>
		/// 作成
		/// </summary>
		/// <param name="keyframes"></param>
		public KeyframeSet( IList< Keyframe > keyframes )
		{
			this.keyframesValue = keyframes;
		}

		/// <summary>
		/// 分解
		/// </summary>
		public void Decompose()
		{
            // Calls Decompose on every keyframe in list order.
            foreach ( var keyFrames in Keyframes )
            {
                keyFrames.Decompose();
            }
		}

        /// <summary>
        /// Ends only when not looping and the time is past the last keyframe's time. An empty list
        /// cannot be indexed here.
        /// </summary>
        public bool IsEnd(TimeSpan time, bool loop)
        {
            float maxTime = (float)keyframesValue[keyframesValue.Count - 1].Time.TotalMilliseconds;
            if (time.TotalMilliseconds > maxTime && !loop )
            {
                return true;
            }
            return false;
        }

		/// <summary>
		/// ターゲットの変換行列を取得
		/// </summary>
		/// <param name="time"></param>
		/// <returns></returns>
		public Matrix GetTransform( TimeSpan time , bool loop )
		{
			// 一番最後の瞬間
            float maxTime = (float)keyframesValue[ keyframesValue.Count - 1 ].Time.TotalMilliseconds;
            // When looping, the time wraps by the last key's time; otherwise it holds at the last
            // key. Example: last key at 1000 ms and time 2500 gives 500 when looping.
            float timeInMilli = loop ? (float)time.TotalMilliseconds % maxTime : Math.Min((float)time.TotalMilliseconds, maxTime);
            // The start, or an exact multiple of the span when looping, lands on zero and returns
            // the first key.
            if ( timeInMilli == 0 )
			{
                return keyframesValue[ 0 ].Transform;
			}
			// キーフレームからトランスフォームを求める
			int minIndex = 0;
			int maxIndex = 0;
            // Finds the last key at or before the time and the first key after it. Keys must be
            // sorted by time.
            for ( int count = 0 ; count < keyframesValue.Count ; ++count )
			{
				float keyframeTimeInMilli = (float)keyframesValue[ count ].Time.TotalMilliseconds;
				if ( keyframeTimeInMilli > timeInMilli )
				{
					maxIndex = count;
					break;
				}
				minIndex = count;
				maxIndex = count;
			}
			Matrix transform;
			// 最後の瞬間
			if ( minIndex == maxIndex )
			{
				// Reached when no later key exists, or when the first key is already later. That
				// key's transform is used unchanged.
				transform = this.keyframesValue[ minIndex ].Transform;
			}
			else
			{
                float minTimeInMilli = (float)this.keyframesValue[minIndex].Time.TotalMilliseconds;
                float maxTimeInMilli = (float)this.keyframesValue[maxIndex].Time.TotalMilliseconds;
				// Fraction of the way from the min key to the max key. Example: keys at 100 and
				// 300 ms with time 150 gives (100 - 150) / (100 - 300) = 0.25.
				float timeFactor = ( minTimeInMilli - timeInMilli ) / ( minTimeInMilli - maxTimeInMilli );

				Vector3 position = Vector3.Lerp( this.keyframesValue[ minIndex ].Position , this.keyframesValue[ maxIndex ].Position , timeFactor );
				Vector3 scale = Vector3.Lerp( this.keyframesValue[ minIndex ].Scale , this.keyframesValue[ maxIndex ].Scale , timeFactor );
				Quaternion rotation = Quaternion.Slerp( this.keyframesValue[ minIndex ].Rotation , this.keyframesValue[ maxIndex ].Rotation , timeFactor );

				Matrix rotationMatrix = Matrix.CreateFromQuaternion( rotation );
				Matrix translationMatrix = Matrix.CreateTranslation( position );
				Matrix scaleMatrix = Matrix.CreateScale( scale );
				// Scale, then rotate, then translate, since XNA matrices apply left to right.
				transform = scaleMatrix * rotationMatrix * translationMatrix;
			}
			return transform;
		}
	}
}
