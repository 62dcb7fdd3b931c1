/*
 * Settable layout and sound settings for a controller selection screen: sound-effect names for
 * decide and cancel, pad colours for the disconnected, connected and assigned states, and source
 * rectangles with destination positions for the title, controller, panel and player-label sprites.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Abi_2_Library.Menu
{
    public class ControllerSelectParameters
    {
        public string SE_Decide { get; set; }
        public string SE_Cancel { get; set; }

        public Color DisconnectPadColor { get; set; }
		public Color ConnectedPadColor { get; set; }
        public Color AssignedPadColor { get; set; }

        public Rectangle ScreenTitleSrc { get; set; }
        public Vector2 ScreenTitleDst { get; set; }

        public Rectangle ControllerSrc { get; set; }
        public List<Vector2> ControllerDst { get; set; }
        public List<Rectangle> ControllerIdSrc { get; set; }
        public Vector2 ControllerIdOfs { get; set; }

        public Rectangle PanelSrc { get; set; }
        public List<Vector2> PanelDst { get; set; }

        public List<Rectangle> PlayerStrSrc { get; set; }
        public List<Vector2> PlayerStrDst { get; set; }
        public List<Vector2> PlayerControllerDst { get; set; }
    }
}
