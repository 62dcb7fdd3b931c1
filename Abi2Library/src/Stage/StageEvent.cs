/*
 * Defines a stage event as a type tag and an integer time. The subclasses add a wire colour or a
 * tempo value.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

#region StageEventList
namespace Abi_2_Library.Stage
{
    public class StageEvent
    {
        public StageEventType Type;
        public int Time;
    }

    public class StageEvent_WireColor : StageEvent
    {
        public Color Color;
    }

    public class StageEvent_Tempo : StageEvent
    {
        public int Value;
    }
}
#endregion
