/*
 * Per-frame game component that runs a simple state machine. ChangeState either switches at once
 * or stores a pending state with a millisecond countdown; Update counts down, switches when the
 * countdown runs out, and then calls the function registered for the current state, if there is
 * one. CompareFunc must be set before the first Update, and a state with no registered function
 * runs nothing.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;

namespace Hound.Utility
{ 
 
    // 汎用状態遷移コンポーネント
    public class StateComponent<T> : GameComponent where T:IComparable
    {
        /// <summary>
        /// A return of 0 means the two states are equal; any other value means they differ.
        /// </summary>
        public delegate int TCompare(T x, T y);

        // 状態と実行関数の対応表
        Dictionary<T, StateUpdateFunction> StateFunctionTable;

        // 現在実行中の関数
        StateUpdateFunction CurrentFunction;

        // 現在の状態
        T CurrentState;

        // 次の状態
        T NextState;

        // 次の状態に遷移するまでの時間
        int ChangeTimer;

        // 現在の状態を取得する
        public T State
        {
            get
            {
                return CurrentState;
            }
        }

        // 比較関数
        public TCompare CompareFunc { get; set; }

        // コンストラクタ
        public StateComponent(Game game)
            : base(game)
        {

            CurrentFunction = null;
            CurrentState =  default(T);
            NextState = default(T);
            StateFunctionTable = new Dictionary<T, StateUpdateFunction>();
        }

        // コンポーネント破棄
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                 StateFunctionTable.Clear();
            } 

            base.Dispose(disposing);
        }

        // 更新処理
        public override void Update(GameTime gameTime)
        {
            // 比較関数が未登録の場合、エラー対処
            if (CompareFunc == null)
            {
                throw new InvalidOperationException("CompareFuncが設定されていません");
            }

            // 比較関数で判定し、状態が変更されたらタイマーを初期化
            if (CompareFunc(CurrentState,NextState)!=0)
            {
                // The switch happens on the update after the countdown reaches zero or below. For
                // example, ChangeState(B, 500) with 16 ms frames leaves -12 after 32 updates and
                // switches on the 33rd.
                if (ChangeTimer <= 0)
                {
                    // Resetting to zero here also reopens ChangeState, which ignores calls while
                    // the timer is nonzero.
                    ChangeTimer = 0;
                    CurrentState = NextState;
                    CurrentFunction = null;
                    StateUpdateFunction func = null;
                    if (StateFunctionTable.TryGetValue(CurrentState, out func))
                    {
                        CurrentFunction = func;
                    }
                }
                else
                {
                    ChangeTimer -= (int)gameTime.ElapsedGameTime.TotalMilliseconds;
                }
            }
            else
            {
                // A timed change to the running state has nothing to wait for.
                ChangeTimer = 0;
            }

            // 現在の状態の更新関数の呼び出し
            if (CurrentFunction != null)
            {
                CurrentFunction(gameTime);
                
            }
            base.Update(gameTime);
        }

        // 状態と関数の登録
        public void AddStateFunction(T state, StateUpdateFunction func)
        {
            // 関数の引数チェック
            if (func == null)
            {
                throw new ArgumentNullException("func");
            }

            // 状態もう登録済みだったらエラー
            if (StateFunctionTable.ContainsKey(state))
            {
                // Each state may have at most one function; registering it again throws instead of
                // replacing the function.
                throw new InvalidOperationException("指定された状態に関数がすでに関連づいています。");

            }
            else
            {
                StateFunctionTable.Add(state, func);
            }

        }

        // 状態と関数の登録解除
        public void RemoveStateFunction(T state)
        {
            // 状態が登録されていないならエラー
            if (StateFunctionTable.ContainsKey(state))
            {
                StateFunctionTable.Remove(state);
            }
            else
            {
                throw new InvalidOperationException("指定された状態に関数が設定されていません");
            }

        }

        // 状態遷移
        public void ChangeState(T nextstate, int time)
        {
            // 負の値が指定されたらエラー
            if (time < 0)
            {
                throw new InvalidOperationException("時間に負の値は指定できません。");

            }

            // 遷移中でなければ
            if (this.ChangeTimer == 0)
            {
                // タイマーが0        
                if (time == 0)
                {
                    this.ChangeTimer = 0;


                    // A zero-time change switches immediately, even to the current state, and
                    // looks up the function without waiting for Update.
                    NextState = nextstate;
                    CurrentState = NextState;
                    CurrentFunction = null;

                    // 関数の探索
                    StateUpdateFunction func = null;
                    if (StateFunctionTable.TryGetValue(CurrentState, out func))
                    {
                        CurrentFunction = func;
                    }

                }
                else
                {
                    // If nextstate equals the current state, the next Update sees the two as equal
                    // and clears the timer, so no wait follows.
                    NextState = nextstate;
                    ChangeTimer = time;
                }

            }

        }

    }
}
