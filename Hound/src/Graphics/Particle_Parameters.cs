using Microsoft.Xna.Framework;

namespace Hound.Graphics
{
    /// <summary>
    /// パーティクルのパラメータ
    /// </summary>
    public struct Particle_Parameters
    {
        public int count;       // エミット回数
        public float life;         // 寿命（フレーム）
        /// <summary>
        /// SpriteEffectRender adds the effect position to this, adds its angle to the yaw of both
        /// angle bounds, and multiplies scale.
        /// </summary>
        public Vector3 position;   // 発射時にずれる位置
        public float speedmin, speedmax;   // 発射速度（フレーム移動量）
        public Vector2 anglemin;  // 射角 X Pitch Y Yaw
        public Vector2 anglemax;
        public Vector2 cut;       // テクスチャカット UV
        public float cutsize;   // UVサイズ
        public float scale;        // スケール
        public bool randomrot;    // ランダム回転の有効
    }
} // namespace Hound.Graphics
