using System.Collections.Generic;

namespace Hound.Text
{
    /// <summary>
    /// <seealso cref="LocalizedTextDictionary"/>をコンテンツパイプラインから利用する為のデータクラス。 
    /// </summary>
    public class LocalizedText
    {
        /// <summary>使用するアセット名。</summary>
        public string FontAsset;
        /// <summary>ローカライズ言語のキーと文字列。</summary>
        public Dictionary<string, string> TextList = new Dictionary<string, string>();
    }
}
