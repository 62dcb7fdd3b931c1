/*
 * Draws one image part for a node. The constructor takes the node's rectangle as the base and
 * resolves the part by name. Each Update rebuilds the frame: DrawRect is reset to that rectangle,
 * base.Update may change it, and the flip is chosen. Update then computes the texture window and
 * screen rectangle from the result. Draw passes those rectangles to SpriteBatch only when the node
 * is visible and the part exists, so it shows whatever the last Update computed.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.UI
{
    /// <summary>
    /// Image描画用Adapter
    /// </summary>
    public class UIImageNodeAdapter : UINodeAdapter
    {
        protected PartsData partsdata;

        #region Field
        /// <summary>
        /// baserect holds DrawRect as base.Update leaves it each frame. destbaserect is the node's
        /// own rectangle, copied back into DrawRect before that update. srcrect and dstrect are the
        /// texture window and the screen rectangle that Update computes for Draw.
        /// </summary>
        protected Rectangle baserect;
        protected Rectangle destbaserect;
        protected Rectangle srcrect;
        protected Rectangle dstrect;
        protected SpriteEffects flip;
        #endregion

        /// <summary>
        /// 使用するパーツデータアクセサ
        /// </summary>
        public PartsData PartsData { get { return partsdata; } }

        /// <summary>
        /// 描画のベースになるRectangle
        /// </summary>
        public Rectangle BaseRect { get { return baserect; } set { baserect = value; } }

        /// <summary>
        /// 描画座標のベースになるRectangle
        /// </summary>
        public Rectangle DestBaseRect { get { return destbaserect; } set { destbaserect = value; } }

        /// <summary>
        /// テクスチャソースRectangle
        /// </summary>
        public Rectangle SrcRect { get { return srcrect; } }

        /// <summary>
        /// 描画先Rectangle
        /// </summary>
        public Rectangle DstRect { get { return dstrect; } }

        /// <summary>
        /// 描画反転エフェクトアクセサ
        /// </summary>
        public SpriteEffects Flip { get { return flip; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="node"></param>
        public UIImageNodeAdapter(NodeData node)
            :base(node)
        {
            ImageNode image = (ImageNode)node;
            string partsstr = image.Parts;
            destbaserect = image.Rectangle;

            if (partsstr != null)
            {
                // An unknown or null parts name leaves partsdata null; Update then computes no
                // rectangles and Draw skips the image.
                if (image.UIData.Parts.ContainsKey(partsstr))
                { partsdata = image.UIData.Parts[partsstr]; }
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
            ImageNode node = (ImageNode)NodeData;

            // Starting from the node's rectangle every frame makes base.Update work on the
            // original rectangle, not on last frame's result.
            DrawRect = destbaserect;

            base.Update(gametime);

            baserect = DrawRect;

            // When both flags are set, only the horizontal flip is applied.
            if (node.FlipHorizontally) { flip = SpriteEffects.FlipHorizontally; }
            else 
            if(node.FlipVertically) { flip = SpriteEffects.FlipVertically; }
            else
            { flip = SpriteEffects.None; }

            // The flip is already set at this point. Without a part, the rectangles keep their
            // previous values.
            if (partsdata == null) { return; }

            // フィルの指示を参照
            if (node.Fill == ImgeFillType.Fit)
            {
                // Fit reads the whole cut region. Because Draw targets dstrect, the region is
                // stretched to baserect's size times the scale.
                srcrect = partsdata.CutRectangle;
            }
            else
            {
                // Otherwise a baserect-sized window is read, offset by baserect's position inside
                // the cut region. A cut at (100,0) with baserect (10,5,32,32) gives the source
                // (110,5,32,32).
                srcrect.X = partsdata.CutRectangle.X + baserect.X;
                srcrect.Y = partsdata.CutRectangle.Y + baserect.Y;
                srcrect.Width = baserect.Width;
                srcrect.Height = baserect.Height;
            }
            // Screen position is the absolute position plus baserect's offset. Size is baserect's
            // size times the scale, truncated; 32 at scale 1.5 gives 48.
            dstrect.X = (int)AbsoluteCommand.Position.X + baserect.X;
            dstrect.Y = (int)AbsoluteCommand.Position.Y + baserect.Y;
            dstrect.Width = (int)(baserect.Width * AbsoluteCommand.Scale.X);
            dstrect.Height = (int)(baserect.Height * AbsoluteCommand.Scale.Y);

            if (Flip == SpriteEffects.FlipHorizontally)
            {
                // Shifts right by the cut width minus the drawn width; a 64-wide cut drawn 48 wide
                // moves 16 pixels.
                dstrect.X += (partsdata.CutRectangle.Width - dstrect.Width);
            }
            else if (Flip == SpriteEffects.FlipVertically)
            {
                // A vertical flip shifts down by the full drawn height.
                dstrect.Y += dstrect.Height;
            }
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="gametime"></param>
        /// <param name="sprite"></param>
        public override void Draw(GameTime gametime, SpriteBatch sprite)
        {
            if (Visible)
            {
                if (partsdata != null)
                {
                    Texture2D texture = partsdata.GetTexture();

                    sprite.Draw(
                        texture,
                        dstrect,
                        srcrect,
                        DrawColor,
                        AbsoluteCommand.Rotation,
                        Origin,
                        Flip,
                        Priority);

                    // base.Draw runs only when the node is visible and its part was resolved.
                    base.Draw(gametime, sprite);
                }
            }
        }
    }
}
