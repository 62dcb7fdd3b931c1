/*
 * Turns a skin node into a nested scene. The constructor looks up the skin named by the node and
 * builds its drawable nodes into child adapters under this one. When the node names a part, that
 * name is pushed into each image-presenter child as its part and into each localized-text child as
 * its text. SkinEvent answers focus changes by playing the InFocus or Focus frame, or the OutFocus
 * or Normal frame, setting the matching state and marking the event processed. An unknown skin
 * name ends the constructor early, with no skin data and no children built here.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.UI
{
    /// <summary>
    /// スキン描画用Adapter
    /// </summary>
    public class UISkinNodeAdapter : UISceneAdapter
    {
        /// <summary>
        /// 使用するスキンデータアクセサ
        /// </summary>
        public SkinData SkinData { get { return skindata; } }

        private SkinData skindata;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="node"></param>
        public UISkinNodeAdapter(NodeData node)
            :base(node)
        {
            SkinNode skinnode = (SkinNode)node;

            // This early return also skips subscribing SkinEvent.
            if (!node.UIData.Skins.ContainsKey(skinnode.Skins)) { return; }
            skindata = node.UIData.Skins[skinnode.Skins];

            Root = this;

            // The named frames come from the skin, not from scene data.
            framelist = skindata.NamedFrame;

            skindata.BuildDrawable();
            // Passing the skin as the parent makes nodes whose Parent is the skin attach directly
            // to this adapter.
            CreateNodeAdapter(skindata.DrawNodes, skindata);

            Event += SkinEvent;

            if (skinnode.Parts != null)
            {
                if (NodeAdapters.Length > 0)
                {
                    foreach (UINodeAdapter adapter in NodeAdapters)
                    {
                        // The exact type match means adapters derived from these two classes do
                        // not receive the part.
                        if(adapter.GetType()==typeof(UIImagePresenterNodeAdapter))
                        {
                            UIImagePresenterNodeAdapter image = (UIImagePresenterNodeAdapter)adapter;
                            image.SetParts(skinnode.Parts);
                        }
                        else
                        if (adapter.GetType() == typeof(UILocalizedTextNodeAdapter))
                        {
                            UILocalizedTextNodeAdapter text = (UILocalizedTextNodeAdapter)adapter;
                            text.SetText(skinnode.Parts);
                        }
                    }
                }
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
            // The plain node update runs first. Then the scene update advances the timer, the
            // named frames and the children, and it ends with another plain node update.
            InternalUpdate(gametime);
            base.Update(gametime);
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="gametime"></param>
        /// <param name="sprite"></param>
        public override void Draw(GameTime gametime, SpriteBatch sprite)
        {
            base.Draw(gametime, sprite);
        }

        /// <summary>
        /// スキンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="target"></param>
        /// <param name="arg"></param>
        public void SkinEvent(object sender, UINodeAdapter target, ref UIEventArg arg)
        {
            switch (arg.Type)
            {
                case UIEventType.OnInFocus:
                    // InFocus is preferred; if the skin has no such frame, Focus is played and the
                    // state is set to Focus. IsProcessed is the flag that ends a broadcast in
                    // SendMessage.
                    if (SetNamedFrame("InFocus"))
                    { State = UIStateType.InFocus; }
                    else
                    { SetNamedFrame("Focus"); State = UIStateType.Focus; }
                    arg.IsProcessed = true;
                    break;

                case UIEventType.OnOutFocus:
                    // OutFocus is preferred; otherwise the Normal frame is played and the state
                    // returns to Normal.
                    if (SetNamedFrame("OutFocus"))
                    { State = UIStateType.OutFocus; }
                    else
                    { SetNamedFrame("Normal"); State = UIStateType.Normal; }
                    arg.IsProcessed = true;
                    break;

                default: break;
            }
        }
    }
}
