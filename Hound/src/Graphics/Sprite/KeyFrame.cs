/*
 * Holds one point on a sprite timeline: its time, the interpolation used when blending toward it
 * from the previous key, an optional callback, and the commands that set sprite properties at that
 * point. TimeLineController sorts keys by Time and reads the rest.
 */
#region Using Statements
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;
using Hound.Graphics.Sprite;
#endregion

namespace Hound.Graphics.Sprite
{
    public class KeyFrame
    {
        #region Field

        private InterpolationType interpolation;
        private int time;
        private KeyFrameEventHandler keyframeevent = null;
        List<KeyFrameCommand> commandlist = new List<KeyFrameCommand>();

        #endregion Field


        #region Properties

        public InterpolationType InterpolationType
        {
            get { return interpolation; }
            set { interpolation = value; }
        }

        public int Time
        {
            get { return time; }
            set { time = value; }
        }

        /// <summary>
        /// キーフレーム時間に到達したときのイベント
        /// </summary>
        public KeyFrameEventHandler KeyFrameEvent
        {
            get { return keyframeevent; }
            set { keyframeevent = value; }
        }

        public List<KeyFrameCommand> Commands
        {
            // Getter only: the list object itself stays fixed, but callers add and remove commands
            // through it.
            get { return commandlist; }
        }

        #endregion Properties
    }
}
