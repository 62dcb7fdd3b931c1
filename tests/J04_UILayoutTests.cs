/*
 * Builds a layout UI file with parts cut from one 256 by 128 texture, a linear timeline, a spline
 * timeline, a rectangle timeline, a digit skin and a bar skin, then loads it with a font. One test
 * runs three frames, which its comments count as 48 ms, and reads node transforms from
 * AbsoluteCommand. It then draws the scene into a SpriteBatch whose Drawn list records each call's
 * source, destination, position and colour. The assertions compare these with numbers traced by
 * hand from the file's values. The second test uses scene "odd" to run nodes that have undefined
 * parts or no adapter of their own, plus a counter too narrow for its value.
 */
using System;
using System.Linq;
using Hound.Graphics;
using Hound.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J04_UILayoutTests
    {
        private static UIData Layout(TestGame game)
        {
            UiFile file = new UiFile();
            file.Textures["ui.png"] = new Point(256, 128);
            file.Assets.Add("ui.png");
            // frame is a 32 by 16 cut at (64, 32). The digit parts d0 to d9 are 8 by 12 cuts side
            // by side, so digit i starts at x = 8i and 9 starts at 72.
            file.Parts.Add(Tuple.Create("frame", "ui.png", new Rectangle(64, 32, 32, 16)));
            for (int i = 0; i < 10; i++) file.Parts.Add(Tuple.Create("d" + i, "ui.png", new Rectangle(i * 8, 0, 8, 12)));
            // move runs from 0 to 100 ms without looping. Key 0 sets no position, so the node's
            // own (7, 7) is the start. Scale goes from 2 to 3, colour from red 200 to blue 200,
            // and alpha ends at 0.5.
            file.TimeLines.Add(Tuple.Create("move", false, new[]
            {
                new UiKey { Time = 0, Scale = new Vector2(2, 2), Color = new Color(200, 0, 0, 255) },
                new UiKey { Time = 100, Position = new Vector2(100, 50), Scale = new Vector2(3, 3), Color = new Color(0, 0, 200, 255), Alpha = 0.5f },
            }));
            // ease uses Spline keys over 192 ms, from (10, 10) to (110, 60).
            file.TimeLines.Add(Tuple.Create("ease", false, new[]
            {
                new UiKey { Time = 0, Interpolation = InterpolationType.Spline, Position = new Vector2(10, 10) },
                new UiKey { Time = 192, Interpolation = InterpolationType.Spline, Position = new Vector2(110, 60) },
            }));
            // fill widens a rectangle from 0 to 100 over 100 ms.
            file.TimeLines.Add(Tuple.Create("fill", false, new[]
            {
                new UiKey { Time = 0, Rectangle = new Rectangle(0, 0, 0, 10) },
                new UiKey { Time = 100, Rectangle = new Rectangle(0, 0, 100, 10) },
            }));
            file.Skins.Add(new UiNode { Name = "digits", Children = Enumerable.Range(0, 10).Select(i => new UiNode
            {
                Name = i.ToString(), Type = NodeType.Image, Fields = x => x.Str("d" + i).Enum(ImgeFillType.Fit).Bool(false).Bool(false).Rect(0, 0, 8, 12),
            }).ToArray() });
            // The bar skin's only node is an image driven by the fill timeline, and its width
            // follows the bar's Value.
            file.Skins.Add(new UiNode { Name = "bar", Children = new[]
            {
                new UiNode { Name = "fill", Type = NodeType.Image, TimeLine = "fill", Fields = x => x.Str("frame").Enum(ImgeFillType.None).Bool(false).Bool(false).Rect(0, 0, 1, 1) },
            } });
            // The draw checks rely on this order: mover's colour is Drawn[0], the nine-grid's nine
            // pieces come after the image, and the counter's digits come after those. img is
            // flipped horizontally with cut (2, 3, 20, 10). nine has offsets 4, 4, 2 and 2 and
            // scale (2, 1). counter shows 12 in three places.
            file.Scenes.Add(new UiNode
            {
                Name = "layout",
                Children = new[]
                {
                    new UiNode { Name = "mover", Type = NodeType.Text, TimeLine = "move", Position = new Vector2(7, 7), Text = "a", Fields = x => x.Col(Color.White) },
                    new UiNode { Name = "img", Type = NodeType.Image, Position = new Vector2(10, 20), Fields = x => x.Str("frame").Enum(ImgeFillType.None).Bool(true).Bool(false).Rect(2, 3, 20, 10) },
                    new UiNode { Name = "nine", Type = NodeType.NineGrid, Position = new Vector2(200, 100), Scale = new Vector2(2, 1), Fields = x => x.Str("frame").Int(4).Int(4).Int(2).Int(2).Bool(false) },
                    new UiNode { Name = "counter", Type = NodeType.Counter, Value = 12, Position = new Vector2(300, 0), Fields = x => x.Obj<Microsoft.Xna.Framework.Content.ByteReader>(o => o.W.Write((byte)3)).Bool(false).Str("digits") },
                    new UiNode { Name = "bar", Type = NodeType.ProgressBar, Value = 30, Fields = x => x.Bool(false).Str("bar") },
                    new UiNode { Name = "eased", Type = NodeType.Text, TimeLine = "ease", Text = "a", Fields = x => x.Col(Color.White) },
                },
            });
            // Holds an image and a nine-grid whose part "none" is not defined, nodes with no
            // adapter of their own, and a counter whose value 12345 has more digits than its three
            // places.
            file.Scenes.Add(new UiNode
            {
                Name = "odd",
                Children = new[]
                {
                    new UiNode { Name = "lost", Type = NodeType.Image, Fields = x => x.Str("none").Enum(ImgeFillType.Fit).Bool(false).Bool(false).Rect(0, 0, 8, 8) },
                    new UiNode { Name = "lostnine", Type = NodeType.NineGrid, Fields = x => x.Str("none").Int(1).Int(1).Int(1).Int(1).Bool(false) },
                    new UiNode { Name = "list", Type = NodeType.List, Children = new[] { new UiNode { Name = "box", Type = NodeType.SelectBox } } },
                    new UiNode { Name = "scroll", Type = NodeType.ScrollBar },
                    new UiNode { Name = "end", Type = NodeType.ScrollEnd },
                    new UiNode { Name = "wide", Type = NodeType.Counter, Value = 12345, Fields = x => x.Obj<Microsoft.Xna.Framework.Content.ByteReader>(o => o.W.Write((byte)3)).Bool(false).Str("digits") },
                },
            });
            file.Write(game.ContentRoot, "ui/layout");
            Xnb.Write(game.ContentRoot, "ui/font", x => x.Font(typeof(SpriteFontExTypeReader), "a", 12, 0, null));
            UIData data = game.Content.Load<UIData>("ui/layout");
            data.Font = game.Content.Load<SpriteFontEx>("ui/font");
            return data;
        }

        [Fact]
        public void J04_UILayoutAndAnimation()
        {
            using (TestGame game = new TestGame())
            {
                UIManager manager = new UIManager(game);
                game.Components.Add(manager);
                game.Start();
                UISceneAdapter scene = new UISceneAdapter(Layout(game).Scenes["layout"]);
                manager.AddTask(scene);
                UIProgressBarNodeAdapter bar = (UIProgressBarNodeAdapter)scene.Adapters["bar"];
                game.Frame(3);

                // 48 ms into the 100 ms timeline: position, scale, colour and alpha are 48% of the way.
                UINodeAdapter mover = scene.Adapters["mover"];
                // From (7, 7) to (100, 50) leaves 93 and 43 to cover, each multiplied by 0.48.
                Assert.Equal(7 + 93 * 0.48f, mover.AbsoluteCommand.Position.X, 3);
                Assert.Equal(7 + 43 * 0.48f, mover.AbsoluteCommand.Position.Y, 3);
                // 2 + (3 − 2) × 0.48 = 2.48.
                Assert.Equal(2.48f, mover.AbsoluteCommand.Scale.X, 3);
                // A quarter of the way into a segment ending in a Spline key, the node has gone 0.15625 of it.
                Assert.Equal(new Vector2(25.625f, 17.8125f), scene.Adapters["eased"].AbsoluteCommand.Position);

                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                batch.Begin();
                scene.Draw(new GameTime(), batch);
                batch.End();
                // Red is 200 × 0.52 = 104 and blue is 200 × 0.48 = 96. Alpha 1 − 0.5 × 0.48 = 0.76
                // gives 0.76 × 255 = 193.8, which comes out as 193.
                Assert.Equal(new Color(104, 0, 96, 193), batch.Drawn[0].Color);

                // The image cuts its rectangle out of the part and, flipped, moves by the cut width less its own.
                UIImageNodeAdapter img = (UIImageNodeAdapter)scene.Adapters["img"];
                // The part's origin (64, 32) plus the cut offset (2, 3).
                Assert.Equal(new Rectangle(66, 35, 20, 10), img.SrcRect);
                // The node position (10, 20) plus the offset (2, 3) gives (12, 23). The flip adds
                // the part width 32 less the cut width 20, so x is 24.
                Assert.Equal(new Rectangle(12 + 12, 23, 20, 10), img.DstRect);

                // The nine-grid stretches its centre column by the X scale; corners keep their size.
                SpriteBatch.DrawCall[] nine = batch.Drawn.Skip(2).Take(9).ToArray();
                // Top-left corner: the left offset 4 by the top offset 2, taken from the part's
                // origin.
                Assert.Equal(new Rectangle(64, 32, 4, 2), nine[0].Source);
                Assert.Equal(new Rectangle(204, 100, 4, 2), nine[0].Destination);
                // Centre column: part width 32 less 4 + 4 leaves 24, which scale X 2 doubles to
                // 48, starting after the 4-wide corner at 204.
                Assert.Equal(new Rectangle(208, 100, 48, 2), nine[1].Destination);
                // x 256 is 208 + 48, and y 114 is 100 + 2 + 12, just below the 12-high middle row.
                Assert.Equal(new Rectangle(256, 114, 4, 2), nine[7].Destination);
                // The centre source is the part less all offsets: 32 − 8 = 24 wide and 16 − 4 = 12
                // high.
                Assert.Equal(new Rectangle(68, 34, 24, 12), nine[8].Source);
                Assert.Equal(new Rectangle(208, 102, 48, 12), nine[8].Destination);

                // The counter draws the file's 12 in three digits with no leading zero.
                SpriteBatch.DrawCall[] digits = batch.Drawn.Skip(11).Take(2).ToArray();
                // Digit 1 uses d1 at x 8 and digit 2 uses d2 at x 16. The skipped leading place
                // sits at the counter's x 300, so the drawn digits land at 308 and 316, each place
                // 8 wide.
                Assert.Equal(new Rectangle(8, 0, 8, 12), digits[0].Source);
                Assert.Equal(new Vector2(308, 0), digits[0].Position);
                Assert.Equal(new Rectangle(16, 0, 8, 12), digits[1].Source);
                Assert.Equal(new Vector2(316, 0), digits[1].Position);

                // The bar's fill follows Value along its timeline, from the file's value to the one the game sets.
                UIImageNodeAdapter fill = (UIImageNodeAdapter)bar.Adapters["fill"];
                // Value 30 from the file puts the fill at 30% of its timeline, which is 30 wide.
                Assert.Equal(30, fill.DstRect.Width);
                bar.Value = 75;
                game.Frame();
                // After one frame the fill shows the new Value of 75.
                Assert.Equal(75, fill.DstRect.Width);
            }
        }

        [Fact]
        public void NodesWithoutPartsOrAnAdapterOfTheirOwnRunAndWideCountersShowNines()
        {
            using (TestGame game = new TestGame())
            {
                UIManager manager = new UIManager(game);
                game.Components.Add(manager);
                game.Start();
                UISceneAdapter scene = new UISceneAdapter(Layout(game).Scenes["odd"]);
                // SelectBox gets the plain UINodeAdapter.
                Assert.IsType<UINodeAdapter>(scene.Adapters["box"]);
                manager.AddTask(scene);
                game.Frame();

                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                batch.Begin();
                scene.Draw(new GameTime(), batch);
                batch.End();
                // Only the counter draws: 12345 in three digits shows as 999.
                Assert.Equal(3, batch.Drawn.Count);
                // Every place shows 9, whose part d9 starts at x 72.
                Assert.All(batch.Drawn, d => Assert.Equal(new Rectangle(72, 0, 8, 12), d.Source));
            }
        }
    }
}
