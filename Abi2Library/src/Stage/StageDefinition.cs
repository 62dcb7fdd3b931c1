namespace Abi_2_Library.Stage
{
    /// <summary>
    /// 地形の作成パラメータ
    /// </summary>
    public struct FieldCreationParameters
    {
        /// <summary>
        /// 半径。
        /// </summary>
        public float Radius;

        /// <summary>
        /// リングの分割数
        /// </summary>
        public int RingSegment;

        /// <summary>
        /// 線の分割数
        /// </summary>
        public int LineSegment;

        /// <summary>
        /// リングを表示しない間隔
        /// </summary>
        public int RingSkipInterval;

        /// <summary>
        /// ラインを表示しない間隔
        /// </summary>
        public int LineSkipIntervar;

        /// <summary>
        /// リングの間隔
        /// </summary>
        public float RingInterval;

        /// <summary>
        /// ボーンの間隔
        /// </summary>
        public int BoneInterval;
    }

    /// <summary>
    /// 装飾を表します。
    /// </summary>
    public struct ScoreDefinition
    {
        /// <summary>
        /// 置くリングの位置
        /// </summary>
        public int ring;
        /// <summary>
        /// 置く角度の位置
        /// </summary>
        public int angle;
        /// <summary>
        /// 置く色
        /// </summary>
        public StageColorType color;
        /// <summary>
        /// 有効化されているかどうか
        /// </summary>
        public bool IsEnable;
        /// <summary>
        /// 表示されているかどうか
        /// </summary>
        public bool IsVisible;
    }

    /// <summary>
    /// 画面を分離する地形を表す構造体です
    /// </summary>
    public struct SepDefinition
    {
        /// <summary>
        /// 右方向の開始位置[0-10]
        /// </summary>
        public float position;
        /// <summary>
        /// 右方向にみてどちらに配置するか[0-2PI]
        /// </summary>
        public float angle;
        /// <summary>
        /// ラインの色
        /// </summary>
        public StageColorType color;
    }

    /// <summary>
    /// 色のタイプ
    /// </summary>
    public enum StageColorType
    {
        /// <summary>
        /// Values are explicit so stored colour numbers keep their meaning.
        /// </summary>
        Red = 0, Yellow = 1, Blue = 2, Green = 3, Black = 4, White = 5
    }
}
