/*
 * Checks the sprite scene runtime. A scene file with a root image node, a two-key position
 * timeline and one child is written with the Xnb helpers, loaded as SpriteSceneData, put on a
 * Layer in a SpriteManager and advanced with game.Frame. The tests read each node's
 * AbsoluteCommand to see how time, named frames, interpolation and the parent's transform combine.
 * They also check key events, the layer post effect, layer sorting and message delivery.
 */
using System;
using System.Collections.Generic;
using Hound.Graphics.Sprite;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J07_SpriteAnimationTests
    {
        /// <summary>
        /// A concrete argument type to pass to SendMessage.
        /// </summary>
        private class Message : SpriteEventArgs { }

        /// <summary>A node that keeps the messages it is sent.</summary>
        private class Listener : Node
        {
            public readonly List<uint> Received = new List<uint>();
            /// <summary>
            /// Returning true reports the message as handled.
            /// </summary>
            public override bool DeliveryEvent(uint id, object sender, SpriteEventArgs e) { Received.Add(id); return true; }
        }

        // An image node as ImageNodeTypeReader reads it: shared parts first, then the Node fields.
        private static void ImageNode(Xnb x, string name, Vector2 position, Color color, Action<Xnb> controller, params Action<Xnb>[] children)
        {
            // The order of writes must match the order the reader reads in, since the content file
            // carries no field names.
            x.Obj<ImageNodeTypeReader>(y =>
            {
                // The Parts object is written as a shared resource naming the "sheet" texture with
                // a 32 by 16 rectangle. Scaled by 4, that rectangle becomes the child's 128 by 64
                // destination.
                y.Shared(p => p.Obj<PartsTypeReader>(q => { q.W.Write("sheet"); q.Rect(0, 0, 32, 16); }));
                BinaryWriterNode(y, name, position, color);
                // A zero where a shared reference would go leaves the node with no controller.
                if (controller == null) y.W.Write7BitEncodedInt(0); else y.Shared(controller);
                // The child count comes before the children, which are written by the same helper
                // recursively.
                y.W.Write(children.Length);
                foreach (Action<Xnb> child in children) child(y);
            });
        }

        private static void BinaryWriterNode(Xnb y, string name, Vector2 position, Color color)
        {
            var w = y.W;
            // Every node gets the same values after its name, position and colour, so parent and
            // child share them. That is why the child's absolute scale of 4 is its own scale times
            // its parent's.
            w.Write(name); w.Write(position.X); w.Write(position.Y); w.Write(1f); w.Write(0f);
            Xnb.WriteColor(w, color); w.Write(true); w.Write(true); w.Write(0);
            w.Write(2f); w.Write(2f); w.Write(0.5f); w.Write(0f); w.Write(0f); w.Write(true);
        }

        private static void Key(Xnb x, int time, Vector2 position, InterpolationType type)
        {
            x.Obj<KeyFrameTypeReader>(k =>
            {
                // Each key holds a time in milliseconds, its interpolation type and a command
                // count of 1, followed by that single Position command.
                k.W.Write(time); k.W.Write((byte)type); k.W.Write(1);
                k.Obj<KeyFrameCommandTypeReader>(c => { c.W.Write((byte)KeyFrameCommandType.Position); c.W.Write(position.X); c.W.Write(position.Y); });
            });
        }

        private static Node Load(TestGame game, InterpolationType type = InterpolationType.Liner)
        {
            // The 64 by 64 "sheet" texture is written before the scene loads, since the part
            // refers to it by name.
            Xnb.Write(game.ContentRoot, "sprites/sheet", x => x.Texture(64, 64));
            Xnb.Write(game.ContentRoot, "sprites/scene", x => x.Obj<SpriteSceneTypeReader>(y => y.List<Node>(1, (z, i) =>
                ImageNode(z, "root", new Vector2(100, 100), new Color(255, 128, 255, 255),
                    t => t.Obj<TimeLineTypeReader>(u => { u.W.Write(false); u.W.Write(2); Key(u, 0, Vector2.Zero, type); Key(u, 100, new Vector2(100, 0), type); }),
                    c => ImageNode(c, "child", new Vector2(10, 0), new Color(128, 255, 255, 255), null)))));
            // The root is the scene's only top-level node.
            return game.Content.Load<SpriteSceneData>("sprites/scene").NodeList[0];
        }

        [Fact]
        public void J07_SpriteAnimation()
        {
            using (TestGame game = new TestGame())
            {
                SpriteManager sprites = null;
                game.Start();
                // The manager is built after Start, once the game's graphics device exists.
                sprites = new SpriteManager(game);
                game.Components.Add(sprites);
                Node root = Load(game);
                List<int> events = new List<int>();
                TimeLineController timeline = (TimeLineController)root.Controller;
                // Each key reports its time when the timeline reaches it, so the list shows which
                // keys have been passed.
                foreach (KeyFrame key in timeline.KeyFrames) key.KeyFrameEvent = (sender, time) => events.Add(time);
                Listener listener = new Listener();
                root.FindNode("child").AddNode(listener);
                Layer layer = new Layer { Sprite = root };
                Texture2D layerImage = null;
                // The post effect receives the layer's rendered image, which is kept here so its
                // width can be checked.
                layer.PostEffect += (batch, image, time) => layerImage = image;
                sprites.AddLayer(layer);

                // Frames advance the timeline 16 ms each, as the second test's 9 + 16 = 25 shows.
                // Three frames reach 48 ms, and the linear keys from 0 to 100 give x = 48.
                game.Frame(3);
                // 48 ms into the timeline; the child is placed, scaled and tinted by its parent.
                Assert.Equal(new Vector2(48, 0), root.AbsoluteCommand.Position);
                Node child = root.FindNode("child");
                // The child's absolute position is its parent's 48 plus its own 10.
                Assert.Equal(new Vector2(58, 0), child.AbsoluteCommand.Position);
                Assert.Equal(new Vector2(4, 4), child.AbsoluteCommand.Scale);
                // Tints multiply per channel: red is 255 × 128 / 255 = 128 and green is 128 × 255
                // / 255 = 128.
                Assert.Equal(new Color(128, 128, 255, 255), child.AbsoluteCommand.Color);
                Assert.Equal(new Rectangle(58, 0, 128, 64), child.AbsoluteCommand.DestinationRectangle);
                // By 48 ms only the key at 0 has been reached.
                Assert.Equal(new[] { 0 }, events);
                Assert.Equal(800, layerImage.Width);

                // A Stop frame holds the node; a Jump goes back to the named frame.
                root.AddNamedFrame(new NamedFrame { Name = "hold", Time = 64, Type = NamedFrameType.Stop });
                // From 48 ms, three frames would pass 64, so the Stop frame clamps the node there
                // and turns IsPlay off.
                game.Frame(3);
                Assert.False(root.IsPlay);
                Assert.Equal(64f, root.AbsoluteCommand.Position.X);
                root.RemoveNamedFrame("hold");
                root.IsPlay = true;
                root.AddNamedFrame(new NamedFrame { Name = "start", Time = 0, Type = NamedFrameType.Play });
                root.AddNamedFrame(new NamedFrame { Name = "again", Time = 90, Type = NamedFrameType.Jump, JumpFrame = "start" });
                // From 64, two frames reach 96, past the Jump at 90, so time goes back toward
                // "start" while play continues.
                game.Frame(2);
                Assert.True(root.Time < 90);
                Assert.True(root.IsPlay);

                // Past the end, the last key holds and raises its event.
                root.RemoveNamedFrame("again");
                // Eight frames carry the time well past 100, the time of the last key.
                game.Frame(8);
                Assert.Equal(new Vector2(100, 0), root.AbsoluteCommand.Position);
                Assert.Equal(100, events[events.Count - 1]);

                // A message sent from anywhere in the tree reaches its target.
                child.SendMessage(7, this, listener, new Message());
                // The message starts at the child and reaches the listener added below it, which
                // records id 7.
                Assert.Equal(new uint[] { 7 }, listener.Received);
            }
        }

        [Fact]
        public void SplineKeysEasePausedNodesHoldAndLayersSort()
        {
            using (TestGame game = new TestGame())
            {
                game.Start();
                SpriteManager sprites = new SpriteManager(game);
                game.Components.Add(sprites);
                Node root = Load(game, InterpolationType.Spline);
                // Only the first layer has a sprite; the other two take part only in sorting.
                Layer[] layers = { new Layer { Priority = 2, Sprite = root }, new Layer { Priority = 1 }, new Layer { Priority = 3 } };
                foreach (Layer layer in layers) sprites.AddLayer(layer);

                // A quarter of the way into a segment ending in a Spline key, the node has gone 0.15625 of it.
                root.Time = 9;
                // The frame moves time from 9 to 25, a quarter of the 100 ms segment. The eased
                // fraction 3t² − 2t³ at t = 0.25 is 0.1875 − 0.03125 = 0.15625, so x = 15.625.
                game.Frame();
                // Layers sort by ascending Priority (1, 2, 3), whatever order they were added in.
                Assert.Equal(new[] { layers[1], layers[0], layers[2] }, sprites.Layers);
                Assert.Equal(15.625f, root.AbsoluteCommand.Position.X, 3);

                // A paused node keeps its time and place.
                root.IsPlay = false;
                game.Frame();
                Assert.Equal(25, root.Time);
                Assert.Equal(15.625f, root.AbsoluteCommand.Position.X, 3);

                // A JumpAndStop to a Play frame holds the node there.
                root.AddNamedFrame(new NamedFrame { Name = "start", Time = 0, Type = NamedFrameType.Play });
                root.AddNamedFrame(new NamedFrame { Name = "back", Time = 40, Type = NamedFrameType.JumpAndStop, JumpFrame = "start" });
                root.IsPlay = true;
                // From 25, the first frame passes 40, so the node jumps to "start" at 0 and stops,
                // and the remaining frames keep it at 0.
                game.Frame(3);
                Assert.False(root.IsPlay);
                Assert.Equal(0, root.Time);
            }
        }
    }
}
