/*
 * Runs queued UpdateFunction delegates on up to four worker threads, each pinned to one hardware
 * thread. ThreadPool holds the queue and, in Start, hands one delegate at a time to an idle worker
 * through SetTask. Each worker sleeps on its idle event, runs the task, then marks itself idle
 * again. With MaxThreads at zero the queue runs inline. Each batch gets a group id so that a
 * waiting Start only watches the workers it fed.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using System.Threading;

namespace Hound.Utility
{
	internal class ThreadPoolThread : System.IDisposable
	{
		private Thread thread;
		/// <summary>
		/// The same event both delivers a new task and wakes the worker so it can exit.
		/// </summary>
		private AutoResetEvent ThreadIdleEvent;
		private AutoResetEvent ThreadExitEvent;
		private UpdateFunction processfunc;
		private GameTime gametime;
		private bool needexit;
		public bool IsEnable { get; private set; }
		public bool IsIdle { get; private set; }
		public int HWThreadNo { get; private set; }
		/// <summary>
		/// Holds the group id of the last batch this worker was given.
		/// </summary>
		public int ID { get; set; }

		public ThreadPoolThread( int threadNo )
		{
			// Only these hardware thread numbers are accepted; any other value throws before any
			// state is set.
			if( threadNo != 1 && threadNo != 3 && threadNo != 4 && threadNo != 5 )
			{
				throw new ArgumentOutOfRangeException( "threadNoは1,3,4,5のみ指定できます。" );
			}
			HWThreadNo = threadNo;
			IsEnable = false;
			IsIdle = true;
		}
		~ThreadPoolThread()
		{
			Dispose( false );
		}
		public void Dispose()
		{
			Dispose( true );
			GC.SuppressFinalize( this );
		}

		private void Dispose( bool disposing )
		{
			Stop();
		}

		public void ThreadFunction()
		{
			// The events are taken once, so a worker that outlives Stop's wait keeps its own.
			AutoResetEvent idleevent = ThreadIdleEvent;
			AutoResetEvent exitevent = ThreadExitEvent;
			int[] hwids = new int[] { HWThreadNo };
			// Pins the worker to its hardware thread before it runs any task.
			thread.SetProcessorAffinity( hwids );
			do
			{
				if( processfunc != null )
				{
					processfunc( gametime );
					// The task is cleared after running, so a later wake for exit does not run it
					// again.
					processfunc = null;
				}
				if( needexit == false )
				{
					// IsIdle turns true only after the task returns, so a waiting Start keeps
					// seeing the worker as busy until then.
					IsIdle = true;
					idleevent.WaitOne();
				}
			} while( needexit == false );
			exitevent.Set();
		}

		public void Start()
		{
			if( IsEnable == false )
			{
				// Each Start makes a new thread and new events, so a stopped worker can be started
				// again.
				thread = new Thread( ThreadFunction );
				ThreadIdleEvent = new AutoResetEvent( false );
				ThreadExitEvent = new AutoResetEvent( false );

				if( thread == null || ThreadIdleEvent == null || ThreadExitEvent == null )
				{
					throw new InvalidOperationException( "スレッドの生成に失敗しました。" );
				}

				IsIdle = true;
				IsEnable = true;
				needexit = false;
				thread.Start();
			}
		}

		public void Stop()
		{
			if( IsEnable )
			{
				processfunc = null;
				// needexit is set before the idle event is raised, so the woken thread leaves its
				// loop instead of waiting again. The event is raised even while a task runs, so a
				// worker that goes idle just now does not wait for good.
				needexit = true;
				ThreadIdleEvent.Set();
				// Waits at most one second; after that the fields are cleared even if the function
				// is still running, and that worker keeps its events open.
				if( ThreadExitEvent.WaitOne( 1000, false ) )
				{
					ThreadExitEvent.Close();
					ThreadIdleEvent.Close();
				}

				IsEnable = false;
				IsIdle = true;
				thread = null;
				ThreadExitEvent = null;
				ThreadIdleEvent = null;
			}
		}

		public void SetTask( UpdateFunction func, GameTime gametime )
		{
			if( func == null )
			{
				throw new ArgumentNullException( "func" );
			}
			// SetTask needs Start to have run first, since it raises the idle event that Start
			// creates.
			if( IsIdle == false )
			{
				throw new InvalidOperationException( "スレッドがアイドル状態ではありません。" );
			}

			processfunc = func;
			this.gametime = gametime;
			// Busy is marked before the worker is woken, so the dispatcher cannot give this worker
			// a second item.
			IsIdle = false;
			ThreadIdleEvent.Set();
		}
	}

	/// <summary>
	/// スレッド処理用のComponent
	/// </summary>
	public class ThreadPool : GameComponent
	{
		/// <summary>
		/// Caps MaxThreads and sizes the worker array.
		/// </summary>
		const int maxhwthreads = 4;
		private int maxThreads;
		public int MaxThreads
		{
			get
			{
				return maxThreads;
			}
			set
			{
				if( value < 0 || value > maxhwthreads )
				{
					throw new ArgumentOutOfRangeException( "MaxThreadsの範囲は0～4である必要があります" );
				}
				maxThreads = value;
			}
		}
		/// <summary>
		/// Workers never touch this queue; they only receive single delegates through SetTask.
		/// </summary>
		Queue<UpdateFunction> UpdateQueue = new Queue<UpdateFunction>();
		private ThreadPoolThread[] ThreadList = new ThreadPoolThread[maxhwthreads];
		/// <summary>
		/// ThreadPoolクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="game">このスレッドプールが使用するゲーム。初期化時に追加されます。</param>
		/// <param name="maxthreads">処理完了待ちを行わない最大数</param>
		public ThreadPool( Game game, int maxthreads ) : base( game )
		{
			Game.Services.AddService( typeof( ThreadPool ), this );
			MaxThreads = maxthreads;
			// The list index maps to a hardware thread, so MaxThreads 2 uses hardware threads 4
			// and 3.
			int[] threadnos = new int[maxhwthreads] { 4, 3, 5, 1 };//Xbox360 4スレッドCPUの場合
			for( int i = 0 ; i < ThreadList.Length ; i++ )
			{
				ThreadList[ i ] = new ThreadPoolThread( threadnos[ i ] );
			}

			for( int i = 0 ; i < MaxThreads ; i++ )
			{
				if( ThreadList[ i ].IsEnable == false )
				{
					ThreadList[ i ].Start();
				}
			}

		}

		/// <summary>
		/// ThreadPoolクラスの新しいインスタンスを初期化します。
		/// </summary>
		/// <param name="game">このスレッドプールが使用するゲーム。初期化時に追加されます。</param>
		public ThreadPool( Game game )
			: this( game, 0 )
		{
		}

		/// <summary>
		/// Worker Dispose calls Stop again, which does nothing once IsEnable is false.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			Stop();
			Clear();
			foreach( var t in ThreadList )
			{
				t.Dispose();
			}
			base.Dispose( disposing );
		}

		/// <summary>
		/// Static, so the batch counter is shared by every pool instance.
		/// </summary>
		static int groupid;
		public override void Update( GameTime gameTime )
		{
			if( UpdateQueue.Count > 0 )
			{
				// Dispatches without waiting, so queued work can still be running after Update
				// returns.
				Start( gameTime, false );
			}
			base.Update( gameTime );
		}

		/// <summary>
		/// 現在のクエリに処理を追加します。
		/// </summary>
		/// <param name="func">追加する処理</param>
		public void AddQueue( UpdateFunction func )
		{
			UpdateQueue.Enqueue( func );
		}

		/// <summary>
		/// 現在のクエリをクリアします。
		/// </summary>
		public void Clear()
		{
			UpdateQueue.Clear();
		}

		/// <summary>
		/// 処理を中止します。
		/// </summary>
		public void Stop()
		{
			foreach( var t in ThreadList )
			{
				if( t.IsEnable == true )
				{
					t.Stop();
				}
			}
		}
		/// <summary>
		/// 処理を実行します。
		/// </summary>
		/// <param name="exitwait">処理が終了するまで戻りません</param>
		public void Start( GameTime gametime, bool exitwait )
		{
			if( MaxThreads == 0 )
			{
				// Runs the whole queue in order on the caller's thread.
				foreach( var p in UpdateQueue )
				{
					p( gametime );
				}
				UpdateQueue.Clear();
				return;
			}

			++groupid;
			bool jobdone = false;
			// Each pass gives one item to the first idle worker and then scans again. If no worker
			// is idle and exitwait is false, the loop stops: with MaxThreads 2, five items and
			// both workers taken, three items stay queued until the next call.
			while( UpdateQueue.Count > 0 )
			{
				jobdone = true;
				for( int i = 0 ; i < MaxThreads ; i++ )
				{
					if( ThreadList[ i ].IsEnable == false )
					{
						ThreadList[ i ].Start();
					}
					if( ThreadList[ i ].IsIdle )
					{
						ThreadList[ i ].ID = groupid;
						ThreadList[ i ].SetTask( UpdateQueue.Dequeue(), gametime );
						jobdone = false;
						break;
					}
				}
				if( jobdone == true && exitwait == false )
				{
					break;
				}
			}
			if( exitwait )
			{
				// Spins until every worker tagged with this group id is idle; workers still busy
				// from an older batch are not waited on.
				do
				{
					jobdone = true;
					foreach( var p in ThreadList )
					{
						if( groupid == p.ID && p.IsIdle == false )
						{
							jobdone = false;
						}
					}
				} while( jobdone == false );
			}
		}
	}
}
