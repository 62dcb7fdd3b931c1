/*
 * Builds a camera's view and projection matrices from the scene graph on each update. It reads the
 * world positions of two other nodes, one it looks at and one it looks from, and combines them
 * with its own up vector, aspect ratio, field of view and clip distances. The matrices are
 * recomputed only inside Update, which the base class calls during its traversal. So View and
 * Projection hold their default values until the first update, and afterwards reflect the settings
 * as of the last one.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Graphics.SceneGraph
{
    /// <summary>
    /// シーングラフのカメラ情報
    /// </summary>
    public class SceneGraphCamera : SceneGraphNode
    {
        /// <summary>
        /// ビュー変換行列
        /// </summary>
        private Matrix view;

        /// <summary>
        /// 射影変換行列
        /// </summary>
        private Matrix projection;

        /// <summary>
        /// ビュー変換行列を取得
        /// </summary>
        public Matrix View
        {
            get
            {
                // Matrix is a struct, so callers receive a copy and cannot alter the stored
                // matrix.
                return this.view;
            }
        }

        /// <summary>
        /// 射影変換行列を取得
        /// </summary>
        public Matrix Projection
        {
            get
            {
                return this.projection;
            }
        }

        /// <summary>
        /// カメラの上方向ベクトルを設定 get / set.
        /// </summary>
        public Vector3 Up
        {
            get
            {
                return this.up;
            }

            set
            {
                this.up = value;
            }
        }

        /// <summary>
        /// カメラの画面アスペクト比を設定 get / set.
        /// </summary>
        public float AspectRatio
        {
            get
            {
                return this.aspectRatio;
            }

            set
            {
                this.aspectRatio = value;
            }
        }

        /// <summary>
        /// カメラの画角を設定 get / set.
        /// </summary>
        public float FieldOfView
        {
            get
            {
                return this.fieldOfView;
            }

            set
            {
                this.fieldOfView = value;
            }
        }

        /// <summary>
        /// カメラのクリッピング開始奥行きを設定 get / set.
        /// </summary>
        public float NearPlaneDistance
        {
            get
            {
                return this.nearPlaneDistance;
            }

            set
            {
                this.nearPlaneDistance = value;
            }
        }

        /// <summary>
        /// カメラのクリッピング終了奥行きを設定 get / set.
        /// </summary>
        public float FarPlaneDistance
        {
            get
            {
                return this.farPlaneDistance;
            }

            set
            {
                this.farPlaneDistance = value;
            }
        }

        /// <summary>
        /// カメラが注視対象.
        /// </summary>
        public SceneGraphNode LookAt
        {
            set
            {
                lookat = value;
            }
            get
            {
                return lookat;
            }
        }

        /// <summary>
        /// ビュー行列を作るときに参照するポジション.
        /// </summary>
        public SceneGraphNode Position
        {
            // This hides the inherited Vector3 Position only where the object is seen as a
            // SceneGraphCamera. The base class's transform step still reads the inherited vector,
            // so the camera node keeps its own local placement.
            set
            {
                position = value;
            }
            get
            {
                return position;
            }
        }



        // 以下Privateメンバー
        private Vector3 up              = Vector3.Up;
        /// <summary>
        /// Width over height: for example, 800 by 600 gives 1.333.
        /// </summary>
        private float aspectRatio       = 4.0f / 3.0f;
        /// <summary>
        /// The projection call expects radians, so 45 degrees is converted to about 0.785.
        /// </summary>
        private float fieldOfView       = MathHelper.ToRadians(45.0f);
        private float nearPlaneDistance = 1.0f;
        private float farPlaneDistance  = 1000000.0f;
        private SceneGraphNode lookat;
        private SceneGraphNode position;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">シーングラフマネージャ</param>
        public SceneGraphCamera(SceneGraphManager manager) : base(manager)
        {
        }

        /// <summary>
        /// カメラの更新
        /// </summary>
        /// <param name="parent">親ノード</param>
        /// <param name="gameTime">経過時間</param>
        protected override void Update(SceneGraphNode parent, GameTime gameTime)
        {
            // Both nodes must be assigned before the first update that reaches this camera. The
            // setters accept null, so a missing node is only reported here, on every update.
            if (this.LookAt == null)
            {
                throw new System.InvalidOperationException("注視点が設定されていません");
            }

            if (this.Position == null)
            {
                throw new System.InvalidOperationException("カメラ位置が設定されていません");
            }

            // Transforming the origin by an absolute transform yields that node's world-space
            // translation, for example (10, 0, 5) for a node whose absolute transform is a pure
            // translation by that vector. These transforms are whatever the last traversal stored,
            // so the target and eye nodes reflect the current frame only if they were updated
            // before this camera.
            Vector3 target   = Vector3.Transform(Vector3.Zero, lookat.AbsoluteTransform);
            Vector3 position = Vector3.Transform(Vector3.Zero, this.position.AbsoluteTransform);

            // カメラ行列の更新
            this.view = Matrix.CreateLookAt(position, target, Up);
            // The projection depends only on the four settings, so a change to any of them takes
            // effect at the next update.
            this.projection = Matrix.CreatePerspectiveFieldOfView(FieldOfView, AspectRatio, NearPlaneDistance, FarPlaneDistance);
        }
    }
}
