using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Hound.Utility
{
    /// <summary>
    /// DrawOrderを比較するためのクラス。
    /// </summary>
    class DrawOrderComparer : IComparer<IDrawable>
    {
        /// <summary>
        /// Default値を取得します。
        /// </summary>
        public static readonly DrawOrderComparer Default = new DrawOrderComparer();
        
        /// <summary>
        /// DrawOrderComparerクラスローダー。コンストラクタが現れる迄にstatic変数をPreloadするためのバグ対策。
        /// </summary>
        static DrawOrderComparer()
        {
        }

        /// <summary>
        ///指定したオブジェクトが等しく、1 未満である場合は 0、オブジェクトが xが yよりも大きい場合は 1 を含む、2 つのオブジェクトを比較する符号付き整数を返します。
        /// </summary>
        /// <param name="x">比較するオブジェクト。</param>
        /// <param name="y">比較する2 つのオブジェクト。</param>
        /// <returns>等しく、1 未満である場合は 0、オブジェクトが xが yよりも大きい場合は 1。</returns>
        public int Compare(IDrawable x, IDrawable y)
        {
            // Two nulls compare equal, an item compares equal to itself, and null sorts after any
            // non-null item.
            if (x == null && y == null)
            {
                return 0;
            }

            // With x null and y non-null, control falls through to 1.
            if (x != null)
            {
                if (y == null)
                {
                    return -1;
                }

                if (x.Equals(y))
                {
                    return 0;
                }

                // Lower DrawOrder sorts first: orders 2 and 5 return -1, and 5 and 2 return 1.
                // Distinct items with the same order also reach 1, which places x after y.
                if (x.DrawOrder < y.DrawOrder)
                {
                    return -1;
                }
            }
            return 1;
        }
    }
}
