/*
 * Counts elapsed milliseconds toward an end time while started, and reports when it gets there.
 * Tick adds the frame's elapsed time only while the timer is enabled. On reaching EndTime it
 * clamps NowTime to EndTime, adds the excess to OverEndTime and returns true. It does not stop
 * itself, so every later enabled tick also returns true and adds more excess. ResetOver starts the
 * next cycle from the carried excess.
 */
#region Using Statements
using Microsoft.Xna.Framework;
#endregion

namespace Abi_2_Library.Utility
{
    public class Timer
    {
        private bool enable;

        // 経過時間
        public float NowTime { get; set; }
        // 最大時間
        public float EndTime { get; set; }
        // オーバー時間
        public float OverEndTime { get; set; }

        public Timer()
        {
            Clear();
        }
        public Timer(float end)
        {
            Clear();
            this.EndTime = end;
        }

        // 初期化
        public void Clear()
        {
            Stop();

            NowTime = 0;
            EndTime = 0;
            OverEndTime = 0;
        }

        // 初期化
        public void Reset()
        {
            // Unlike Clear, this keeps EndTime and leaves the running state as it is.
            NowTime = 0;
            OverEndTime = 0;
        }

        // 初期化
        public void Reset(float start, float end)
        {
            NowTime = start;
            EndTime = end;
            OverEndTime = 0;
        }

        // オーバー分を繰り越す
        public void ResetOver()
        {
            NowTime = OverEndTime;
            OverEndTime = 0;
        }

        // 経過開始
        public void Start()
        {
            enable = true;
        }

        // 経過停止
        public void Stop()
        {
            enable = false;
        }

        // 時間経過（終了時間に達したらtrue）
        public bool Tick(GameTime gameTime)
        {
            if (enable)
            {
                // 経過時間加算
                NowTime += (float)gameTime.ElapsedGameTime.TotalMilliseconds;
                if (NowTime >= EndTime)
                {
                    // オーバー分は覚えておく
                    OverEndTime += NowTime - EndTime;
                    // Example: with EndTime 1000 and NowTime 990, a 16 ms frame gives 1006, so
                    // OverEndTime gains 6 and NowTime becomes 1000.
                    NowTime = EndTime;
                    return true;
                }
            }
            return false;
        }

        public bool CheckTicked()
        {
            // This is an exact float comparison. It is true after Tick has clamped NowTime, and
            // also right after Clear, when both values are 0.
            return EndTime == NowTime;
        }

        // Timerが実行中かどうかチェックする
        public bool CheckEnable()
        {
            return enable;
        }
    }
}
