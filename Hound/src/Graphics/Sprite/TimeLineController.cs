/*
 * Converts a node's elapsed time into sprite drawing values by finding the key frames around that
 * time and blending their commands. Update seeds the output command from the node's own transform,
 * maps the time into the key range (wrapping when looping), and picks the surrounding keys. It
 * then hands them to the Normal, Linear or Spline helper according to the later key's
 * interpolation type. The helpers also write Visible, Enable and ImageNode rectangles directly
 * onto the node, and raise a key's event when the node's LastKeyFrameTime differs from that key's
 * time. Keys must be sorted by Time before Update runs; Reset or SortKeyFrame does this.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using Hound.Graphics.Sprite;
#endregion

namespace Hound.Graphics.Sprite
{
    public class TimeLineController : IController
    {
        #region Field & Property

        List<KeyFrame> keyframes = new List<KeyFrame>();
        private bool isloop = false;
        Comparison<KeyFrame> compare = (KeyFrame a, KeyFrame b) =>
        {
            // A negative result puts a first, giving ascending Time order.
            return a.Time - b.Time;
        };

        public bool IsLoop
        {
            get { return isloop; }
            set { isloop = value; }
        }

        public List<KeyFrame> KeyFrames
        {
            // Exposed directly, so keys added through it stay unsorted until Reset or SortKeyFrame
            // runs.
            get { return keyframes; }
        }
        #endregion Field & Property

        #region Method

        /// <summary>
        /// [こっち使う] リセットはローカル変数のリセットに使う
        /// </summary>
        public void Reset()
        {
            // Update's search depends on this order, because it scans for the first key later than
            // the current time.
            SortKeyFrame();
        }

        /// <summary>
        /// [こっちは使わない] ゲームタイム更新。実際はTimeline.UpdateSprite()内部で、有効化判定に使っていたりする
        /// </summary>
        /// <param name="gametime"></param>
        public void Update(Node targetnode, GameTime gametime, ref SpriteCommand outcommand)
        {
            if (targetnode == null)
            {
                // A null node raises ArgumentException, not ArgumentNullException.
                throw new ArgumentException("targetnode");
            }
            if (KeyFrames.Count == 0)
            {
                // An empty list has no last key to give the timeline length, so it is rejected up
                // front.
                throw new InvalidOperationException("KeyFrames.Count == 0");
            }

            // Seeding from the node means properties that no key sets keep the node's own values.
            outcommand.Position = targetnode.Position;
            outcommand.Scale = targetnode.Scale;
            outcommand.Rotation = targetnode.Angle;
            outcommand.LayerDepth = targetnode.Priority;
            outcommand.Origin = targetnode.Origin;
            outcommand.Color = targetnode.Color;

            // After sorting, the last key's time is the timeline length.
            float lasttime = KeyFrames[KeyFrames.Count - 1].Time;
            float time = targetnode.Time;

            if (IsLoop)
            {
                // Wraps into [0, lasttime): lasttime 60 and node time 150 give 30, so with looping
                // the past-the-end branch is never taken.
                time = targetnode.Time % lasttime;
            }


            // 0f等のほかと同じ時刻でも、キーフレームがTRANSFORMコンポーネートに来ないで他のやつで上書きされちゃうので
            // 統一
            if (time == 0f)
            {
                GetTransformNormal(KeyFrames[0], targetnode, ref outcommand);
                return;
            }

            if (time > lasttime)
            {
                // Without looping, a time past the end holds the last key.
                GetTransformNormal(KeyFrames[KeyFrames.Count - 1], targetnode, ref outcommand);
                return;
            }

            // After the scan, interpol_a is the last key at or before time and interpol_b the
            // first key after it; keys at 0, 10 and 30 with time 15 give indices 1 and 2.
            int interpol_a = 0, interpol_b = 0;
            for (int i = 0; i < KeyFrames.Count; ++i)
            {
                float ctime = KeyFrames[i].Time;
                if (ctime > time)
                {
                    // If no key is later, which happens when time equals the last key's time, the
                    // loop finishes without breaking and interpol_b stays 0.
                    interpol_b = i;
                    break;
                }
                interpol_a = i;
            }
            // The fraction computed from these two times is the share of the way from key a to key
            // b: keys at 10 and 30 with time 15 give (10-15)/(10-30) = 0.25. When both indices
            // name the same key, as for a time before the first key, the divisor is zero, but
            // every branch below then applies that single key and ignores the fraction.
            float a = KeyFrames[interpol_a].Time;
            float b = KeyFrames[interpol_b].Time;

            //a = 1.0, b = 2.0
            //time = 1.5

            //(2.0 - 1.5) / (2.0 - 1.0) = 0.5
            float param = (a - time) / (a - b);

            //origine = 120 dest = 80 param = 0.5 result = 100
            switch (KeyFrames[interpol_b].InterpolationType)
            {
                // None holds key a's values until key b is reached. At a time equal to the last
                // key's time, key 0's type chooses the branch, and the blends get param 0, so they
                // yield the last key's values.
                case InterpolationType.None:
                    {
                        GetTransformNormal(KeyFrames[interpol_a], targetnode, ref outcommand);
                    }
                    break;
                case InterpolationType.Liner:
                    {
                        if (interpol_a == interpol_b)
                        {
                            GetTransformNormal(KeyFrames[interpol_a], targetnode, ref outcommand);
                            return;
                        }
                        GetTransformLinear(KeyFrames[interpol_a], KeyFrames[interpol_b], targetnode, ref outcommand, param);
                        break;
                    }
                case InterpolationType.Spline:
                    {
                        if (interpol_a == interpol_b)
                        {
                            GetTransformNormal(KeyFrames[interpol_a], targetnode, ref outcommand);
                            return;
                        }

                        GetTransformSpline(KeyFrames[interpol_a], KeyFrames[interpol_b], targetnode, ref outcommand, param);
                        break;
                    }
            }
        }

        /// <summary>
        /// キーフレーム単一適用
        /// </summary>
        /// <returns></returns>
        private void GetTransformNormal(KeyFrame key, Node node, ref SpriteCommand outcommand)
        {
            //ほかの要素はレンダリングコマンドで
            float alpha = 1.0f;
                    
            // Commands apply in list order, so a later command of the same type overwrites an
            // earlier one.
            foreach (KeyFrameCommand command in key.Commands)
            {
                switch (command.Type)
                {
                    case KeyFrameCommandType.Position:
                        outcommand.Position = command.Position;
                        break;
                    case KeyFrameCommandType.Scale:
                        outcommand.Scale = command.Scale;
                        break;
                    case KeyFrameCommandType.Angle:
                        outcommand.Rotation = command.Angle;
                        break;
                    case KeyFrameCommandType.Origin:
                        outcommand.Origin = command.Origin;
                        break;
                    case KeyFrameCommandType.Alpha:
                       // Alpha is kept aside and multiplied into the colour after the loop, so it
                       // scales whichever colour ends up current instead of replacing it.
                       alpha = command.Alpha;
                       break;
                    case KeyFrameCommandType.Color:
                        outcommand.Color = command.Color;
                        break;
                    case KeyFrameCommandType.Visible:
                        node.Visible = command.Visible;
                        break;
                    case KeyFrameCommandType.Enable:
                        node.Enable = command.Enable;
                        break;
                    // The test compares exact types, so a subclass of ImageNode gets the rectangle
                    // as SourceRectangle rather than ViewRectangle.
                    case KeyFrameCommandType.Rectangle:
                        //Node に持たせてないので上書き。ImageNodeを上書きする必要がある
                        if(node.GetType() == typeof(ImageNode))
                        {
                            ImageNode imgnode = (ImageNode)node;
                            imgnode.ViewRectangle = command.Rectangle;
                        }
                        else
                        {
                            outcommand.SourceRectangle = command.Rectangle;
                        }
                        break;
                }
            }
            // Example: colour alpha 255 with Alpha 0.5 gives (byte)127.5 = 127, while R, G and B
            // are kept.
            outcommand.Color = new Color(outcommand.Color.R, outcommand.Color.G, outcommand.Color.B, (byte)(outcommand.Color.A * alpha));

            // たまたま一致する時刻があった、にならないことを祈りたい・・・
            if (node.LastKeyFrameTime != key.Time && key.KeyFrameEvent != null)
            {
                // Fires only when the node's recorded key time differs, so a key held over many
                // frames raises its event once.
                key.KeyFrameEvent.Invoke(node, key.Time);
            }

            // Recorded whether or not an event exists, so that the next key with a different time
            // can fire.
            node.LastKeyFrameTime = key.Time;
        }

        /// <summary>
        /// キーフレーム公布適用
        /// </summary>
        /// <returns></returns>
        private void GetTransformLinear(KeyFrame key1, KeyFrame key2, Node node, ref SpriteCommand outcommand, float param)
        {
            //コマンドからすべてボトムライン
            Rectangle key1rect = Rectangle.Empty;
            Rectangle key2rect = Rectangle.Empty;

            // Both ends default to the node's current values, so a property missing from a key
            // blends from or to the node's value; rectangles start Empty unless the node is
            // exactly an ImageNode.
            Vector2 key1pos = node.Position;
            Vector2 key2pos = node.Position;
            float key1ang = node.Angle;
            float key2ang = node.Angle;
            Vector2 key1scale = node.Scale;
            Vector2 key2scale = node.Scale;
            Vector2 key1origin = node.Origin;
            Vector2 key2origin = node.Origin;
            float key1alpha = node.Alpha;
            float key2alpha = node.Alpha;
            Color key1color = node.Color;
            Color key2color = node.Color;

            if (node.GetType() == typeof(ImageNode))
            {
                ImageNode imgnode = (ImageNode)node;
                // The ImageNode's SourceRectangle becomes the default rectangle at both ends.
                key1rect = imgnode.SourceRectangle;
                key2rect = imgnode.SourceRectangle;
            }

            foreach (KeyFrameCommand command in key1.Commands)
            {
                KeyFrameCommandType comtype = command.Type;
                switch (comtype)
                {
                    case KeyFrameCommandType.Position:
                        key1pos = command.Position;
                        break;
                    case KeyFrameCommandType.Scale:
                        key1scale = command.Scale;
                        break;
                    case KeyFrameCommandType.Angle:
                        key1ang = command.Angle;
                        break;
                    case KeyFrameCommandType.Origin:
                        key1origin = command.Origin;
                        break;
                    case KeyFrameCommandType.Alpha:
                        key1alpha = command.Alpha;
                        break;
                    case KeyFrameCommandType.Color:
                        key1color = command.Color;
                        break;
                    case KeyFrameCommandType.Visible:
                        // Visible and Enable are applied at once from the start key. The end key's
                        // loop has no cases for them, so they change only when that key becomes
                        // the start key or is applied alone.
                        node.Visible = command.Visible;
                        break;
                    case KeyFrameCommandType.Enable:
                        node.Enable = command.Enable;
                        break;
                    case KeyFrameCommandType.Rectangle:
                        key1rect = command.Rectangle;
                        break;
                }
            }

            foreach (KeyFrameCommand command in key2.Commands)
            {
                KeyFrameCommandType comtype = command.Type;
                switch (comtype)
                {
                    case KeyFrameCommandType.Position:
                        key2pos = command.Position;
                        break;
                    case KeyFrameCommandType.Scale:
                        key2scale = command.Scale;
                        break;
                    case KeyFrameCommandType.Angle:
                        key2ang = command.Angle;
                        break;
                    case KeyFrameCommandType.Origin:
                        key2origin = command.Origin;
                        break;
                    case KeyFrameCommandType.Alpha:
                        key2alpha = command.Alpha;
                        break;
                    case KeyFrameCommandType.Color:
                        key2color = command.Color;
                        break;
                    case KeyFrameCommandType.Rectangle:
                        key2rect = command.Rectangle;
                        break;
                }
            }

            //時間情報はこっちで上書きするので、case KeyFrameCommandType.Time:ではアリエナイ
            {
                float prtalpha = 1.0f;
                // Each value is Lerp(start, end, param); x from 100 to 200 at param 0.25 gives
                // 125.
                outcommand.Position = Vector2.Lerp(key1pos, key2pos, param);
                outcommand.Scale = Vector2.Lerp(key1scale, key2scale, param);
                outcommand.Rotation = MathHelper.Lerp(key1ang, key2ang, param);
                outcommand.Origin = Vector2.Lerp(key1origin, key2origin, param);
                // This result scales the alpha already in outcommand.Color, which Update seeded
                // from the node's colour; the keys' own colour alpha is not used.
                prtalpha = MathHelper.Lerp(key1alpha, key2alpha, param);

                
                //色はLerpつかえないので。
                float color_r = MathHelper.Lerp(key1color.R, key2color.R, param);
                {
                    float color_g = MathHelper.Lerp(key1color.G, key2color.G, param);
                    {
                        // Channels are blended as floats and truncated by the byte cast: R from
                        // 200 to 100 at 0.25 gives 175.
                        float color_b = MathHelper.Lerp(key1color.B, key2color.B, param);
                        outcommand.Color = new Color((byte)color_r, (byte)color_g, (byte)color_b, (byte)(outcommand.Color.A * prtalpha));

                        {
                            Rectangle result = new Rectangle();
                            // The int casts truncate, so X from 10 to 15 at 0.5 gives 12. With no
                            // rectangle on either key and a node that is not an ImageNode, both
                            // ends are Empty and SourceRectangle becomes a zero rectangle.
                            result.X = (int)MathHelper.Lerp(key1rect.X, key2rect.X, param);
                            result.Y = (int)MathHelper.Lerp(key1rect.Y, key2rect.Y, param);
                            result.Width = (int)MathHelper.Lerp(key1rect.Width, key2rect.Width, param);
                            result.Height = (int)MathHelper.Lerp(key1rect.Height, key2rect.Height, param);

                            // (ソース矩形がEmptyのときは適用しない方がいいやな・・・)
                            if (node.GetType() == typeof(ImageNode))
                            {
                                ImageNode imgnode = (ImageNode)node;
                                imgnode.ViewRectangle = result;
                            }
                            else
                            {
                                outcommand.SourceRectangle = result;
                            }

                            // たまたま一致する時刻があった、にならないことを祈りたい・・・
                            if (node.LastKeyFrameTime != key1.Time && key1.KeyFrameEvent != null)
                            {
                                // During a blend only the start key's event can fire, and only
                                // when the node's recorded key time differs from it.
                                key1.KeyFrameEvent.Invoke(node, key1.Time);
                            }

                            node.LastKeyFrameTime = key1.Time;
                        }
                    }
                }
            }
        }

        private void GetTransformSpline(KeyFrame key1, KeyFrame key2, Node node, ref SpriteCommand outcommand, float param)
        {
            // SmoothStep eases param by 3t^2 - 2t^3 before the linear blend: 0.25 becomes 0.15625,
            // while 0, 0.5 and 1 stay unchanged.
            GetTransformLinear(key1, key2, node, ref outcommand, MathHelper.SmoothStep(0f, 1f, param));
        }

        public void SortKeyFrame()
        {
            // List.Sort is not stable, so keys that share a Time may end up in either order
            // relative to each other.
            keyframes.Sort(compare);
        }
        #endregion Method
    }
}
