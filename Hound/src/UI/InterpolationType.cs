namespace Hound.UI
{
    /// <summary>
    /// 補間タイプ
    /// UIで遅延エフェクトを掛けるときに使用。
    /// </summary>
    public enum InterpolationType
    {
        /// <summary>none 遅延エフェクトなし</summary>
        None = 0,
        /// <summary>リニア補間</summary>
        Liner = 1,
        /// <summary>エルミート曲線(経由点も存在するため、ベジェ曲線)補間</summary>
        Spline = 2,
    } // public enum InterpolationType
}
