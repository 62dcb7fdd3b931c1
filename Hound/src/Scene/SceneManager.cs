/*
 * Switches between game scenes as a drawable game component, running scene teardown and setup on a
 * worker thread. ChangeScene records the next scene and queues its initializer if it is
 * uninitialized. The next Update asks the active scene to exit and, if any exit or init work is
 * queued, starts a thread that runs exit work, then init work, and finally makes the next scene
 * active. While that thread runs, Update and Draw go to the loading screen, or the screen is
 * cleared to black, unless the change was a background load, in which case the current scene keeps
 * running.
 */
using System;
using Microsoft.Xna.Framework;
using System.Collections.Generic;
using System.Threading;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Scene
{
    /// <summary>
    /// シーン管理クラス
    /// </summary>
    public sealed class SceneManager : DrawableGameComponent
    {
        internal delegate void SceneFunc();

        /// <summary>
        /// Filled from the game thread and drained on the load thread; LoadProcess runs all exit
        /// work before any init work.
        /// </summary>
        Queue<SceneFunc> InitFuncQueue = new Queue<SceneFunc>();
        Queue<SceneFunc> ExitFuncQueue = new Queue<SceneFunc>();
        /// <summary>
        /// Scene waiting to become active; while it is set, ChangeScene refuses a second change,
        /// and only LoadProcess clears it.
        /// </summary>
        Scene NextScene;
        /// <summary>
        /// True from the moment the load thread is created until LoadProcess finishes.
        /// </summary>
        bool isLoading;
        Thread LoadThread;
        Scene loadscene;
        bool isbackgroundload;

        /// <summary>
        /// 現在のシーンを取得します。
        /// </summary>
        public Scene ActiveScene { get; private set; }

        /// <summary>
        /// ロード中に表示するシーンを取得または設定します。
        ///
        /// </summary>
        /// <remarks>シーン切替時にシーン切替用のシーンを実行させるクラスです。</remarks>
        public Scene LoadingScreen
        {
            get { return loadscene; }
            set
            {
                // Replacing the loading screen disposes the old one and initializes the new one
                // straight away, on the calling thread.
                if (loadscene != null)
                {
                    loadscene.InternalDispose();
                }

                loadscene = value;

                if (loadscene != null)
                {
                    loadscene.InternalInitialize();
                }
            }
        }

        /// <summary>
        /// シーンが切り替え中かどうかを取得します。
        ///
        /// </summary>
        /// <remarks>ロード中に表示するシーンが設定されていない場合は
        /// ゲーム画面自体が描画されないようになっています。</remarks>
        public bool IsLoadingScene
        {
            get { return isLoading; }
        }

        internal bool IsBackgroundLoad
        {
            get { return isbackgroundload; }
            set { isbackgroundload = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game">Gameインスタンス</param>
        public SceneManager(Game game) : base(game)
        {
            ActiveScene = null;
        }

        /// <summary>
        /// リソース開放処理です。
        /// </summary>
        /// <param name="disposing">Dispose処理が行われているかどうか</param>
        protected override void Dispose(bool disposing)
        {
            // Disposes the loading screen and the active scene; a scene still waiting in NextScene
            // is not disposed here.
            if (loadscene != null)
            {
                loadscene.InternalDispose();
                loadscene = null;
            }

            if (ActiveScene != null)
            {
                ActiveScene.InternalDispose();
                ActiveScene = null;
            }

            base.Dispose(disposing);
        }

        void LoadProcess()
        {
            if (LoadThread != null)
            {
                // Restricts the load thread to the processor listed in the array before any work
                // runs.
                LoadThread.SetProcessorAffinity(new int[] { 3 });
            }

            //前シーンの終了処理
            while (ExitFuncQueue.Count > 0)
            {
                // Exit work runs first, so the old scene is torn down before the new one is set
                // up.
                ExitFuncQueue.Dequeue()();
            }

            //新シーンの初期化処理
            while (InitFuncQueue.Count > 0)
            {
                InitFuncQueue.Dequeue()();
            }

            // The swap, a full garbage collection and the clearing of isLoading come last, after
            // all queued work, so the game thread keeps showing the loading screen until the new
            // scene is ready.
            lock (LoadThread)
            {
                if (NextScene != null)
                {
                    ActiveScene = NextScene;
                    NextScene = null;
                }

                //ガベージ処理
                GC.Collect();

                isLoading = false;
            }
        }

        /// <summary>
        /// 更新処理です。
        /// </summary>
        /// <param name="gametime">GameTimeインスタンス</param>
        public override void Update(GameTime gametime)
        {
            if (isLoading == false)
            {
                // Called on the game thread before any load thread starts, so exit work queued by
                // this point is seen by the check below.
                if (NextScene != null && ActiveScene != null)
                {
                    ActiveScene.ExitScene();
                }

                if (InitFuncQueue.Count > 0 || ExitFuncQueue.Count > 0)
                {
                    LoadThread = new Thread(LoadProcess);
                    // isLoading is set before Start, so the thread cannot clear it before it is
                    // set, and later Updates do not start a second thread.
                    isLoading = true;
                    LoadThread.Start();
                }
            }

            // During a foreground load only the loading screen updates; otherwise, including a
            // background load, the active scene updates, and until the swap that is still the old
            // scene.
            if (isLoading == true && isbackgroundload == false)
            {
                if (loadscene != null)
                {
                    loadscene.InternalUpdate(gametime);
                }
            }
            else
            {
                if (ActiveScene != null)
                {
                    ActiveScene.InternalUpdate(gametime);
                }
            }

            base.Update(gametime);
        }

        /// <summary>
        /// 描画処理です。
        /// </summary>
        /// <param name="gametime">GameTimeインスタンス</param>
        public override void Draw(GameTime gametime)
        {
            if (isLoading == true && isbackgroundload == false)
            {
                if (loadscene != null)
                {
                    loadscene.InternalDraw(gametime);
                }
                else
                {
                    // With no loading screen, the frame is only cleared to black.
                    Game.GraphicsDevice.Clear(Color.Black);
                }
            }
            else
            {
                if (ActiveScene != null)
                {
                    ActiveScene.InternalDraw(gametime);
                }
            }

            base.Draw(gametime);
        }

        internal void AddSceneInitializeQueue(SceneFunc func)
        {
            InitFuncQueue.Enqueue(func);
        }

        internal void AddSceneExitQueue(SceneFunc func)
        {
            ExitFuncQueue.Enqueue(func);
        }

        /// <summary>
        /// シーンを切り替えます。
        /// </summary>
        /// <param name="newscene">切り替えるシーン</param>
        /// <param name="backgroundload">切り替え時にバックグラウンドでロード画面を表示するか</param>
        public void ChangeScene(Scene newscene, bool backgroundload)
        {
            if(newscene == null)
            {
                throw new ArgumentNullException("newscene");
            }

            // Only one change can be pending; the load thread clears NextScene when the swap
            // completes.
            if(NextScene != null)
            {
                throw new InvalidOperationException("シーンの遷移が実行中の為このメソッドは実行できません。");
            }

            // An already initialized scene queues no init work.
            if (newscene.State == SceneState.Uninitialized)
            {
                AddSceneInitializeQueue(newscene.InternalInitialize);
            }

            NextScene = newscene;
            // The flag applies to the whole pending change and is read by Update and Draw while
            // loading.
            IsBackgroundLoad = backgroundload;
        }

        /// <summary>
        /// シーンを切り替えます。
        /// </summary>
        /// <param name="newscene">切り替えるシーン</param>
        public void ChangeScene(Scene newscene)
        {
            // Defaults to a foreground load, which shows the loading screen.
            ChangeScene(newscene, false);
        }
    }
}
