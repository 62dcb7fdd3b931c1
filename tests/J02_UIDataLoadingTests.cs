/*
 * Builds a UI description in memory, writes it as a content file under the test game's content
 * root, and loads it back as UIData through the content manager, checking that each value lands on
 * the right object. Each node's Fields lambda writes its type-specific values in sequence. The
 * order of the Str, Enum, Bool and other calls must therefore match the order in which each
 * NodeType's values are read back, and the assertions confirm which written value became which
 * property. The scene holds one node of every NodeType, and names of skins, parts and files come
 * back resolved to the loaded objects.
 */
using System.Linq;
using Hound.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J02_UIDataLoadingTests
    {
        /// <summary>
        /// Writes one byte as a ByteReader-typed object. The counter's digit count is stored this
        /// way and read back as Digit below.
        /// </summary>
        private static Xnb Byte(Xnb x, byte b) { return x.Obj<ByteReader>(o => o.W.Write(b)); }

        [Fact]
        public void J02_UIDataLoading()
        {
            using (TestGame game = new TestGame().Start())
            {
                UiFile file = new UiFile();
                // Gives ui.png a 256 by 128 texture, which the Width check below reads back.
                file.Textures["ui.png"] = new Point(256, 128);
                file.Assets.Add("ui.png");
                // missing.png is listed as an asset but has no texture entry, so its file entry
                // loads with a null Texture.
                file.Assets.Add("missing.png");
                file.Parts.Add(System.Tuple.Create("frame", "ui.png", new Rectangle(0, 0, 64, 32)));
                // This part names a file that is not among the assets, so its File comes back
                // null.
                file.Parts.Add(System.Tuple.Create("orphan", "nowhere.png", new Rectangle(1, 2, 3, 4)));
                // Key 0 sets only Alpha, so UseAlpha is on and UsePosition is off for it. Key 1
                // sets Position and Color, which turns on UseColor. The true argument makes the
                // timeline loop.
                file.TimeLines.Add(System.Tuple.Create("fade", true, new[] { new UiKey { Time = 0, Alpha = 0.5f }, new UiKey { Time = 100, Position = new Vector2(5, 6), Color = Color.Black } }));
                // Each frame row holds a name, a time in ms, a NamedFrameType and a jump target.
                // The image fields are the part name, fill type, horizontal flip, vertical flip
                // and cut rectangle, as the checks on node 0 show.
                file.Skins.Add(new UiNode { Name = "digits", Frames = new[] { new object[] { "Push", 100, NamedFrameType.Play, null } },
                    Children = new[] { new UiNode { Name = "0", Type = NodeType.Image, Fields = x => x.Str("frame").Enum(ImgeFillType.Fit).Bool(true).Bool(false).Rect(1, 2, 3, 4) } } });
                // Field order per node, as the checks below confirm. Counter is a digit byte, a
                // flag and a skin name. LocalizedText is colour, size, row arrangement and column
                // arrangement. Button is button type, a flag, press type, next scene, skin and
                // part. NineGrid is the left, right, top and bottom offsets, then NoCenter.
                // ProgressBar is MaxBlink, then skin. Cursor is its offset. Down, TimeLine,
                // Position, Enable, Alpha and Value are common node properties.
                file.Scenes.Add(new UiNode
                {
                    Name = "menu", DefaultFocus = "button", Frames = new[] { new object[] { "TransTo", 200, NamedFrameType.Jump, "Normal" } },
                    Children = new[]
                    {
                        new UiNode { Name = "counter", Type = NodeType.Counter, Fields = x => Byte(x, 3).Bool(true).Str("digits") },
                        new UiNode { Name = "presenter", Type = NodeType.ImagePresenter, Fields = x => x.Enum(ImgeFillType.None).Bool(false).Bool(true) },
                        new UiNode { Name = "text", Type = NodeType.Text, Fields = x => x.Col(new Color(1, 2, 3, 4)), Text = "hello" },
                        new UiNode { Name = "ltext", Type = NodeType.LocalizedText, Fields = x => x.Col(Color.White).Vec2(100, 40).Enum(UIRowArrangementType.Center).Enum(UIColumnArrangementType.Buttom) },
                        new UiNode { Name = "skin", Type = NodeType.Skin, Fields = x => x.Str("digits").Str("frame") },
                        new UiNode { Name = "nine", Type = NodeType.NineGrid, Fields = x => x.Str("frame").Int(1).Int(2).Int(3).Int(4).Bool(true) },
                        new UiNode { Name = "button", Type = NodeType.Button, Fields = x => x.Enum(ButtonNodeType.Navigation).Bool(true).Enum(PadPressType.A).Str("next").Str("digits").Str("frame"),
                            Down = "bar", TimeLine = "fade", Position = new Vector2(10, 20), Enable = false, Alpha = 0.5f },
                        new UiNode { Name = "list", Type = NodeType.List, Children = new[] { new UiNode { Name = "box", Type = NodeType.SelectBox } } },
                        new UiNode { Name = "bar", Type = NodeType.ProgressBar, Fields = x => x.Bool(true).Str("digits"), Value = 50 },
                        new UiNode { Name = "cursor", Type = NodeType.Cursor, Fields = x => x.Vec2(-8, 0).Str("digits") },
                        new UiNode { Name = "scroll", Type = NodeType.ScrollBar },
                        new UiNode { Name = "end", Type = NodeType.ScrollEnd },
                        new UiNode { Name = "custom", Type = NodeType.Custom },
                    },
                });
                file.Write(game.ContentRoot, "ui/menu");

                UIData data = game.Content.Load<UIData>("ui/menu");
                Assert.Equal(256, data.Files["ui.png"].Texture.Width);
                Assert.Null(data.Files["missing.png"].Texture);
                Assert.Equal(new Rectangle(0, 0, 64, 32), data.Parts["frame"].CutRectangle);
                // A part finds its file by name, so GetTexture returns the same object held by the
                // ui.png entry.
                Assert.Same(data.Files["ui.png"].Texture, data.Parts["frame"].GetTexture());
                Assert.Null(data.Parts["orphan"].File);

                TimeLineData fade = data.TimeLines["fade"];
                Assert.True(fade.IsLoop);
                Assert.True(fade.KeyFrames[0].UseAlpha);
                Assert.False(fade.KeyFrames[0].UsePosition);
                Assert.Equal(new Vector2(5, 6), fade.KeyFrames[1].Position);
                Assert.True(fade.KeyFrames[1].UseColor);

                SkinData skin = data.Skins["digits"];
                Assert.Equal("Push", skin.NamedFrame[0].Name);
                ImageNode zero = (ImageNode)skin.Nodes[0];
                Assert.Equal(ImgeFillType.Fit, zero.Fill);
                Assert.True(zero.FlipHorizontally);
                Assert.Equal(new Rectangle(1, 2, 3, 4), zero.Rectangle);

                SceneData scene = data.Scenes["menu"];
                Assert.Equal("button", scene.DefaultFocus);
                Assert.Equal("Normal", scene.NamedFrame[0].JumpFrame);
                // Thirteen top-level nodes. The SelectBox inside list is a child of that node, not
                // of the scene.
                Assert.Equal(13, scene.Nodes.Count);
                Assert.Equal(new[] { NodeType.Counter, NodeType.ImagePresenter, NodeType.Text, NodeType.LocalizedText, NodeType.Skin, NodeType.NineGrid,
                    NodeType.Button, NodeType.List, NodeType.ProgressBar, NodeType.Cursor, NodeType.ScrollBar, NodeType.ScrollEnd, NodeType.Custom },
                    scene.Nodes.Select(n => n.Type));
                CounterNode counter = (CounterNode)scene.Nodes[0];
                Assert.Equal(3, counter.Digit);
                // Skin names resolve to the shared SkinData instance rather than a copy.
                Assert.Same(skin, counter.SkinsData);
                // The presenter's second Bool is true, and it is the vertical flip.
                Assert.True(((ImagePresenterNode)scene.Nodes[1]).FlipVertically);
                Assert.Equal(new Color(1, 2, 3, 4), ((TextNode)scene.Nodes[2]).Color);
                Assert.Equal("hello", scene.Nodes[2].Text);
                LocalizedTextNode ltext = (LocalizedTextNode)scene.Nodes[3];
                Assert.Equal(new Vector2(100, 40), ltext.Size);
                Assert.Equal(UIColumnArrangementType.Buttom, ltext.ColumnArrangement);
                // A Skin node's second string is its part name.
                Assert.Equal("frame", ((SkinNode)scene.Nodes[4]).Parts);
                NineGridNode nine = (NineGridNode)scene.Nodes[5];
                Assert.Equal(new[] { 1, 2, 3, 4 }, new[] { nine.LeftOffset, nine.RightOffset, nine.TopOffset, nine.BottomOffset });
                Assert.True(nine.NoCenter);
                ButtonNode button = (ButtonNode)scene.Nodes[6];
                Assert.Equal(ButtonNodeType.Navigation, button.ButtonType);
                Assert.Equal(PadPressType.A, button.PressType);
                Assert.Equal("next", button.NextScene);
                // The node's Down link becomes NaviDown.
                Assert.Equal("bar", button.NaviDown);
                Assert.Equal("fade", button.TimeLine);
                Assert.Equal(new Vector2(10, 20), button.Position);
                Assert.False(button.Enable);
                Assert.Equal(0.5f, button.Alpha);
                Assert.IsType<SelectBoxNode>(scene.Nodes[7].Nodes[0]);
                Assert.True(((ProgressBarNode)scene.Nodes[8]).MaxBlink);
                // Value is held as a float.
                Assert.Equal(50f, scene.Nodes[8].Value);
                Assert.Equal(new Vector2(-8, 0), ((CursorNode)scene.Nodes[9]).Offset);
                // Custom has no node class of its own, so it loads as plain NodeData.
                Assert.IsType<NodeData>(scene.Nodes[12]);
            }
        }
    }
}
