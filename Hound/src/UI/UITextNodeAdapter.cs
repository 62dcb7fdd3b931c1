/*
 * Draws the node's text with the UI font at the absolute position, rotation and scale. When no
 * timeline is attached, each Update multiplies the node's own colour, channel by channel, into the
 * DrawColor left by base.Update. With a timeline, DrawColor stays as base.Update set it.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.UI
{
    /// <summary>
    /// Text描画用Adapter
    /// </summary>
    public class UITextNodeAdapter : UINodeAdapter
    {
        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="node"></param>
        public UITextNodeAdapter(NodeData node)
            :base(node)
        {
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

            // The node's colour is applied only when no timeline is attached.
            if (TimeLine == null)
            {
                TextNode textnode = (TextNode)NodeData;
                byte r;
                byte g;
                byte b;
                byte a;

                // Each channel is scaled by the current colour as a 0-1 fraction and truncated; a
                // node red of 200 with DrawColor red 128 gives 100.
                r = (byte)(textnode.Color.R * (DrawColor.R / 255.0f));
                g = (byte)(textnode.Color.G * (DrawColor.G / 255.0f));
                b = (byte)(textnode.Color.B * (DrawColor.B / 255.0f));
                a = (byte)(textnode.Color.A * (DrawColor.A / 255.0f));

                DrawColor = new Color(r, g, b, a);
            }
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="gametime"></param>
        /// <param name="sprite"></param>
        public override void Draw(GameTime gametime, SpriteBatch sprite)
        {
            // A null Text draws nothing, but base.Draw still runs.
            if (Text != null)
            {
                Hound.Graphics.SpriteBatchEx.DrawString(
                    sprite,
                    NodeData.UIData.Font,
                    Text,
                    AbsoluteCommand.Position,
                    DrawColor,
                    AbsoluteCommand.Rotation,
                    Origin,
                    AbsoluteCommand.Scale,
                    SpriteEffects.None,
                    Priority);
            }

            base.Draw(gametime, sprite);
        }
    }
}
