/*
 * Wraps one BasicEffect and exposes its matrices, material colours, texture, lighting and three
 * directional lights as properties, so scene-graph drawing code can set them through this object.
 * Draw runs the effect's current technique and, for each pass, asks the scene graph to draw with
 * this object and the pass index. CommitChanges forwards to the effect so that parameters changed
 * while a pass is active reach the device. Prepare does nothing.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Hound.Graphics.SceneGraph
{
    public class BasicDrawEvent : IDrawEvent
    {
        #region Field & Property

        /// <summary>
        /// Every forwarding property reads and writes this single effect, so values set through
        /// them persist across frames until changed again.
        /// </summary>
        private BasicEffect basiceffect = null;

        #region DrawEvent

        private DirectionalLight dirLight0;
        private DirectionalLight dirLight1;
        private DirectionalLight dirLight2;

        /// <summary>
        /// GraphicsDevice
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get;
            // Set only by the constructor, which rejects null, so it is never null afterwards.
            private set;
        }

        /// <summary>
        /// テクスチャ設定(nullでテクスチャ無効)
        /// </summary>
        public bool TextureEnabled
        {
            get
            {
                return basiceffect.TextureEnabled;
            }
            set
            {
                basiceffect.TextureEnabled = value;
            }
        }

        /// <summary>
        /// Set/get the current texture.
        /// </summary>
        public Texture2D Texture
        {
            get
            {
                return basiceffect.Texture;
            }
            set
            {
                basiceffect.Texture = value;
            }
        }

        /// <summary>
        /// Get射影行列
        /// </summary>
        public Matrix Projection
        {
            get
            {
                return basiceffect.Projection;
            }
            set
            {
                basiceffect.Projection = value;
            }
        }

        /// <summary>
        /// Get視点行列
        /// </summary>
        public Matrix View
        {
            get
            {
                return basiceffect.View;
            }
            set
            {
                basiceffect.View = value;
            }
        }

        /// <summary>
        /// Getワールド行列
        /// </summary>
        public Matrix World
        {
            get
            {
                return basiceffect.World;
            }
            set
            {
                basiceffect.World = value;
            }
        }

        /// <summary>
        ///スキンメッシュ
        /// </summary>
        public bool SkinMeshEnabled
        {
            // This and the next two properties are plain stored values and are not passed to the
            // BasicEffect here. Draw hands this object to the scene graph, where drawing code can
            // read them.
            get;
            set;
        }
        public Int32 VertexBlendNum
        {
            get;
            set;
        }
        public Matrix[] BonePallet
        {
            get;
            set;
        }

        /// <summary>
        /// 頂点カラー
        /// </summary>
        public bool VertexColorEnable
        {
            get
            {
                return basiceffect.VertexColorEnabled;
            }
            set
            {
                basiceffect.VertexColorEnabled = value;
            }
        }

        /// <summary>
        /// ライティングの有効化・無効化
        /// </summary>
        public bool LightEnable
        {
            get
            {
                return basiceffect.LightingEnabled;
            }
            set
            {
                basiceffect.LightingEnabled = value;
            }
        }

        /// <summary>
        /// ディレクショナルランプ0
        /// </summary>
        public DirectionalLight DirectionalLight0
        {
            // No setter, so this always returns the object built in the constructor; the same
            // holds for lights 1 and 2.
            get
            {
                return dirLight0;
            }
        }

        /// <summary>
        /// ディレクショナルランプ1
        /// </summary>
        public DirectionalLight DirectionalLight1
        {
            get
            {
                return dirLight1;
            }
        }

        /// <summary>
        /// ディレクショナルランプ2
        /// </summary>
        public DirectionalLight DirectionalLight2
        {
            get
            {
                return dirLight2;
            }
        }

        /// <summary>
        /// 全体への透過度
        /// </summary>
        public float Alpha
        {
            get
            {
                return basiceffect.Alpha;
            }
            set
            {
                basiceffect.Alpha = value;
            }
        }

        /// <summary>
        /// 環境色
        /// </summary>
        public Vector3 Ambient
        {
            get
            {
                return basiceffect.AmbientLightColor;
            }
            set
            {
                basiceffect.AmbientLightColor = value;
            }
        }

        /// <summary>
        /// 拡散色
        /// </summary>
        public Vector3 Diffuse
        {
            get
            {
                return basiceffect.DiffuseColor;
            }
            set
            {
                basiceffect.DiffuseColor = value;
            }
        }

        /// <summary>
        /// 自発光色
        /// </summary>
        public Vector3 Emissive
        {
            get
            {
                return basiceffect.EmissiveColor;
            }
            set
            {
                basiceffect.EmissiveColor = value;
            }
        }

        /// <summary>
        /// 鏡面色 (Red Green Blue)
        /// </summary>
        public Vector3 SpecularColor
        {
            get
            {
                return basiceffect.SpecularColor;
            }
            set
            {
                basiceffect.SpecularColor = value;
            }
        }

        /// <summary>
        /// 鏡面反射の強さを指定
        /// </summary>
        public float SpecularPower
        {
            get
            {
                return basiceffect.SpecularPower;
            }
            set
            {
                basiceffect.SpecularPower = value;
            }
        }
        #endregion

        #endregion Field &Property

        #region Method

        public BasicDrawEvent(GraphicsDevice device)
        {
            // The device is checked before any effect is created; the effect is built with a null
            // second argument, meaning no shared effect pool.
            if (device == null)
            {
                throw new System.ArgumentNullException("device");
            }
            this.GraphicsDevice = device;

            #region DrawEvent

            //Effect Create
            basiceffect = new BasicEffect(device, null);
            // Each light is built from one light slot's direction, diffuse and specular
            // parameters, looked up by their BasicEffect names.
            dirLight0 = new DirectionalLight(
                basiceffect.Parameters["DirLight0Direction"],
                basiceffect.Parameters["DirLight0DiffuseColor"],
                basiceffect.Parameters["DirLight0SpecularColor"]);
            dirLight1 = new DirectionalLight(
                basiceffect.Parameters["DirLight1Direction"],
                basiceffect.Parameters["DirLight1DiffuseColor"],
                basiceffect.Parameters["DirLight1SpecularColor"]);
            dirLight2 = new DirectionalLight(
                basiceffect.Parameters["DirLight2Direction"],
                basiceffect.Parameters["DirLight2DiffuseColor"],
                basiceffect.Parameters["DirLight2SpecularColor"]);
            #endregion
        }

        #region DrawEvent

        /// <summary>
        /// Empty: this draw event needs no work before Draw.
        /// </summary>
        public void Prepare(SceneGraphManager scenegraph, GameTime gametime)
        { }

        public void Draw(SceneGraphManager scenegraph, GameTime gametime)
        {
            // Begin and End bracket the whole traversal. The scene graph is drawn once per pass,
            // so a two-pass technique walks the graph twice.
            basiceffect.Begin();
            for (int i = 0; i < basiceffect.CurrentTechnique.Passes.Count; i++)
            {
                EffectPass pass = basiceffect.CurrentTechnique.Passes[i];
                pass.Begin();
                // Passing the pass index lets the scene graph tell which pass is active.
                scenegraph.Draw(gametime, this, i);
                pass.End();
            }
            basiceffect.End();
        }
        public void CommitChanges()
        {
            // Pushes parameter changes made during an active pass to the device; without it, those
            // changes take effect only at the next pass Begin.
            basiceffect.CommitChanges();
        }
        #endregion
        #endregion Method

    }
}
