using System;

namespace Abi_2_Library.Credit
{
    /// <summary>
    /// 装飾を表します。
    /// </summary>
    public struct CreditScoreDefinition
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
        public CreditStageColorType color;
        /// <summary>
        /// 有効化されているかどうか
        /// </summary>
        public bool IsEnable;
        /// <summary>
        /// 表示されているかどうか
        /// </summary>
        public bool IsVisible;
        /// <summary>
        /// 管理用文字列
        /// </summary>
        public string String;
    }

    /// <summary>
    /// 画面を分離する地形を表す構造体です
    /// </summary>
    public struct CreditSepDefinition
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
        public CreditStageColorType color;
    }

    /// <summary>
    /// 色のタイプ
    /// </summary>
    public enum CreditStageColorType
    {
        /// <summary>
        /// Values are set explicitly so stored numbers keep their meaning if members are reordered.
        /// </summary>
        Red = 0, Yellow = 1, Blue = 2, Green = 3, Black = 4, White = 5
    }
}
