/*
 * Drives a cursor node that eases toward the focused node of its root scene. Each Update runs
 * InternalUpdate, then sets the destination to the focus's absolute position plus the node's
 * Offset and moves half the remaining distance. It then advances the play timer, the named frames
 * and the child adapters itself instead of calling the base Update.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

using Hound.Graphics.Sprite;


namespace Hound.UI
{
    //===================================================
    // [UICursorNodeAdapterクラス]
    //===================================================
    public class UICursorNodeAdapter:UISkinNodeAdapter
    {


        private Vector2 Destination;
        private Vector2 Internalpos;


        #region [コンストラクタ]

        public UICursorNodeAdapter(NodeData node)
            :base(node)
        {
            
            // Both points start at the current position, so the cursor stays still until a focus
            // gives it a new destination.
            Destination = Position;
            Internalpos = Position;

        }

        #endregion


        #region [初期化]
        public override void Reset()
        {
            base.Reset();
        }

        #endregion

        #region [更新]
        public override void Update(GameTime gametime)
        {

            CursorNode node = (CursorNode)NodeData;
            
            this.InternalUpdate(gametime);

            // This is an exact-type check, so it skips roots of any class derived from
            // UISceneAdapter.
            if (this.Root.GetType() == typeof(UISceneAdapter))
            {
                var scene = (UISceneAdapter)Root;
                if (scene.Focus != null)
                {
                    Destination = scene.Focus.AbsoluteCommand.Position + node.Offset;
                }

            } 

            //デスティネーションまでの移動
            if((Destination-Internalpos).Length() > 0 )
            {
                // デスティネーションまでの移動ベクトル
                Vector2 v = (Destination-Internalpos);

                    // ベクトルの長さ
                    float l = (Destination-Internalpos).Length();

                    // ベクトルを正規化(ベクトルの長さを1にする）
                    v.Normalize();
               
                      // v has unit length and is scaled by half the distance, which halves the gap
                      // each frame: moving from 0 toward 100, the cursor goes to 50, 75, 87.5 and
                      // so on.
                      Internalpos += v * (l/2); 
                
            }
            Position = Internalpos;

            if (IsPlay == true)
            {
                OldTimer = Timer;
                // Timer counts whole milliseconds, and OldTimer keeps the value it had before this
                // advance.
                Timer += (int)gametime.ElapsedGameTime.TotalMilliseconds;
            }
            base.UpdateNamedFrame();
            if (NodeAdapters.Length > 0)
            {
                foreach (UINodeAdapter item in NodeAdapters)
                {
                    item.Update(gametime);
                }
            }
        }

        #endregion


        #region [描画]
        public override void Draw(GameTime gametime, SpriteBatch sprite)
        {

            CursorNode node = (CursorNode)NodeData;

            base.Draw(gametime, sprite);

        }

        #endregion
    }
}
