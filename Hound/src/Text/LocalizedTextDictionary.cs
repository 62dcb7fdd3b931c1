/*
 * Wraps a Dictionary<string, string> behind the IDictionary interface and pairs it with a
 * SpriteFontEx used to draw the text. Every dictionary member forwards to the inner dictionary, so
 * key rules, duplicate-key errors and enumeration order are those of Dictionary. The internal
 * constructor adopts the caller's dictionary as its own storage instead of copying it, so later
 * changes through either reference show up in both. Font can be set only from inside the assembly.
 */
using System;
using System.Collections.Generic;

namespace Hound.Text
{
    /// <summary>
    /// <seealso cref="LocalizedText"/>を取り扱うクラス。
    /// </summary>
    public class LocalizedTextDictionary : IDictionary<string, string>
    {
        /// <summary>内部保持用C#standard dictionary。</summary>
        Dictionary<string, string> internalDictionary;
        /// <summary>テキスト描画を行う<seealso cref="SpriteFontEx"/>を取得します。</summary>
        public Hound.Graphics.SpriteFontEx Font { get; internal set; }
        /// <summary>LocalizedTextを取得します。</summary>
        /// <param name="key">取得するLocalizedTextのキー。</param>
        /// <returns><seealso cref="LocalizedText"/>。</returns>
        public string this[string key] { get { return internalDictionary[key]; } set { internalDictionary[key] = value; } }
        /// <summary>ローカライズカテゴリのキー一覧。</summary>
        public ICollection<string> Keys { get { return internalDictionary.Keys; } }
        /// <summary>ローカライズカテゴリ一覧。</summary>
        public ICollection<string> Values { get { return internalDictionary.Values; } }
        /// <summary>値の数。</summary>
        public int Count { get { return internalDictionary.Count; } }
        /// <summary>常にfalse</summary>
        public bool IsReadOnly { get { return false; } }

