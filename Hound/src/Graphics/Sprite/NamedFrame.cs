/*
 * Holds one named frame entry as four public fields: a Name, an integer Time, a NamedFrameType and
 * a JumpFrame string. It has no behavior of its own.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Hound.Graphics.Sprite
{
    //===================================================
    // [NamedFrameクラス]
    //===================================================
    public class NamedFrame
    {
        public string Name;
        public int Time;
        public NamedFrameType Type;
        public string JumpFrame;
    }


}
