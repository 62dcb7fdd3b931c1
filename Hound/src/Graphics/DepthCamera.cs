/*
 * Places the camera on a circle around LookAt and then lets the base Update build the matrices.
 * Height lifts the camera along the axis that Up points on, while Angle (in radians) and Depth set
 * its place around that axis. Each Update recomputes Position, so a Position set directly is
 * overwritten.
 */
using System;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Graphics
{
    public class DepthCamera : Camera
    {
        float angle = 0.0f;
        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        private float depth = 300.0f;
        public float Depth 
        {
            get { return depth; }
            set { depth = value; }
        }

        float height = 70.0f;
        public float Height
        {
            get { return height; }
            set { height = value; }
        }

        public DepthCamera(Microsoft.Xna.Framework.Game game) : base(game) { }

        public override void Update(GameTime gameTime)
        {
            Vector3 cameraPos;
            cameraPos = new Vector3();

            // The axis is chosen by exact comparison with 1.0f, so any Up that is not exactly 1 on
            // X or Y uses Z as the height axis. Example with Up = Vector3.Up, LookAt at the
            // origin, angle 0, depth 300 and height 70: the camera goes to (0, 70, 300); at angle
            // pi/2 it goes to about (300, 70, 0).
            if (this.Up.X == 1.0f)
            {
                cameraPos.X = LookAt.X + height;
                cameraPos.Y = LookAt.Y + (float)Math.Sin(angle) * depth;
                cameraPos.Z = LookAt.Z + (float)Math.Cos(angle) * depth;
            }
            else if (this.Up.Y == 1.0f)
            {
                cameraPos.Y = LookAt.Y + height;
                cameraPos.X = LookAt.X + (float)Math.Sin(angle) * depth;
                cameraPos.Z = LookAt.Z + (float)Math.Cos(angle) * depth;
            }
            else
            {
                cameraPos.Z = LookAt.Z + height;
                cameraPos.Y = LookAt.Y + (float)Math.Sin(angle) * depth;
                cameraPos.X = LookAt.X + (float)Math.Cos(angle) * depth;
            }

            Position = cameraPos;
            // Comes after the Position assignment so the view matrix uses the new position.
            base.Update(gameTime);
        }
    }
}