        /// <summary>新しく空の<seealso cref="Hound.Text.LocalizedTextDictionary"/>の新しいインスタンスを初期化する。</summary>
        public LocalizedTextDictionary()
        {
            internalDictionary = new Dictionary<string, string>();
        }
        /// <summary>指定した<seealso cref="Hound.Text.LocalizedTextDictionary"/>に初期値にもつ、<seealso cref="Hound.Text.LocalizedTextDictionary"/>を初期化する。</summary>
        /// <param name="basedic">初期値を持つ<seealso cref="LocalizedTextDictionary"/>。</param>
        internal LocalizedTextDictionary(Dictionary<string, string> basedic)
        {
            // Null is refused here because every other member uses the inner dictionary without
            // checking it.
            if (basedic == null) throw new ArgumentNullException("basedic");
            //basedicを参照渡しで受ける
            internalDictionary = basedic;
        }
        /// <summary>指定したキー、値のペアを追加する。</summary>
        /// <param name="key">追加する値のキー。</param>
        /// <param name="value">追加する値。</param>
        public void Add(string key, string value)
        {
            // As with Dictionary.Add, a key that is already present throws instead of overwriting;
            // the indexer setter is the way to overwrite.
            internalDictionary.Add(key, value);
        }
        /// <summary>指定したキーを持つ要素が含まれているかどうかを判断する。</summary>
        /// <param name="key">調べられるキー。</param>
        /// <returns>true：指定したキーを持つ要素が存在。false:指定したキーを持つ要素がが存在しない。</returns>
        public bool ContainsKey(string key)
        {
            return internalDictionary.ContainsKey(key);
        }
        /// <summary>指定したキーを持つ<seealso cref="Hound.Text.LocalizedTextDictionary"/>を削除する。</summary>
        /// <param name="key">要素を削除キー。</param>
        /// <returns>true：削除成功。false：削除失敗。</returns>
        public bool Remove(string key)
        {
            return internalDictionary.Remove(key);
        }
        /// <summary>指定したキーを持つ<seealso cref="Hound.Text.LocalizedTextDictionary"/>を取得を試みる。</summary>
        /// <param name="key">値を取得するキー。</param>
        /// <param name="value">取得する<seealso cref="Hound.Text.LocalizedTextDictionary"/>が含まれている場合はその<seealso cref="Hound.Text.LocalizedTextDictionary"/>、それ以外の場合はnull。</param>
        /// <returns>true：指定したキーを持つ値を取得できる。false:指定したキーを持つ値を取得出来ない。</returns>
        public bool TryGetValue(string key, out string value)
        {
            // On a miss, value is set to null, the default for string, and false is returned.
            return internalDictionary.TryGetValue(key, out value);
        }
        /// <summary>指定したキー、値のペアを追加する。</summary>
        /// <param name="keyValuePair">値のキーと値で指定。</param>
        public void Add(KeyValuePair<string, string> keyValuePair)
        {
            // Routes through the two-argument Add, so a duplicate key throws in the same way.
            Add(keyValuePair.Key, keyValuePair.Value);
        }
        /// <summary>すべてのキーと値を削除する。</summary>
        public void Clear()
        {
            internalDictionary.Clear();
        }
        /// <summary>指定したキーまたは値が存在するかどうかを判断する。</summary>
        /// <param name="item">存在を判断するキーまたは値。</param>
        /// <returns>true：指定したキーまたは値が存在する。false：指定したキーまたは値が存在しない。</returns>
        public bool Contains(KeyValuePair<string, string> item)
        {
            // Both key and value must match, so a present key holding a different value gives
            // false. String == compares contents, so two equal strings held as different objects
            // still count as a match.
            return internalDictionary.ContainsKey(item.Key) && internalDictionary[item.Key] == item.Value;
        }
        /// <summary><seealso cref="LocalizedTextDictionary"/>要素に含まれるキー、または<seealso cref="LocalizedTextDictionary"/>の指定するキーまたは値の配列内の1つの配列にコピーする。</summary>
        /// <param name="array"><seealso cref="Hound.Text.LocalizedTextDictionary"/>からコピーされた要素のコピー先の１次元配列。配列には、0 から始まるインデックス番号が必要。</param>
        /// <param name="arrayIndex">コピーの開始位置となる、array内の0から始まるインデックス番号。</param>
        public void CopyTo(KeyValuePair<string, string>[] array, int arrayIndex)
        {
            if (array == null) throw new ArgumentNullException("array");
            // arrayIndex may equal array.Length, but that only passes the next check when the
            // dictionary is empty.
            if (arrayIndex < 0 || arrayIndex > array.Length) throw new ArgumentOutOfRangeException("arrayIndex");
            // Room is checked before any write, so a short array throws without being partly
            // filled. For example, with length 5, index 3 and Count 3, 5 - 3 = 2 < 3 and
            // ArithmeticException is thrown.
            if ((array.Length - arrayIndex) < Count) throw new ArithmeticException();
            foreach (var item in internalDictionary)
            {
                // arrayIndex is a local copy, so advancing it does not affect the caller. Pairs
                // land in the dictionary's enumeration order.
                array[arrayIndex++] = item;
            }
        }
        /// <summary>指定したキー、値のペアを削除する。</summary>
        /// <param name="item">削除する値の持つキーと値で指定。</param>
        /// <returns>true：削除成功。false：削除失敗。</returns>
        public bool Remove(KeyValuePair<string, string> item)
        {
            // The && chain stops before Remove when the key is missing or the stored value
            // differs. In those cases the entry stays in place and false is returned.
            return internalDictionary.ContainsKey(item.Key) && internalDictionary[item.Key] == item.Value && internalDictionary.Remove(item.Key);
        }
        /// <summary>列挙子を取得します</summary>
        /// <returns>列挙子。</returns>
        public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
        {
            // Hands out the inner dictionary's enumerator, so changing the dictionary while
            // enumerating throws on the next step, just as it does with Dictionary.
            return internalDictionary.GetEnumerator();
        }
        /// <summary>列挙子を取得します</summary>
        /// <returns>列挙子。</returns>
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
        {
            // Goes through the generic enumerator, so the generic and non-generic interfaces walk
            // the same pairs.
            return (this as IEnumerable<KeyValuePair<String, string>>).GetEnumerator();
        }
    }
}
