/*
 * Declares game-time update delegate signatures and flag options for appending numbers.
 */
namespace Hound.Utility {
    using System;
    using Microsoft.Xna.Framework;

    public delegate void StateUpdateFunction(GameTime gameTime);
    public delegate void UpdateFunction(GameTime gametime);
    /// <summary>
    /// The bits combine: PositiveSign | NumberGroup is 3, and None (0) means neither.
    /// </summary>
    [Flags]
    public enum AppendNumberOptions
    {
        None = 0,
        PositiveSign = 1,
        NumberGroup = 2
    }
}
