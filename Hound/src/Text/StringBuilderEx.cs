/*
 * Wraps a StringBuilder and reimplements search, substring, removal, integer parsing and
 * comparison through its char indexer. Results are written into this instance or into a
 * caller-supplied one instead of new strings; only ToString creates a string. The StringBuilder
 * property returns the wrapped builder itself, so edits made through it change this text.
 */
using System;
using System.Linq;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

namespace Hound.Text
{
    public class StringBuilderEx
    {
        private StringBuilder strValue;
        
        public char this[int index]
        {
            get  
            {
                return this.strValue[index];
            }
            set
            {
                this.strValue[index] = value;
            }

        }

        public int Capacity
        {
            get
            {
                return this.strValue.Capacity;
            }
        }

        public int Length
        {
            get
            {
                return this.strValue.Length;
            }
            set
            {
                this.strValue.Length = value;
            }
        }

        public StringBuilder StringBuilder
        {
            get
            {
                return this.strValue;
            }
        }

        public StringBuilderEx(int capacity)
        {
            this.strValue = new StringBuilder(capacity);
        }

        public StringBuilderEx(string value)
        {
            this.strValue = new StringBuilder(value);
        }


        public void Append(char value)
        {
            this.strValue.Append(value);
        }
    

        public int IndexOf(string value)
        {
           return this.IndexOf(value, 0);
        }

        /// <summary>
        /// Tries each start from index up to Length minus value.Length and stops at the first char
        /// that differs. For example, searching "abd" in "abcabd" fails at offset 0 and matches at
        /// offset 3, returning 3; -1 means no match.
        /// </summary>
        public int IndexOf(string value, int index)
        {
            int result = 0;
            
            for (int i = index; i <= this.strValue.Length - value.Length; i++)
            {
                for (int j = 0; j < value.Length; j++)
                {
                    if (this.strValue[i + j] != value[j])
                    {
                        break;
                    }

                    // 最初の文字が当たったら出力用の変数に記憶しておく
                    if (j == 0)
                    {
                        result = i;
                    }

                    // 検索文字列の最後までループを回り切ったら結果を返す
                    if (j == value.Length - 1)
                    {
                        return result;
                    }
                }
            }

            return -1;
        }

        /// <summary>
        /// Clears output, then copies up to length chars starting at startIndex. The end is clamped
        /// to this.Length: with Length 5, startIndex 3 and length 10 it copies 2 chars, and a
        /// startIndex at or past the end leaves output empty.
        /// </summary>
        public void Substring(int startIndex, int length, ref StringBuilderEx output)
        {
            output.Length = 0;

            int end = Math.Min(this.Length, startIndex + length);

            // When output's capacity is below the count, Length is set first so the indexer can
            // write each slot in place; otherwise the chars are appended one by one.
            if (output.Capacity < (end - startIndex))
            {
                output.Length = end - startIndex;
                int j = 0;
                for (int i = startIndex; i < end; i++)
                {
                    output[j] = this[i];
                    j++;
                }
            }
            else
            {
                for (int i = startIndex; i < end; i++)
                {
                    output.Append(this[i]);
                }
            }
        }

        /// <summary>
        /// Throws unless the whole range lies inside the text, which also rejects a startIndex
        /// equal to Length even when length is 0.
        /// </summary>
        public void RemoveThis(int startIndex, int length)
        {
            if (startIndex < 0 || startIndex >= this.Length || length < 0 || startIndex + length > this.Length)
            {
                throw new ArgumentOutOfRangeException();
            }

            if ((startIndex + length) == this.Length)
            {
                this.Length -= length;
            }
            else
            {
                // Shifts the tail left over the removed range, then truncates: removing (1, 2)
                // from "abcdef" gives "adefef" and then "adef".
                for (int i = startIndex; i < this.Length - length; i++)
                {
                    this[i] = this[i + length];
                }
                this.Length -= length;
            }
        }

        public override string ToString()
        {
            return this.strValue.ToString();
        }

        /// <summary>
        /// Accepts an optional leading '-' and reads digits up to the first non-digit, so "-12ab"
        /// gives -12 and "abc" gives 0; an empty builder throws on the first index.
        /// </summary>
        public int ToInt()
        {
            int result = 0;
            bool minus = (this[0] == '-');

            for (int i = ((minus) ? 1 : 0); i < this.Length; i++)
            {
                char c = this[i];
                if (c < '0' || '9' < c)
                {
                    break;
                }
                result *= 10;
                result += c - '0';
            }

            if (minus)
            {
                result = -result;
            }

            return result;
        }

        /// <summary>
        /// 比較をする
        /// </summary>
        public bool Compare(string value)
        {
            // 文字数が違う場合
            if (this.Length != value.Length)
            {
                return false;
            }

            // 1文字ずつ確認する
            for (int i = 0; i < this.Length; i++)
            {
                // Chars are compared by code value, so the match is case-sensitive and ignores
                // culture.
                if (this[i] != value[i])
                {
                    return false;
                }
            }

            // ここまで来たら比較してもおｋ
            return true;

        }
    }


}
