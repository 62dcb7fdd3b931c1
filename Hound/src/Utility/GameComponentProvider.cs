/*
 * Gives a subclass its own GameComponentCollection and runs the components in it the way a game
 * does. Handlers on the collection's add and remove events keep three private lists in step:
 * updateable components ordered by UpdateOrder, drawable ones ordered by DrawOrder, and components
 * still waiting for Initialize. Initialize empties the waiting list and switches on direct
 * initialization for later additions. Update and Draw walk the ordered lists, and order-change
 * events from the components move them to their new place.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Utility
{
    /// <summary>
    /// GameComponentをグループ化するクラス
    /// </summary>
    public abstract class GameComponentProvider : IDisposable
    {
        /// <summary>
        /// False until Initialize has run; decides whether a newly added component is initialized
        /// at once or queued.
        /// </summary>
        private bool isInitialize = false;

        /// <summary>
        /// GameComponentのコレクション
        /// </summary>
        public GameComponentCollection Components { get; private set; }

        private List<IDrawable> drawableComponents = new List<IDrawable>();
        private List<IUpdateable> updateableComponents = new List<IUpdateable>();
        private List<IGameComponent> notYetInitialized = new List<IGameComponent>();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public GameComponentProvider()
        {
            this.Components = new GameComponentCollection();
            this.Components.ComponentAdded += new EventHandler<GameComponentCollectionEventArgs>(GameComponentAdded);
            this.Components.ComponentRemoved += new EventHandler<GameComponentCollectionEventArgs>(GameComponentRemoved);
        }

        /// <summary>
        /// ゲームの起動時に1回だけGameComponentを初期化.
        /// </summary>
        public virtual void Initialize()
        {
            // A component added from inside a component's Initialize joins this list and is
            // initialized in this same pass.
            for (int i = 0; i < this.notYetInitialized.Count; i++)
            {
                this.notYetInitialized[i].Initialize();
            }

            // Once the flag below is set this list is never refilled, so a second call to
            // Initialize initializes nothing again.
            this.notYetInitialized.Clear();
            this.isInitialize = true;
        }

        /// <summary>
        /// 廃棄処理
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// GameComponentでDisposeを完了
        /// </summary>
        /// <param name="disposing">呼び出し元がコードの場合は、disposing は true</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Each component that implements IDisposable is disposed.
                foreach (IGameComponent component in this.Components)
                {
                    IDisposable disposable = component as IDisposable;

                    if (disposable != null)
                    {
                        disposable.Dispose();
                    }
                }
            }
        }

        /// <summary>
        /// ゲームを更新
        /// </summary>
        /// <param name="gameTime">時刻・タイマー情報</param>
        public virtual void Update(GameTime gameTime)
        {
            // Components are visited in ascending UpdateOrder, over a copy, so one may add or
            // remove components while it updates.
            foreach (IUpdateable updateable in this.updateableComponents.ToArray())
            {
                // Disabled components are skipped but keep their place, so re-enabling one needs
                // no re-sort.
                if (updateable.Enabled)
                {
                    updateable.Update(gameTime);
                }
            }
        }

        /// <summary>
        /// ゲームを描画
        /// </summary>
        /// <param name="gameTime">時刻・タイマー情報</param>
        public virtual void Draw(GameTime gameTime)
        {
            // Iterates a copy, as Update does, so drawing may add or remove components; only
            // visible ones are drawn.
            foreach (IDrawable drawable in this.drawableComponents.ToArray())
            {
                if (drawable.Visible)
                {
                    drawable.Draw(gameTime);
                }
            }
        }

        /// <summary>
        /// GameComponentを追加.
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント情報</param>
        private void GameComponentAdded(object sender, GameComponentCollectionEventArgs e)
        {
            // Initialize
            if (isInitialize)
            {
                // After Initialize has run, a new component is initialized at once, before it is
                // placed in the ordered lists.
                e.GameComponent.Initialize();
            }
            else
            {
                notYetInitialized.Add(e.GameComponent);
            }

            // IUpdateable
            IUpdateable updateable = e.GameComponent as IUpdateable;
            if (updateable != null)
            {
                // A negative result is the bitwise complement of the insertion point. With orders
                // [0, 5] and a new component of order 3, the search returns -2, the complement is
                // 1, and the entry there has order 5, so the component is inserted at index 1,
                // giving [0, 3, 5]. The loop then steps past any entries whose order equals the
                // new one's.
                int insertIndex = updateableComponents.BinarySearch(updateable, UpdateOrderComparer.Default);
                if (insertIndex < 0)
                {
                    insertIndex = ~insertIndex;
                    for (; insertIndex < updateableComponents.Count && updateableComponents[insertIndex].UpdateOrder == updateable.UpdateOrder; insertIndex++)
                        ;
                    updateableComponents.Insert(insertIndex, updateable);
                    // Subscribing here lets UpdateableUpdateOrderChanged move the component when
                    // its order changes later.
                    updateable.UpdateOrderChanged += UpdateableUpdateOrderChanged;
                }
            }

            // IDrawable
            IDrawable drawable = e.GameComponent as IDrawable;
            if (drawable != null)
            {
                // Same placement as for updateables, using DrawOrder.
                int insertIndex = drawableComponents.BinarySearch(drawable, DrawOrderComparer.Default);
                if (insertIndex < 0)
                {
                    insertIndex = ~insertIndex;
                    for (; insertIndex < drawableComponents.Count && drawableComponents[insertIndex].DrawOrder == drawable.DrawOrder; insertIndex++)
                        ;
                    drawableComponents.Insert(insertIndex, drawable);
                    drawable.DrawOrderChanged += DrawableDrawOrderChanged;
                }
            }
        }

        /// <summary>
        /// GameComponentを削除
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント情報</param>
        private void GameComponentRemoved(object sender, GameComponentCollectionEventArgs e)
        {
            // Before Initialize, a removed component also leaves the waiting list, so it is never
            // initialized; afterwards that list is already empty.
            if (!isInitialize)
            {
                notYetInitialized.Remove(e.GameComponent);
            }

            // IUpdateable
            IUpdateable updateable = e.GameComponent as IUpdateable;
            if (updateable != null)
            {
                updateableComponents.Remove(updateable);
                // Unsubscribing stops a removed component's later order changes from reinserting
                // it.
                updateable.UpdateOrderChanged -= UpdateableUpdateOrderChanged;
            }

            // IDrawable
            IDrawable drawable = e.GameComponent as IDrawable;
            if (drawable != null)
            {
                drawableComponents.Remove(drawable);
                drawable.DrawOrderChanged -= DrawableDrawOrderChanged;
            }
        }

        /// <summary>
        /// Drawableの描画順序が変更
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント情報</param>
        private void DrawableDrawOrderChanged(object sender, EventArgs e)
        {
            IDrawable drawable = sender as IDrawable;
            // The component is taken out first so the search runs over a sorted list that no
            // longer holds it at its old place; it is then placed as in GameComponentAdded.
            this.drawableComponents.Remove(drawable);
            int insertIndex = this.drawableComponents.BinarySearch(drawable, DrawOrderComparer.Default);
            if (insertIndex < 0)
            {
                insertIndex = ~insertIndex;

                for (; insertIndex < this.drawableComponents.Count && this.drawableComponents[insertIndex].DrawOrder == drawable.DrawOrder; insertIndex++)
                    ;

                this.drawableComponents.Insert(insertIndex, drawable);
            }
        }

        /// <summary>
        /// Updateableの更新順序が変更
        /// </summary>
        /// <param name="sender">イベント送信元</param>
        /// <param name="e">イベント情報</param>
        private void UpdateableUpdateOrderChanged(object sender, EventArgs e)
        {
            IUpdateable updateable = sender as IUpdateable;
            // Same remove-and-reinsert step as for drawables, by UpdateOrder.
            this.updateableComponents.Remove(updateable);
            int insertIndex = this.updateableComponents.BinarySearch(updateable, UpdateOrderComparer.Default);

            if (insertIndex < 0)
            {
                insertIndex = ~insertIndex;

                for (; insertIndex < this.updateableComponents.Count && this.updateableComponents[insertIndex].UpdateOrder == updateable.UpdateOrder; insertIndex++)
                    ;

                this.updateableComponents.Insert(insertIndex, updateable);
            }
        }
    }
}
