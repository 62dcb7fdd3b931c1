/*
 * A Layer owns one sprite node tree and draws it with its own SpriteBatch. When PostEffect
 * handlers are attached, it draws through an off-screen render target instead. Initialize must run
 * before Update or Draw: it stores the SpriteManager and creates the batch and a render target
 * sized to the viewport at that moment. Draw either renders straight to the current target, or
 * renders to the layer's target, restores the previous target and hands the resulting texture to
 * the handlers. Only Dispose() releases the batch and target; the finalizer path releases nothing.
 */
using System;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework;

namespace Hound.Graphics.Sprite
{
    /// <summary>
    /// スプライトレイヤー
    /// </summary>
    public class Layer : IDisposable
    {
        #region Member
        /// <summary>レンダーターゲット</summary>
        RenderTarget2D rendertarget = null;
        /// <summary>レンダーターゲットを使用する</summary>
        bool useRenderTarget = false;

        /// <summary>スプライト制御</summary>
        SpriteBatch spritebatch = null;
        #endregion
        #region Parameter
        /// <summary>
        /// スプライトのマネージャ
        /// </summary>
        internal SpriteManager SpriteManager
        {
            set { manager = value; }
            get { return manager; }
        }
        /// <summary>
        /// 優先度(1から順に絵を上書きしていく)
        /// </summary>
        public int Priority
        {
            get { return priority; }
            set { priority = value; }
        }
        /// <summary>
        /// 更新の有効
        /// </summary>
        public bool IsEnable
        {
            get { return isEnable; }
            set { isEnable = value; }
        }
        /// <summary>
        /// 描画の有効
        /// </summary>
        public bool IsVisible
        {
            get { return isvisible; }
            set { isvisible = value; }
        }
        /// <summary>
        /// スプライトの基点の移動
        /// </summary>
        public Vector2 Offset
        {
            get { return offset; }
            set { offset = value; }
        }
        /// <summary>
        /// レイヤーに持つスプライトノード
        /// </summary>
        public Node Sprite
        {
            get { return sprite; }
            set { sprite = value; }

        }
        #endregion

        /// <summary>
        /// 処理後の結果
        /// </summary>
        internal Texture2D ResultTexture
        {
            get
            {
                // Returns null until a Draw has run with PostEffect handlers, because only that
                // path sets useRenderTarget. After that it stays true until Dispose, even if the
                // handlers are removed.
                if (rendertarget != null && useRenderTarget)
                    return rendertarget.GetTexture();
                return null;
            }
        }

        #region Constructor & Destructor
        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Layer()
        {
        }

        /// <summary>
        /// 初期化
        /// </summary>
        /// <param name="manager">スプライトマネージャ</param>
        internal void Initialize(SpriteManager manager)
        {
            // Both checks happen before any field changes, so a failed call leaves the layer
            // untouched.
            if (manager == null)
            {
                throw new System.ArgumentNullException("manager");
            }
            if (manager.GraphicsDevice == null)
            {
                throw new System.ArgumentException("manager.GraphicsDevice");
            }
            this.manager = manager;

            GraphicsDevice device = manager.GraphicsDevice;
            // レンダーターゲットとスプライトバッチの生成
            int width = device.Viewport.Width;
            int height = device.Viewport.Height;

            spritebatch = new SpriteBatch(device);
            // Sized to the viewport when Initialize runs, and nothing here resizes it later.
            rendertarget = new RenderTarget2D(device, width, height, 1, SurfaceFormat.Color);
            useRenderTarget = false;
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~Layer()
        {
            // Passes false, so every release step inside Dispose(bool) is skipped on this path.
            this.Dispose(false);
        }

        /// <summary>
        /// リソース使用の最終処理
        /// </summary>
        public void Dispose()
        {
            this.Dispose(true);
        }

        /// <summary>
        /// リソース使用終了
        /// </summary>
        /// <param name="disposing">マネージオブジェクトを開放する</param>
        private void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Draw must not run after this point, because it reads manager.GraphicsDevice.
                manager = null;
                if (spritebatch != null)
                {
                    spritebatch.Dispose();
                    spritebatch = null;
                }

                if (rendertarget != null)
                {
                    rendertarget.Dispose();
                    rendertarget = null;
                    useRenderTarget = false;
                }
            }
        }
        #endregion

        #region PostEffect Handler & Event
        /// <summary>
        /// ポストエフェクト
        /// </summary>
        public event PostEffectHandler PostEffect;
        #endregion

        /// <summary>
        /// アップデート
        /// </summary>
        /// <param name="gametime">ゲーム時間</param>
        internal void Update(GameTime gametime)
        {
            if (sprite != null)
            {
                // Passes this layer and null to the node. Nothing happens when no node is set.
                sprite.InternalUpdate(this, null, gametime);
            }
        }

        /// <summary>
        /// ドロー
        /// </summary>
        /// <param name="gametime">ゲーム時間</param>
        internal void Draw(GameTime gametime)
        {
            GraphicsDevice device = manager.GraphicsDevice;
            // The current target is saved so the post-effect path can restore it before the
            // handlers draw.
            RenderTarget2D orgTarget = (RenderTarget2D)device.GetRenderTarget(0);

            if (PostEffect != null)
            {
                // Drawing is redirected to the layer's target, which is cleared to black so the
                // handlers receive only this layer's sprites.
                device.SetRenderTarget(0, rendertarget);
                device.Clear(Color.Black);

                useRenderTarget = true;
            }

            // Spriteの実行
            spritebatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.None);
            if (sprite != null)
                sprite.InternalDraw(spritebatch, gametime);
            spritebatch.End();

            if (PostEffect != null)
            {
                // The handlers draw onto the target that was active when Draw was entered.
                device.SetRenderTarget(0, orgTarget);
                // The handlers run inside this Begin/End pair, so they draw with the batch they
                // are given and must not call Begin on it themselves.
                spritebatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Texture, SaveStateMode.None);
                PostEffect(spritebatch, rendertarget.GetTexture(), gametime);
                spritebatch.End();
            }
        }

        #region Member & Parameter
        /// <summary>
        /// 属する管理クラス
        /// </summary>
        SpriteManager manager;
        /// <summary>
        /// 優先度(1から順に絵を上書きしていく)
        /// </summary>
        int priority = 0;
        /// <summary>
        /// イネーブル(更新の有効)
        /// </summary>
        bool isEnable = true;
        /// <summary>
        /// 可視性
        /// </summary>
        bool isvisible = true;
        /// <summary>
        /// スプライトの原点位置
        /// </summary>
        Vector2 offset = Vector2.Zero;
        /// <summary>
        /// 保持するスプライト
        /// </summary>
        Node sprite = null;
        #endregion
    }
}
