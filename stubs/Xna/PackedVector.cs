// Part of the XNA 3.1 stand-in (see README.md). Real work: half-precision packed vectors through System.Half.
using System;

namespace Microsoft.Xna.Framework.Graphics.PackedVector
{
    public struct HalfVector2
    {
        private Half x, y;

        public HalfVector2(float x, float y) { this.x = (Half)x; this.y = (Half)y; }

        public Vector2 ToVector2() { return new Vector2((float)x, (float)y); }
    }
}
