#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Hound.Debug
{
    /// <summary>
    /// One entry of a <seealso cref="DebugMenu"/>: a line of text that raises Selected when the
    /// user picks it.
    /// </summary>
    public class MenuEntry
    {
        #region Properties

        /// <summary>
        /// 表示する文字列
        /// </summary>
        public string Text { get; private set; }

        /// <summary>
        /// 選択された際に発生するイベント
        /// </summary>
        public event EventHandler Selected;

        #endregion

        #region Initialization

        /// <summary>
        /// Constructor.
        /// </summary>
        public MenuEntry(string text)
        {
            Text = text;
        }

        #endregion

        #region Handle Input

        /// <summary>
        /// Raises Selected; the menu calls this when the entry is chosen.
        /// </summary>
        public void OnSelectEntry()
        {
            if (Selected != null) Selected(this, EventArgs.Empty);
        }

        #endregion

        #region Update and Draw

        /// <summary>
        /// Updates the entry.
        /// </summary>
        public virtual void Update(bool isSelected, GameTime gameTime)
        {
        }

        /// <summary>
        /// Draws the text at the position, yellow when selected and white when not.
        /// </summary>
        public virtual void Draw(DebugMenu menu, Vector2 position, bool isSelected, GameTime gameTime)
        {
            Color color = isSelected ? new Color(255, 255, 0) : Color.White;
            menu.SpriteBatch.DrawString(menu.Font, Text, position, color, 0, Vector2.Zero, 1, SpriteEffects.None, 0);
        }

        /// <summary>
        /// The height the entry takes in the menu.
        /// </summary>
        public int GetHeight(DebugMenu menu)
        {
            return menu.Font.LineSpacing;
        }

        #endregion
    }
}
