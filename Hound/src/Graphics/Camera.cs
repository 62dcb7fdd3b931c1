/*
 * Holds the settings of a perspective camera and turns them into View and Projection matrices in
 * Update. The view looks from Position toward LookAt, with Up as the upward direction. The
 * projection uses the field of view, the aspect ratio and the near and far clip distances.
 * Changing a property has no effect until the next Update rebuilds both matrices, so View and
 * Projection always reflect the last Update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Graphics
{
    public class Camera : GameComponent
    {
        /// <summary>
        /// Written only in Update, so before the first Update it holds the struct's default value.
        /// </summary>
        private Matrix view;
        public Matrix View
        {
            get { return view; }
        }

        private Matrix projection;
        public Matrix Projection
        {
            get { return projection; }
        }

        private Vector3 position;
        /// <summary>
        /// カメラの座標を取得、設定を行います
        /// </summary>
        public Vector3 Position
        {
            get { return this.position; }
            set { this.position = value; }
        }
        
        private Vector3 lookAt = Vector3.Zero;
        public Vector3 LookAt
        {
            get { return lookAt; }
            set { lookAt = value; }
        }

        private Vector3 up = Vector3.Up;
        public Vector3 Up
        {
            get { return up; }
            set { up = value; }
        }

        private float aspectRatio = 4.0f / 3.0f;
        public float AspectRatio
        {
            get { return aspectRatio; }
            set { aspectRatio = value; }
        }

        /// <summary>
        /// Stored in radians, so 45 degrees is about 0.785; the projection call needs a value
        /// between 0 and pi.
        /// </summary>
        private float fieldOfView = MathHelper.ToRadians(45);
        public float FieldOfView
        {
            get { return fieldOfView; }
            set { fieldOfView = value; }
        }

        /// <summary>
        /// The projection call needs 0 &lt; NearPlaneDistance &lt; FarPlaneDistance.
        /// </summary>
        private float nearPlaneDistance = 1.0f;
        public float NearPlaneDistance
        {
            get { return nearPlaneDistance; }
            set { nearPlaneDistance = value; }
        }

        private float farPlaneDistance = 1000000.0f;
        public float FarPlaneDistance
        {
            get { return farPlaneDistance; }
            set { farPlaneDistance = value; }
        }

        public Camera(Microsoft.Xna.Framework.Game game) : base(game) { }

        public override void Update(GameTime gameTime)
        {
            // The look direction is LookAt minus Position, so the two must differ, and Up must not
            // be parallel to that direction.
            view = Matrix.CreateLookAt(Position, LookAt, Up);
            projection = Matrix.CreatePerspectiveFieldOfView(FieldOfView, AspectRatio,
                NearPlaneDistance, FarPlaneDistance);
        }
    }
}
