/*
 * Adds drawing to the hierarchical component: DrawOrder and Visible raise their events only when
 * the value changes, so an owning provider can re-sort or skip it. Initialize looks up the
 * graphics device service once, subscribes to device creation and disposal to call LoadContent and
 * UnloadContent, and loads at once if a device already exists. Draw forwards to the base, which
 * draws visible child components. Dispose unloads content and drops the device subscriptions
 * before the base disposal.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Utility
{
    /// <summary>
    /// IGameComponentを拡張した階層化GameComponentクラス
    /// </summary>
    public class HierarchicalDrawableComponent : HierarchicalGameComponent, IDrawable
    {
        /// <summary>
        /// GraphicsDeviceを提供するサービス
        /// </summary>
        private IGraphicsDeviceService deviceService;

        /// <summary>
        /// 初期化済みかどうか
        /// </summary>
        private bool initialized;

        /// <summary>
        /// 描画順序が変更された際に発生するイベント
        /// </summary>
        public event EventHandler DrawOrderChanged;

        /// <summary>
        /// 可視性が変更された際に発生するイベント
        /// </summary>
        public event EventHandler VisibleChanged;

        /// <summary>
        /// GameComponentの描画順序プロパティ
        /// </summary>
        public int DrawOrder
        {
            get
            {
                return this.drawOrder;
            }

            set
            {
                // Setting the current value raises no event and so causes no re-sort in the owner.
                if (this.drawOrder != value)
                {
                    this.drawOrder = value;
                    this.OnDrawOrderChanged(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// GraphicsDeviceプロパティ
        /// </summary>
        public GraphicsDevice GraphicsDevice
        {
            get
            {
                // Available only after Initialize has found the service; before that this throws.
                if (this.deviceService == null)
                {
                    throw new InvalidOperationException("GraphicsDeviceが初期化されていません。");
                }

                return this.deviceService.GraphicsDevice;
            }
        }

        /// <summary>
        /// GameComponentの描画可否プロパティ
        /// </summary>
        public bool Visible
        {
            get
            {
                return this.visible;
            }

            set
            {
                if (this.visible != value)
                {
                    this.visible = value;
                    this.OnVisibleChanged(this, EventArgs.Empty);
                }
            }
        }

        private int drawOrder = 0;
        private bool visible = true;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game">エンジン</param>
        public HierarchicalDrawableComponent(Game game) : base(game)
        {
        }

        /// <summary>
        /// ゲームの起動時に1回だけGameComponentを初期化
        /// </summary>
        public override void Initialize()
        {
            // Runs first, so child components are initialized before this one looks up the device
            // or loads content.
            base.Initialize();

            // Keeps a second Initialize from subscribing twice to the device events or loading
            // content again; the base call above still runs.
            if (!this.initialized)
            {
                this.deviceService = this.Game.Services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                if (this.deviceService == null)
                {
                    throw new InvalidOperationException("IGraphicsDeviceServiceがサービスに登録されていません。");
                }

                this.deviceService.DeviceCreated += this.DeviceCreated;
                this.deviceService.DeviceDisposing += this.DeviceDisposing;

                // DeviceCreated does not fire for a device that already exists, so content is
                // loaded now; otherwise the event handler loads it when the device appears.
                if (this.deviceService.GraphicsDevice != null)
                {
                    this.LoadContent();
                }
            }

            this.initialized = true;
        }

        /// <summary>
        /// GameComponentでDisposeを完了
        /// </summary>
        /// <param name="disposing">呼び出し元がコードの場合は、disposing は true</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // UnloadContent runs on disposal whether or not LoadContent ever ran, so overrides
                // must allow for content that was never loaded.
                this.UnloadContent();

                if (this.deviceService != null)
                {
                    this.deviceService.DeviceCreated -= this.DeviceCreated;
                    this.deviceService.DeviceDisposing -= this.DeviceDisposing;
                }
            }

            // The base then removes this component from the game's collection and disposes its
            // child components.
            base.Dispose(disposing);
        }

        /// <summary>
        /// Draw前にコンテンツを適用
        /// </summary>
        protected virtual void LoadContent()
        {
        }

        /// <summary>
        /// コンテンツを解放
        /// </summary>
        protected virtual void UnloadContent()
        {
        }

        /// <summary>
        /// ゲームを描画
        /// </summary>
        /// <param name="gameTime">時刻・タイマー情報</param>
        public override void Draw(GameTime gameTime)
        {
            base.Draw(gameTime);
        }

        /// <summary>
        /// GameComponent描画順イベント通知
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="args">イベント情報</param>
        protected virtual void OnDrawOrderChanged(object sender, EventArgs args)
        {
            if (this.DrawOrderChanged != null)
            {
                // Passes this as sender rather than the sender argument; the provider's handler
                // casts the sender to IDrawable to find what to move.
                this.DrawOrderChanged(this, args);
            }
        }

        /// <summary>
        /// GameComponent描画可否イベント通知
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="args">イベント情報</param>
        protected virtual void OnVisibleChanged(object sender, EventArgs args)
        {
            if (this.VisibleChanged != null)
            {
                this.VisibleChanged(this, args);
            }
        }

        /// <summary>
        /// GraphicsDevice生成済みイベント通知
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント情報</param>
        private void DeviceCreated(object sender, EventArgs e)
        {
            // Content is reloaded for each new device.
            this.LoadContent();
        }

        /// <summary>
        /// GraphicsDevice廃棄中イベント通知
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント情報</param>
        private void DeviceDisposing(object sender, EventArgs e)
        {
            // Content tied to a device is released before that device goes away.
            this.UnloadContent();
        }
    }
}
