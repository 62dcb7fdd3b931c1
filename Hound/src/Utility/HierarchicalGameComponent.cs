/*
 * Makes a component provider usable as a component itself, so components can nest. A game or
 * another provider updates it through IUpdateable, and its Update runs its own children in
 * UpdateOrder. Enabled and UpdateOrder raise their events only on a real change, which lets the
 * owner skip or re-sort it. Dispose detaches it from the game's component collection, raises
 * Disposed and then disposes its children.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Hound.Utility
{
    /// <summary>
    /// IGameComponentを拡張した階層化GameComponentクラス.
    /// </summary>
    public class HierarchicalGameComponent : GameComponentProvider, IGameComponent, IUpdateable
    {
        /// <summary>
        /// 廃棄時に発生するイベント
        /// </summary>
        public event EventHandler Disposed;

        /// <summary>
        /// 更新の有効無効が変更された際に発生するイベント
        /// </summary>
        public event EventHandler EnabledChanged;

        /// <summary>
        /// 更新の順序が変更された際に発生するイベント
        /// </summary>
        public event EventHandler UpdateOrderChanged;

        /// <summary>
        /// GameComponentの更新可否プロパティ
        /// </summary>
        public bool Enabled
        {
            get
            {
                return this.enabled;
            }

            set
            {
                if (this.enabled != value)
                {
                    this.enabled = value;
                    this.OnEnabledChanged(this, EventArgs.Empty);
                }
            }
        }

        private bool enabled = true;

        /// <summary>
        /// GameComponentの更新順序を設定/取得するプロパティ
        /// </summary>
        public int UpdateOrder
        {
            get
            {
                return this.updateOrder;
            }

            set
            {
                if (this.updateOrder != value)
                {
                    this.updateOrder = value;
                    // An owning provider's handler removes and reinserts this component in its
                    // ordered list when this fires.
                    this.OnUpdateOrderChanged(this, EventArgs.Empty);
                }
            }
        }

        private int updateOrder = 0;

        /// <summary>
        /// エンジン取得プロパティ
        /// </summary>
        public Game Game
        {
            get
            {
                return this.game;
            }
        }

        private Game game;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game">エンジン</param>
        public HierarchicalGameComponent(Game game)
        {
            // The game may be null; Dispose checks for that before detaching.
            this.game = game;
        }

        /// <summary>
        /// ゲームの起動時に1回だけGameComponentを初期化.
        /// </summary>
        public override void Initialize()
        {
            base.Initialize();
        }

        /// <summary>
        /// GameComponentでDisposeを完了
        /// </summary>
        /// <param name="disposing">呼び出し元がコードの場合は、disposing は true</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The removal and the Disposed event both happen while holding the lock on this
                // instance.
                lock (this)
                {
                    if (this.Game != null)
                    {
                        // Only the game's own collection is searched; a component held by another
                        // provider is not removed from that provider here.
                        this.Game.Components.Remove(this);
                    }

                    if (this.Disposed != null)
                    {
                        this.Disposed(this, EventArgs.Empty);
                    }
                }
            }

            // Runs after detaching, so child components are disposed once this component is
            // already out of the game's collection.
            base.Dispose(disposing);
        }

        /// <summary>
        /// ゲームを更新
        /// </summary>
        /// <param name="gameTime">時刻・タイマー情報</param>
        public override void Update(GameTime gameTime)
        {
            // Enabled is not checked here; the owner checks it before calling, and the base
            // updates enabled children in order.
            base.Update(gameTime);
        }

        /// <summary>
        /// GameComponent更新可否イベント通知
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="args">イベント情報</param>
        protected virtual void OnEnabledChanged(object sender, EventArgs args)
        {
            if (this.EnabledChanged != null)
            {
                this.EnabledChanged(this, args);
            }
        }

        /// <summary>
        /// GameComponent更新順序が変更イベント通知
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="args">イベント情報</param>
        protected virtual void OnUpdateOrderChanged(object sender, EventArgs args)
        {
            if (this.UpdateOrderChanged != null)
            {
                this.UpdateOrderChanged(this, args);
            }
        }
    }
}
