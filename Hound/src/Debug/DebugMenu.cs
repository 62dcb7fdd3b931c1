/*
 * Draws a vertical list of MenuEntry items with an optional centred title, and moves a selection
 * through the list with gamepad input from all four player slots. The constructor creates one
 * PadTrigger per PlayerIndex and registers each with the base component list. Update reads the
 * triggers after base.Update, changes selectedEntry, and then tells every entry whether it is the
 * selected one. Pressing A or Start calls OnSelectEntry, which forwards to the chosen entry.
 * LoadContent must run before Draw, because it creates the SpriteBatch and loads the font from the
 * Content/Debug root set in the constructor.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using System.Linq;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
#endregion

namespace Hound.Debug
{
    /// <summary>
    /// Base class for screens that contain a menu of options. The user can
    /// move up and down to select an entry.
    /// </summary>
    public class DebugMenu : Hound.Utility.HierarchicalDrawableComponent
    {
        #region Fields

        /// <summary>
        /// Index into Entries of the highlighted item. Update wraps it at both ends and resets it
        /// to 0 if entries were removed so that it lies past the end.
        /// </summary>
        int selectedEntry = 0;
        Input.PadTrigger[] padtrigger;

        #endregion

        #region Properties

        /// <summary>
        /// スプライトバッチ
        /// </summary>
        public SpriteBatch SpriteBatch { get; private set; }
        /// <summary>
        /// フォント
        /// </summary>
        public SpriteFont Font { get; private set; }
        /// <summary>
        /// コンテンツの参照
        /// </summary>
        public ContentManager Content { get; private set; }
        /// <summary>
        /// メニュー要素
        /// </summary>
        public List<MenuEntry> Entries { get; private set; }
        /// <summary>
        /// メニュータイトル
        /// </summary>
        public string Title { get; set; }

        #endregion

        #region Initialization


        /// <summary>
        /// Constructor.
        /// </summary>
        public DebugMenu(Game game) : base(game)
        {
            Entries = new List<MenuEntry>();
            // One trigger per player slot, with indices 0 to 3 cast to PlayerIndex, so any
            // connected pad can drive the menu.
            padtrigger = new Input.PadTrigger[4];
            for (int scount = 0; scount < 4; scount++)
            {
                padtrigger[scount] = new Hound.Input.PadTrigger(game, (PlayerIndex)scount);
                base.Components.Add(padtrigger[scount]);
            }
            // The menu has its own ContentManager, so UnloadContent unloads only what this menu
            // loaded.
            Content = new ContentManager(game.Services);
            Content.RootDirectory = "Content/Debug";
        }
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// リソースの読み込みの完了
        /// </summary>
        protected override void LoadContent()
        {
            SpriteBatch = new SpriteBatch(Game.GraphicsDevice);
            Font = Content.Load<SpriteFont>("PresentFont");
            base.LoadContent();
        }
        /// <summary>
        /// リソースの開放
        /// </summary>
        protected override void UnloadContent()
        {
            SpriteBatch.Dispose();
            Content.Unload();
            base.UnloadContent();
        }

        /// <summary>
        /// 後片付け
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        #endregion

        #region Handle Input
        /// <summary>
        /// Notifies the chosen entry that it got selected.
        /// </summary>
        /// <param name="entryIndex">Index of the selected entry.</param>
        public virtual void OnSelectEntry(int entryIndex)
        {
            // Throws for an index outside 0..Count-1 instead of ignoring it. Update checks for an
            // empty list before calling.
            if ((entryIndex < 0) || (Entries.Count <= entryIndex)) throw new InvalidOperationException("指定されたインデックスは無効です。");
            Entries[entryIndex].OnSelectEntry();
        }
        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the menu.
        /// </summary>
        /// <param name="gameTime"></param>
        public override void Update(GameTime gameTime)
        {
            // Entries can shrink between frames. For example, a selection of 4 with 3 entries left
            // becomes 0 here.
            if (selectedEntry >= Entries.Count) selectedEntry = 0;
            // パッド入力判定
            base.Update(gameTime);
            for (int pcount = 0; pcount < padtrigger.Length; pcount++)
            {
                // Each branch breaks out of the loop, so only the first pad in index order that
                // shows an input acts in a frame. Two pads cannot move the selection twice in one
                // frame.
                if (padtrigger[pcount].IsPress(Buttons.DPadUp) || padtrigger[pcount].IsLeftStickUp())
                {
                    selectedEntry--;
                    if (selectedEntry < 0)
                    {
                        // Wraps upward: with 3 entries, moving up from 0 gives -1 and then 2.
                        selectedEntry = Entries.Count - 1;
                    }
                    break;
                }
                else if (padtrigger[pcount].IsPress(Buttons.DPadDown) || padtrigger[pcount].IsLeftStickDown())
                {
                    selectedEntry++;
                    if (selectedEntry >= Entries.Count)
                    {
                        // Wraps downward: with 3 entries, moving down from 2 gives 3 and then 0.
                        selectedEntry = 0;
                    }
                    break;
                }
                else if (padtrigger[pcount].IsPress(Buttons.A) || padtrigger[pcount].IsPress(Buttons.Start))
                {
                    // With no entries there is nothing to select.
                    if (Entries.Count > 0) { OnSelectEntry(selectedEntry); }
                    break;
                }

            }
            // Runs after input handling, so each entry sees this frame's selection when it
            // updates.
            for (int i = 0; i < Entries.Count; ++i)
            {
                bool isSelected = (i == selectedEntry);
                Entries[i].Update(isSelected, gameTime);
            }
        }

        /// <summary>
        /// Draws the entire menu.
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // 画面情報
            float screenwidth = GraphicsDevice.Viewport.Width;

            // 定義した先頭基点
            Vector2 position = new Vector2(100, 150);

            SpriteBatch.Begin();

            // 項目群の描画
            for (int i = 0; i < Entries.Count; i++)
            {
                MenuEntry entry = Entries[i];
                bool isSelected = (i == selectedEntry);
                entry.Draw(this, position, isSelected, gameTime);
                // Entries stack downward from (100, 150), and each one advances Y by its own
                // height, so entries may differ in height.
                position.Y += entry.GetHeight(this);
            }
            if (!string.IsNullOrEmpty(Title))
            {
                // メニュータイトルの描画
                Vector2 titlePosition = new Vector2(screenwidth / 2, 80);
                // Using half the measured size as the origin centres the title on x = screen width
                // / 2, y = 80. The 1.25 scale is applied around that centre.
                Vector2 titleOrigin = Font.MeasureString(Title) / 2;
                Color titleColor = new Color(192, 192, 192);
                float titleScale = 1.25f;
                SpriteBatch.DrawString(Font, Title, titlePosition, titleColor, 0, titleOrigin, titleScale, SpriteEffects.None, 0);
            }
            SpriteBatch.End();
            base.Draw(gameTime);
        }
        #endregion
    }
}
