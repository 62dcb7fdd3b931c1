using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using Hound.Graphics;
using Hound.Text;
using Hound.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J05_LocalizedTextTests
    {
        public const string Characters = "abcdefghijklmnopqrstuvwxyz <>/?";

        private static void WriteTexts(TestGame game)
        {
            Xnb.Write(game.ContentRoot, "text/dictionary", x => x.Obj<LocalizedTextDictionaryTypeReader>(y =>
            {
                y.W.Write("en");
                y.Obj(typeof(DictionaryReader<string, string>), z => { z.W.Write(2); z.Str("en").Str("text/en").Str("ja").Str("text/ja"); });
            }));
            foreach (string lang in new[] { "en", "ja" })
            {
                Xnb.Write(game.ContentRoot, "text/" + lang, x => x.Obj<LocalizedTextTypeReader>(y =>
                {
                    y.W.Write("fonts/" + lang);
                    y.Obj(typeof(DictionaryReader<string, string>), z => { z.W.Write(5); z.Str("lang").Str(lang).Str("msg").Str("aaa <b>bbb ccc</b> ddd");
                        z.Str("tagged").Str("<c>aaa bbb</c> ccc ddd").Str("spaced").Str("aaa bbbbb ccc")
                        .Str("escaped").Str("a\\<b ccc <b>ddd</b> eee"); });
                }));
                Xnb.Write(game.ContentRoot, "fonts/" + lang, x => x.Font(typeof(SpriteFontExTypeReader), Characters, lang == "en" ? 12 : 16, 0, '?'));
            }
        }

        private static LocalizedTextDictionary Load(TestGame game, string culture)
        {
            CultureInfo previous = CultureInfo.CurrentCulture;
            CultureInfo.CurrentCulture = new CultureInfo(culture);
            try
            {
                return new ContentManager(game.Services, "Content").Load<LocalizedTextDictionary>("text/dictionary");
            }
            finally
            {
                CultureInfo.CurrentCulture = previous;
            }
        }

        // A scene of one localized text node, 75 wide unless given, showing text id.
        private static UIData TextScene(TestGame game, string id, float width = 75, UIColumnArrangementType column = UIColumnArrangementType.None)
        {
            UiFile file = new UiFile();
            file.Scenes.Add(new UiNode { Name = "s", Children = new[]
            {
                new UiNode { Name = "msg", Type = NodeType.LocalizedText, Text = id,
                    Fields = x => x.Col(Color.White).Vec2(width, 40).Enum(UIRowArrangementType.None).Enum(column) },
            } });
            file.Write(game.ContentRoot, "ui/" + id);
            return game.Content.Load<UIData>("ui/" + id);
        }

        [Fact]
        public void J05_LocalizedText()
        {
            using (TestGame game = new TestGame())
            {
                UIManager manager = new UIManager(game);
                game.Components.Add(manager);
                game.Start();
                WriteTexts(game);
                LocalizedTextDictionary ja = Load(game, "ja-JP");
                Assert.Equal("ja", ja["lang"]);
                Assert.Equal(16, ja.Font.LineSpacing);
                LocalizedTextDictionary fallback = Load(game, "fr-FR");
                Assert.Equal("en", fallback["lang"]);
                Assert.Equal(12, fallback.Font.LineSpacing);

                UIData data = TextScene(game, "msg");
                data.TextList = fallback;
                UISceneAdapter scene = new UISceneAdapter(data.Scenes["s"]);
                manager.AddTask(scene);
                game.Frame(2);

                // Wrapped at the box's width between words; the markup takes no room and is not drawn, and the bold
                // run is closed and reopened across the break.
                Assert.Equal(new[] { "aaa bbb", "ccc ddd" }, Drawn(game, scene));
                Assert.Equal(new[] { "aaa <b>bbb</b>", "<b>ccc</b> ddd" }, Lines(scene.Adapters["msg"]));
            }
        }

        // The characters the scene draws, a string per line.
        private static string[] Drawn(TestGame game, UISceneAdapter scene)
        {
            SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
            batch.Begin();
            scene.Draw(new GameTime(), batch);
            batch.End();
            return batch.Drawn.GroupBy(d => d.Position.Y)
                .Select(g => new string(g.Select(d => Characters[d.Source.Value.X / 8]).ToArray())).ToArray();
        }

        private static string[] Lines(UINodeAdapter text)
        {
            object list = typeof(UILocalizedTextNodeAdapter).GetField("TextList", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(text);
            return ((List<StringBuilder>)list).Select(b => b.ToString()).ToArray();
        }

        [Fact]
        public void BreaksKeepTagsInPlaceAndWordsWholeWithSpacing()
        {
            using (TestGame game = new TestGame().Start())
            {
                WriteTexts(game);
                UIData data = TextScene(game, "tagged");
                data.TextList = Load(game, "en-US");
                // A closing tag just before the space dropped at a break ends the first line, and the next has no tag.
                Assert.Equal(new[] { "<c>aaa bbb</c>", "ccc ddd" }, Lines(new UISceneAdapter(data.Scenes["s"]).Adapters["msg"]));

                // An escaped '<' keeps its backslash for the font, and the tags after it stay in place.
                data = TextScene(game, "escaped");
                data.TextList = Load(game, "en-US");
                UISceneAdapter scene = new UISceneAdapter(data.Scenes["s"]);
                // The scene hands its scale to its nodes from its second update on.
                scene.Update(new GameTime());
                scene.Update(new GameTime());
                Assert.Equal(new[] { "a<b ccc", "ddd eee" }, Drawn(game, scene));
                Assert.Equal(new[] { "a\\<b ccc", "<b>ddd</b> eee" }, Lines(scene.Adapters["msg"]));

                // The look-ahead counts the spacing before the rest of a word, so the word moves down whole.
                data = TextScene(game, "spaced", 105);
                data.TextList = Load(game, "en-US");
                data.TextList.Font.Spacing = 2;
                Assert.Equal(new[] { "aaa ", "bbbbb ", "ccc" }, Lines(new UISceneAdapter(data.Scenes["s"]).Adapters["msg"]));

                // A vertically centred line has its middle at the middle of the 40 high box; the test font's glyphs
                // start 2 below the line's top.
                data = TextScene(game, "lang", 75, UIColumnArrangementType.Center);
                data.TextList = Load(game, "en-US");
                scene = new UISceneAdapter(data.Scenes["s"]);
                scene.Update(new GameTime());
                scene.Update(new GameTime());
                SpriteBatch batch = new SpriteBatch(game.GraphicsDevice);
                batch.Begin();
                scene.Draw(new GameTime(), batch);
                batch.End();
                Assert.Equal(20f - data.TextList.Font.MeasureString("en").Y / 2 + 2, batch.Drawn[0].Position.Y);
            }
        }

        [Fact]
        public void AnUnknownTextIdAndAMissingLanguageThrow()
        {
            using (TestGame game = new TestGame().Start())
            {
                WriteTexts(game);
                UIData data = TextScene(game, "none");
                data.TextList = Load(game, "en-US");
                Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => new UISceneAdapter(data.Scenes["s"]));

                // The default language must be in the table when the culture's is not.
                Xnb.Write(game.ContentRoot, "text/dictionary", x => x.Obj<LocalizedTextDictionaryTypeReader>(y =>
                {
                    y.W.Write("de");
                    y.Obj(typeof(DictionaryReader<string, string>), z => { z.W.Write(1); z.Str("ja").Str("text/ja"); });
                }));
                Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => Load(game, "fr-FR"));
            }
        }
    }
}
