using Microsoft.Xna.Framework;

namespace Hound.Graphics.Sprite
{
    /// <summary>
    /// スプライトコントローラーのインターフェース
    /// </summary>
    public interface IController
    {
        /// <summary>
        /// コントローラーの状態のリセット
        /// </summary>
        void Reset();

        /// <summary>
        /// アップデート
        /// </summary>
        /// <param name="targetnode">対象のスプライト</param>
        /// <param name="gametime">ゲーム時間</param>
        /// <param name="outcommand">出力コマンド</param>
        void Update(Node targetnode, GameTime gametime, ref SpriteCommand outcommand);
    } // public interface IController
} // namespace Hound.Graphics.Sprite
