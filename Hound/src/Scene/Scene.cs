namespace Hound.Scene
{
	using System;
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using Microsoft.Xna.Framework;
	using Microsoft.Xna.Framework.Graphics;
	using Hound.Utility;

	/// <summary>
	/// ゲーム中で使用されるシーンを表現します。
	/// </summary>
	public abstract class Scene : GameComponentProvider
	{
		#region フィールド

		// ソート比較関数。
		private Comparison<Scene> compare = (a, b) => { return a.Priority - b.Priority; };
		// Exited を削除する際の述語。
		private Predicate<Scene> predicate = (a) => { return a.State >= SceneState.Exiting; };

		// 有効フラグ。
		private bool isEnable = true;
		// need flag.
		private bool needChecklist;
		// サブシーンリスト。
		private List<Scene> subscenes = new List<Scene>();
		// 優先度。
		private int priority;
		// ポーズ。
		private bool ispause;
		// シーンの状態。
		private SceneState state;

		// 読み取り専用サブシーンリスト。
		private ReadOnlyCollection<Scene> subscenesreader;

		#endregion


		#region プロパティ

		/// <summary>
		/// Game を取得します。
		/// </summary>
		public Microsoft.Xna.Framework.Game Game { get; private set; }
		/// <summary>
		/// GraphicsDevice を取得します。
		/// </summary>
		public GraphicsDevice GraphicsDevice { get; private set; }
		/// <summary>
		/// SceneManager を取得します。
		/// </summary>
		public SceneManager SceneManager { get; private set; }
		/// <summary>
		/// 親シーンを取得します。ルートシーンの場合は、null が返されます。
		/// </summary>
		public Scene Parent { get; internal set; }
		/// <summary>
		/// シーンの優先度を取得または設定します。
		/// </summary>
		public int Priority
		{
			// A change only marks the parent. Re-sorting happens at the parent's next
			// InternalUpdate.
			get { return this.priority; }
			set
			{
				if (this.priority != value)
				{
					if (this.Parent != null)
					{
						this.Parent.needChecklist = true;
					}

					this.priority = value;
				}
			}
		}
		/// <summary>
		/// シーンの有効状態を取得または設定します。
		/// </summary>
		public bool IsEnable
		{
			// This reads the state, not isEnable, so a new value becomes visible only after
			// CheckSubSceneList runs UpdateState.
			get { return this.state == SceneState.Enable; }
			set
			{
				if (this.isEnable != value)
				{
					// The flag is changed only while the scene is Enable or Disable. During
					// initialization or exit the set is ignored.
					if (this.state == SceneState.Enable || this.state == SceneState.Disable)
					{
						this.needChecklist = true;
						this.isEnable = value;
					}
				}
			}
		}
		/// <summary>
		/// シーンの可視状態を取得または設定します。
		/// </summary>
		public bool IsVisible { get; set; }
		/// <summary>
		/// シーンのポーズ状態を取得または設定します。
		/// </summary>
		public bool IsPause
		{
			get { return this.ispause; }
			set { this.ispause = value; }
		}
		/// <summary>
		/// シーンが終了した状態かどうをかを取得します。
		/// </summary>
		public bool IsExit
		{
			get { return this.state == SceneState.Exited; }
		}
		/// <summary>
		/// シーン状態を取得します。
		/// </summary>
		public SceneState State
		{
			get { return this.state; }
		}
		/// <summary>
		/// このシーンに登録されている、子シーンリストを取得します。
		/// </summary>
		public ReadOnlyCollection<Scene> SubScenes
		{
			get { return this.subscenesreader; }
		}

		#endregion


		#region シーン初期化・要更新リスト・サブシーンリスト・優先度

		// シーンの初期化を行います。
		// オーバーライドしても、必要な初期化は行われます。
		protected abstract void Initialize();
		// シーンの破棄。
		protected abstract void Dispose();
		// シーンの更新。
		protected abstract void Update(GameTime gametime);
		// シーンの描画。
		protected abstract void Draw(GameTime gametime);

		#endregion

		/// <summary>
		/// Scene クラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <exception cref="System.ArgumentNullException">manager には null を指定できません。</exception>
		public Scene(SceneManager manager)
		{
			// Game and GraphicsDevice are not set here. They are taken from the manager in
			// InternalInitialize.
			if (manager == null) { throw new ArgumentNullException("manager"); }
			this.SceneManager = manager;
			this.IsVisible = true;
			this.subscenesreader = new ReadOnlyCollection<Scene>(this.subscenes);
		}

		internal void InternalInitialize()
		{
			// Runs only once, from Uninitialized. A second call, for example from a duplicate queue
			// entry, does nothing.
			if (this.state == SceneState.Uninitialized)
			{
				if (this.SceneManager.Game.GraphicsDevice == null)
				{
					throw new InvalidOperationException("シーンマネージャが正しく初期化されていません。");
				}
				this.Game = this.SceneManager.Game;
				this.GraphicsDevice = this.Game.GraphicsDevice;

				// The state is Initializing while Initialize runs, so AddChildScene is allowed
				// inside it. UpdateState then sets Enable or Disable.
				this.state = SceneState.Initializing;
				this.Initialize();
				this.UpdateState();
				base.Initialize();
			}
		}

		internal void InternalDispose()
		{
			// Calls on an already Exited scene do nothing. Children are disposed before the
			// parent.
			if (this.state != SceneState.Exited)
			{
				foreach (var scene in this.subscenes)
				{
					scene.InternalDispose();
				}
				this.Dispose();
				this.state = SceneState.Exited;
				base.Dispose(true);
			}
		}

		internal void InternalUpdate(GameTime gametime)
		{
			// Pending priority or enable changes are applied before this frame's update.
			if (this.needChecklist) { this.CheckSubSceneList(); }
			if (this.IsEnable)
			{
				this.Update(gametime);
				// A copy, since a child's update may add a scene to this list.
				foreach (var scene in this.subscenes.ToArray())
				{
					scene.InternalUpdate(gametime);
				}
				// Removes children that are Exiting or Exited after they update. Their disposal
				// itself is left to the manager's exit queue.
				this.subscenes.RemoveAll(this.predicate);
				base.Update(gametime);
			}
		}

		internal void InternalDraw(GameTime gametime)
		{
			if (this.IsEnable && this.IsVisible)
			{
				this.Draw(gametime);
				foreach (var scene in this.subscenes)
				{
					scene.InternalDraw(gametime);
				}
				base.Draw(gametime);
			}
		}

		// 子シーンリストをチェックします。
		private void CheckSubSceneList()
		{
			this.needChecklist = false;
			this.UpdateState();
			// Sorts in ascending Priority order, so lower values update and draw first. The
			// subtraction can overflow for priorities far apart.
			this.subscenes.Sort(this.compare);
		}

		private void UpdateState()
		{
			// An exiting scene stays exiting.
			if (this.state >= SceneState.Exiting) { return; }
			if (this.isEnable)
			{
				this.state = SceneState.Enable;
				return;
			}
			this.state = SceneState.Disable;
		}


		#region AddChildScene

		/// <summary>
		/// 指定されたシーンを子シーンリストに追加します。このメソッドは、シーン状態を考慮しません。
		/// </summary>
		/// <param name="childscene">子シーンリストに追加するシーン。</param>
		/// <param name="enable">新規に登録したシーンの初期有効フラグ。</param>
		/// <param name="backgroundload">バックグラウンドロードの実行か通常ロードか。</param>
		/// <exception cref="System.ArgumentNullException">childscene には null を指定できません。</exception>
		/// <exception cref="System.InvalidOperationException">現在のシーン状態では、サブシーンを設定できません。</exception>
		public void AddChildScene(Scene childscene, bool enable, bool backgroundload)
		{
			if (childscene == null)
			{
				throw new ArgumentNullException("childscene");
			}

			// Children can be added only once this scene has started initialization and before it
			// begins exiting.
			if (this.state == SceneState.Uninitialized || this.state >= SceneState.Exiting)
			{
				throw new InvalidOperationException("現在のシーン状態ではサブシーンを設定できません。");
			}
			// The same scene can be added twice, since there is no duplicate check. Only a
			// not-yet-initialized child gets a parent and an initialize request.
			this.subscenes.Add(childscene);
			this.needChecklist = true;
			// This sets a manager-wide flag on every add, not a per-child one. The enable argument
			// sets a new child's initial state.
			this.SceneManager.IsBackgroundLoad=backgroundload;
			if (childscene.state == SceneState.Uninitialized)
			{
				childscene.isEnable = enable;
				childscene.Parent = this;
				this.SceneManager.AddSceneInitializeQueue(childscene.InternalInitialize);
			}
		}
		public void AddChildScene(Scene childscene)
		{
			AddChildScene(childscene,true,true);
		}

		#endregion


		/// <summary>
		/// 指定されたシーンを子シーンリストから削除します。
		/// </summary>
		/// <param name="childscene">子シーンリストから削除するシーン。</param>
		/// <exception cref="System.ArgumentNullException">childscene には null を指定できません。</exception>
		/// <exception cref="System.InvalidOperationException">指定されたシーンは初期化されていません。</exception>
		public void RemoveChildScene(Scene childscene)
		{
			if (childscene == null)
			{
				throw new ArgumentNullException("childscene");
			}
			if (!this.subscenes.Contains(childscene))
			{
				throw new InvalidOperationException(childscene + "は登録されていません。");
			}
			childscene.ExitScene();
		}



		/// <summary>
		/// シーンを終了する準備を行います。
		/// </summary>
		/// <remarks>
		/// <para>このメソッドは、シーン状態が Exiting の場合、何も行いません。</para>
		/// <para>このメソッド実行時には対象シーンが終了されている場合があります。</para>
		/// </remarks>
		/// <exception cref="System.InvalidOperationException">指定されたシーンは初期化されていません。</exception>
		public void ExitScene()
		{
			// The state ordering is relied on here, with every value before Exiting counted as
			// live. A second call does nothing, so the dispose request is queued only once.
			if (this.state < SceneState.Exiting)
			{
				this.state = SceneState.Exiting;
				this.SceneManager.AddSceneExitQueue(this.InternalDispose);
				// The parent link is cleared now, but the scene stays in the parent's list until
				// the parent's next InternalUpdate runs RemoveAll.
				this.Parent = null;
				// 即座に状態を Exited にしない。あくまで Exiting
				// バックグラウンドで削除を行う
			}
		}
	}
}
