/*
 * Draws a number as a fixed row of digit images taken from a skin. The constructor finds the skin
 * named by the counter node and builds it. It then resolves the image part for each digit into a
 * ten-entry table. Draw caps the value at the node's digit count and walks from the highest place
 * value down. Each digit goes in a fixed slot one digit-width to the right of the last, and
 * leading-zero slots stay blank unless ZeroSet is on. Reset and Update only defer to the base
 * adapter.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.UI
{
    /// <summary>
    /// カウンターパーツ描画用Adapter
    /// </summary>
    public class UICounterNodeAdapter : UINodeAdapter
    {
        /// <summary>
        /// 使用する数字パーツリストアクセサ
        /// </summary>
        public PartsData[] NumberParts { get { return numberparts; } }
        private PartsData[] numberparts;

        /// <summary>
        /// 使用するスキンデータアクセサ
        /// </summary>
        public SkinData SkinData { get { return skindata; } }
        private SkinData skindata;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="node"></param>
        public UICounterNodeAdapter(NodeData node)
            : base(node)
        {
            CounterNode counter = (CounterNode)node;
            string skins = counter.Skins;

            if (counter.UIData.Skins.ContainsKey(skins))
            { skindata = counter.UIData.Skins[skins]; }

            // The skin is built before the digit lookups below, which read its NodeDic.
            skindata.BuildDrawable();

            // Entry i holds the part for digit i, so Draw can index this table directly with each
            // computed digit.
            numberparts = new PartsData[10];

            numberparts[0] = GetNumberParts("0");
            numberparts[1] = GetNumberParts("1");
            numberparts[2] = GetNumberParts("2");
            numberparts[3] = GetNumberParts("3");
            numberparts[4] = GetNumberParts("4");
            numberparts[5] = GetNumberParts("5");
            numberparts[6] = GetNumberParts("6");
            numberparts[7] = GetNumberParts("7");
            numberparts[8] = GetNumberParts("8");
            numberparts[9] = GetNumberParts("9");
        }

        /// <summary>
        /// 数字パーツ取得
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        private PartsData GetNumberParts(string id)
        {
            // Any exception from the lookup becomes one exception that names the digit: a missing
            // key, a node that is not an ImageNode, or an unknown part name. So a skin that lacks
            // any of the ten digits fails construction.
            try
            {
                ImageNode image = (ImageNode)skindata.NodeDic[id];
                return image.UIData.Parts[image.Parts];
            }
            catch
            {
                throw new System.Exception("数字パーツ[" + id + "]が見つかりませんでした");
            }
        }

        /// <summary>
        /// リセット
        /// </summary>
        public override void Reset()
        {
            base.Reset();
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gametime"></param>
        public override void Update(GameTime gametime)
        {
            base.Update(gametime);
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="gametime"></param>
        /// <param name="sprite"></param>
        public override void Draw(GameTime gametime, SpriteBatch sprite)
        {
            CounterNode node = (CounterNode)NodeData;

            // 横
            int partsw = NumberParts[0].CutRectangle.Width;

            // 現在の表示値
            long v = (long)Value;

            // 処理用予備
            int tmp = 1;
            // Starting from ZeroSet keeps leading zeros when it is on; otherwise zeros are drawn
            // only after the first drawn digit.
            bool zeroadd = node.ZeroSet;
            // tmp becomes the place value of the leftmost slot, 10^(Digit-1); Digit 4 gives 1000.
            for (int i = 0; i < node.Digit - 1; i++) { tmp *= 10; }
            // A value wider than Digit shows as all nines; e.g. 12345 with Digit 4 gives 9999.
            if (v >= tmp * 10L) { v = tmp * 10L - 1; }

            // 指定ケタ数
            for (int i = 0; i < node.Digit; i++)
            {
                // A negative value is drawn as zero in every slot.
                if(v<0)
                {
                    v = 0;
                }
                // d is the digit at the current place. The last slot is drawn even when it is
                // zero, so a value of 0 still shows a single 0.
                long d = v / tmp;
                PartsData parts = NumberParts[d];

                // 0の場合はスルー
                if (d == 0 && zeroadd == false&&(i+1)!=node.Digit) { } else
                {
                    // Slots are placed by index at the width of digit 0, so blank leading slots
                    // keep the number aligned on the right. For example, 42 with Digit 4 and
                    // ZeroSet off leaves slots 0 and 1 empty, draws 4 in slot 2 and 2 in slot 3.
                    Vector2 v2 = new Vector2(AbsoluteCommand.Position.X + (i * partsw), AbsoluteCommand.Position.Y);

                    sprite.Draw(
                        parts.GetTexture(),
                        v2,
                        parts.CutRectangle,
                        DrawColor,
                        AbsoluteCommand.Rotation,
                        Origin,
                        Scale,
                        SpriteEffects.None,
                        Priority);

                    // After any digit has been drawn, later zeros are no longer leading and must
                    // be drawn.
                    zeroadd = true;
                }

                // Removes this digit and moves to the next lower place; 42 with tmp 10 leaves 2
                // with tmp 1.
                v -= (d * tmp);
                tmp /= 10;
            }

            // The base adapter draws after the digits.
            base.Draw(gametime, sprite);
        }
    }
}
