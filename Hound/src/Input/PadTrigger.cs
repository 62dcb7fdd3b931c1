/*
 * Tracks one player's gamepad between frames so that presses are reported as edges rather than
 * held states. Update moves the current snapshot into the last one and polls a new one. IsPress
 * and the stick checks compare those two snapshots, so they must be read after Update in the same
 * frame. Each check also queries the pad live and returns false when it is disconnected.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Hound.Input
{
	/// <summary>ゲームパッドの押下判定</summary>
	public class PadTrigger : GameComponent
	{
		/// <summary>ゲームパッドのステータス</summary>
		GamePadState CurrentGamePadStates;

		/// <summary>前フレームのゲームパッドのステータス</summary>
		GamePadState LastGamePadStates;

		/// <summary>プレイヤーインデックス</summary>
		PlayerIndex playerindex;

		/// <summary>前フレームから入力状態が変化したか</summary>
		public bool IsChange
		{
			// Compares the two snapshots, so any difference counts, including small stick
			// movement.
			get { return CurrentGamePadStates != LastGamePadStates; }
		}

		/// <summary>現在のゲームパッドの入力状態を返す</summary>
		public GamePadState State
		{
			get { return CurrentGamePadStates; }
		}

		/// <summary>コンストラクタ</summary>
		public PadTrigger(Game game, PlayerIndex playerindex): base(game)
		{
			this.playerindex = playerindex;
		}

		#region GameComponent について

		/// <summary>初期化</summary>
		public override void Initialize()
		{
			// Both snapshots start equal, so nothing reads as newly pressed on the first frame.
			LastGamePadStates = GamePad.GetState(playerindex);
			CurrentGamePadStates = GamePad.GetState(playerindex);
			base.Initialize();
		}

		/// <summary>入力状態の更新</summary>
		public override void Update(GameTime gametime)
		{
			// The previous snapshot is kept before polling; reversing these two lines would make
			// the snapshots always equal, and no press would ever be detected.
			LastGamePadStates = CurrentGamePadStates;
			CurrentGamePadStates = GamePad.GetState(playerindex);
		}

		#endregion

		#region Is〜メソッド
		
		/// <summary>ハンドラに割り当てられたパッドの任意のボタンが押されたか</summary>
		public bool IsPress(Buttons button)
		{
			// Connection is checked with a fresh GetState, not with the snapshot taken in Update.
			if (GamePad.GetState(playerindex).IsConnected)
				return CurrentGamePadStates.IsButtonDown(button) && LastGamePadStates.IsButtonUp(button);
			else
				return false;
		}

		/// <summary>LスティックのUp*IsPress()* </summary>
		public bool IsLeftStickUp()
		{
			if (GamePad.GetState(playerindex).IsConnected)
			{
				GamePadThumbSticks thumbstick = CurrentGamePadStates.ThumbSticks;
				// A press counts only when the stick leaves exactly zero. Y going from 0 to 0.6 is
				// true, but 0.6 to 0.8 is false, and so is 0.1 to 0.6.
				if (thumbstick.Left.Y > 0)
					return (LastGamePadStates.ThumbSticks.Left.Y == 0);
				else
					return false;
			}
			else
				return false;
		}

		/// <summary>Lスティック　Down*IsPress()* </summary>
		public bool IsLeftStickDown()
		{
			if (GamePad.GetState(playerindex).IsConnected)
			{
				GamePadThumbSticks thumbstick = CurrentGamePadStates.ThumbSticks;

				// Same edge rule as IsLeftStickUp, applied to negative Y.
				if (thumbstick.Left.Y < 0)
					return (LastGamePadStates.ThumbSticks.Left.Y == 0);
				else
					return false;
			}
			else
				return false;
		}

		/// <summary>Lスティック　Left*IsPress()* </summary>
		public bool IsLeftStickLeft()
		{
			if (GamePad.GetState(playerindex).IsConnected)
			{
				GamePadThumbSticks thumbstick = CurrentGamePadStates.ThumbSticks;

				// Same edge rule, applied to negative X.
				if (thumbstick.Left.X < 0)
					return (LastGamePadStates.ThumbSticks.Left.X == 0);
				else
					return false;
			}
			else
				return false;
		}

		/// <summary>Lスティック　Right*IsPress()* </summary>
		public bool IsLeftStickRight()
		{
			if (GamePad.GetState(playerindex).IsConnected)
			{
				GamePadThumbSticks thumbstick = CurrentGamePadStates.ThumbSticks;

				// Same edge rule, applied to positive X.
				if (thumbstick.Left.X > 0)
					return (LastGamePadStates.ThumbSticks.Left.X == 0);
				else
					return false;
			}
			else
				return false;
		}

		#endregion
	}
}
