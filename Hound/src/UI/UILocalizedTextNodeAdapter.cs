/*
 * Turns a localized string into wrapped lines of markup for drawing. CreateStringList looks up the
 * string by the Text key, and AnalyzeTag strips each unescaped "<...>" tag and records where it
 * stood. The wrap loop splits the stripped text to the node width, and RemoveStringIndexTagInfo
 * shifts those positions past dropped characters. InsertTag then puts the tags back line by line,
 * reopening and closing paired tags that span a break. Draw stacks the lines one font line apart
 * inside the node box.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Linq; 
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics; 
using Hound.Graphics; 
namespace Hound.UI
{
	public class UILocalizedTextNodeAdapter : UINodeAdapter
    {
        private bool isNeedUpdate;
        private Texture2D Texttexture;
        /// <summary>
        /// Current lines with tags reinserted; rebuilt by CreateStringList and drawn one per row by
        /// Draw.
        /// </summary>
        private List<StringBuilder> TextList = new List<StringBuilder>();

        /// <summary>
        /// Index is the position in the stripped text the tag stood before, Tag the full markup
        /// with brackets, and PairIndex the list position of the matching opener or closer, or -1.
        /// </summary>
        struct TagInfo
        {
            public int Index;
            public string Tag;
            public int PairIndex;
        }

        public UILocalizedTextNodeAdapter(NodeData node) : base(node)
        {
            // Text is a lookup key into UIData.TextList, not the displayed string.
            Text = node.Text;
            CreateStringList();
        }

        private void CreateStringList()
        {
            var data = (LocalizedTextNode)NodeData; 

            TextList.Clear();
            SpriteFontEx font = NodeData.UIData.TextList.Font;
            string text = NodeData.UIData.TextList[Text]; 

            // テキストが無かった
            if (String.IsNullOrEmpty(text))
            {
                // An absent or empty entry throws after TextList was cleared, so the constructor
                // or SetText fails on an unknown key.
                throw new InvalidOperationException("id;" + Text + "が見つかりません"); 
            } 
             
            // タグを解析 
            List<TagInfo> tagInfos = new List<TagInfo>();
            // Tag indexes from here on refer to positions in this stripped string, which still
            // holds escaping backslashes.
            text = AnalyzeTag(text, ref tagInfos);
             
            // 幅よりも長かった
            Vector2 size = font.MeasureString(text);
            if (data.Size.X < size.X)
            {
                // 改行位置をずらしたリスト
                StringBuilder builder = new StringBuilder();
                List<int> removeIndex = new List<int>();
                bool escape = false;
                for (int i = 0; i < text.Length; i++)
                {
                    // A backslash stays in the line for the font and makes the next character
                    // literal. It counts in the tag indexes, as in the unwrapped text.
                    if (escape == false && text[i] == '\\')
                    {
                        escape = true;
                        builder.Append(text[i]);
                        continue;
                    }

                    if (escape)
                    {
                        escape = false;
                    }

                    builder.Append(text[i]);
                    // 今の文字数で収まるかどうか 
                    Vector2 builderSize = font.MeasureString(builder); 

                    // カーソルを次のスペースまでループさせて行の幅を修正するか？
                    bool checkText = false; 
                    // Look ahead only when the previous character is a delimiter other than a
                    // newline, so text[i] starts a word partway through a line.
                    if (i >= 1 && text[i - 1] != '\n')
                    {
                        checkText = IsDelimitation(text[i - 1]);
                    } 

                    if (checkText == true)
                    {
                        // 次の単語を調べて、行のサイズを広げるか調べる
                        Vector2 wordSize = CheckWordSize(text, i + 1);
                        // A word as wide as the box or wider is not looked ahead, so it splits at
                        // whichever character overflows.
                        if (wordSize.X < data.Size.X) 
                        {
                            // Counting the rest of the word breaks before text[i] when the whole
                            // word cannot fit: with a 100-wide box, a line of 80 and a remainder
                            // of 30 give 110, so the word moves down.
                            builderSize += wordSize; 
                            if (wordSize.X > 0)
                            {
                                builderSize.X += font.Spacing;
                            }
                        }
                    }

                    // テキストが、指定サイズを超えた場合
                    if (builderSize.X > data.Size.X || text[i] == '\n')
                    {
                        // 改行の場合は、文字列を消す
                        builder.Remove(builder.Length - 1, 1);

                        // リストに追加
                        TextList.Add(builder);
                        // text[i], the overflowing character or newline, has just been taken off
                        // the finished line; a delimiter before a moved word stays at that line's
                        // end.
                        builder = new StringBuilder();

                        // 改行位置をだんだんずらしていく
                        if (text[i] != '\n' && text[i] != ' ' && text[i] != '　')
                        {
                            builder.Append(text[i]);
                        }
                        else
                        {
                            // An ASCII or full-width space or a newline at a break is dropped
                            // rather than carried, and its index is recorded so tag positions can
                            // be lowered to match.
                            removeIndex.Add(i);
                        }
                    }
                }

                // 残りがあるなら 
                if (builder.Length > 0)
                {
                    // After the tail is added, the dropped positions are taken out of the tag
                    // indexes, because InsertTag places tags by summing line lengths.
                    TextList.Add(builder);
                }
                // タグの位置を差分補正
                RemoveStringIndexTagInfo(removeIndex, ref tagInfos); 
            }
            // そのままのサイズで問題ないとき
            else
            {
                StringBuilder builder = new StringBuilder(text);
                TextList.Add(builder);
            }

            InsertTag(ref TextList, tagInfos);
        }
         
        /// <summary>
        /// Decrements the index of each tag after every removed position. For example,
        /// removals at 5 and 9 move a tag at 10 to 8, and a tag at 7 to 6.
        /// </summary>
        private void RemoveStringIndexTagInfo(List<int> index, ref List<TagInfo> info)
        {
            // Removals are applied from the last one back, so each compares against indexes not
            // yet lowered; in ascending order a tag at 10 would drop to 9 after the removal at 5
            // and then miss the one at 9.
            for (int i = index.Count - 1; i >= 0; i--)
            {
                for (int j = 0; j < info.Count; j++)
                { 
                    if (index[i] < info[j].Index)
                    {
                        // TagInfo is a struct, so the entry is copied, changed and stored back;
                        // assigning to info[j].Index directly does not compile.
                        var tt = info[j];
                        tt.Index = tt.Index - 1; 
                        info[j] = tt; 
                    }
                } 
            } 
        }

        /// <summary>
        /// One pass: popIndex equals i at the top of each step, nextIndex counts characters kept
        /// outside tags, and start and offset delimit the pending text or tag substring. For
        /// "ab&lt;c&gt;d" it returns "abd" and records "&lt;c&gt;" at Index 2.
        /// </summary>
        private string AnalyzeTag(string text, ref List<TagInfo> info)
        {
            StringBuilder now = new StringBuilder();

            const char TokenCharacter1 = '<'; // 開始トークン
            const char TokenCharacter2 = '>'; // 終了トークン

            int offset = 0;
            int start = 0;
            int index = 0;
            int nextIndex = 0;
            int popIndex = 0;
            bool isFind = false;

            for (int i = 0; i < text.Length; i++)
            {
                switch (text[i])
                {
                    // 順方向
                    case TokenCharacter1:
                        // \\だったら反応しないようにする
                        int level = LeftEscapeLength(text, i); 
                        // An even count of backslashes before '<' means they escape each other, so
                        // the tag opens; an odd count makes '<' plain text.
                        if (level % 2 == 0)
                        {
                            // ここまでの文字列をテキストに追加
                            now.Append(text.Substring(start, offset));
                            isFind = true;
                            start = i;
                            // The kept-character count so far is the tag's position in the
                            // stripped string.
                            index = nextIndex;
                            // After the increment below, offset equals i - start + 1 at each later
                            // step, so at '>' the substring spans both brackets.
                            offset = 1;
                        }

                        break;

                    // 逆方向
                    case TokenCharacter2:
                        if (isFind)
                        {
                            TagInfo d = new TagInfo();
                            d.Index = index;
                            d.Tag = text.Substring(start, offset);
                            d.PairIndex = -1;

                            // A closing tag, "</name ...>", searches backward for a tag not yet
                            // paired whose first word matches. It links both entries through
                            // PairIndex. An unmatched closer keeps -1.
                            if(d.Tag[1] == '/')
                            {
                                // ペアタグの位置を検出
                                char[] delimiter = { ' ', TokenCharacter2 };
                                string str = d.Tag.Substring(2).Split(delimiter)[0];
                                for (int j = info.Count - 1; j >= 0; j--)
                                { 
                                    if (info[j].PairIndex == -1 && str == info[j].Tag.Substring(1).Split(delimiter)[0])
                                    {
                                        var c = info[j];
                                        c.PairIndex = info.Count;
                                        info[j] = c; 

                                        d.PairIndex = j;
                                        break;
                                    }
                                }
                            }

                            info.Add(d);
                            isFind = false; 
                            // Text after the tag starts at i + 1; offset -1 becomes 0 at the
                            // increment below.
                            start = popIndex + 1;
                            offset = -1;
                            // Cancels the increment below, which would count the '>' now that
                            // isFind is false.
                            nextIndex--; 
                        }

                        break;

                    default: break;
                }

                offset++; 
                popIndex++; 
                if (isFind == false)
                {
                    nextIndex++;
                }

            }
            if (isFind == false)
            {
                now.Append(text.Substring(start, offset));
            }

            return now.ToString();


        } 
        private int LeftEscapeLength(string str, int index)
        {
            int count = 0;
            for (int i = index - 1; i >= 0; i--)
            {
                if (str[i] != '\\') 
                {
                    break; 
                }
                count++;
            }

            return count;
        }

        /// <summary>
        /// index and end bound each line's span in the stripped text, with end taken before any
        /// insertion. Tags are visited from the last, so each insertion point, computed from the
        /// unmodified line, stays valid because only later positions have changed, and tags sharing
        /// an index keep their order.
        /// </summary>
        private void InsertTag(ref List<StringBuilder> TextList, List<TagInfo> info)
        {
            int index = 0;
            for (int i = 0; i < TextList.Count; i++)
            {
                StringBuilder builder = TextList[i];
                int end = index + builder.Length;

                List<int> forward = new List<int>();
                List<int> backward = new List<int>(); 

                for (int j = info.Count - 1; j >= 0; j--)
                {
                    // A tag at a break goes on one line only: a closer ends the earlier line, any
                    // other tag starts the later one.
                    bool closer = info[j].Tag[1] == '/';
                    if (info[j].Index < end || info[j].Index == end && (closer || i == TextList.Count - 1))
                    { 
                        // A tag exactly at the line start goes here unless it is a closer, which
                        // belongs to the previous line; on the first line closers at 0 stay too.
                        if (index < info[j].Index || index == info[j].Index && (!closer || i == 0))
                        {
                            builder.Insert(info[j].Index - index, info[j].Tag);

                            if (info[j].PairIndex != -1)
                            {
                                if (j < info[j].PairIndex)
                                {
                                    forward.Add(j);
                                }
                                else
                                { 
                                    backward.Add(j); 
                                } 
                            }  
                        }
                        else
                        {
                            // An opener from an earlier line whose closer lies past this line is
                            // repeated at its start so the span continues.
                            int pt = info[j].PairIndex;
                            if (pt >= 0 && pt > j && info[pt].Index > end)
                            { 
                                builder.Insert(0, info[j].Tag);
                                forward.Add(j);
                            }
                        }
                    }
                }


                // Each closer on this line whose opener lies elsewhere gets that opener prepended.
                // For "<b>ab cd</b>" wrapped as "ab" and "cd", this loop and the next give
                // "<b>ab</b>" and "<b>cd</b>".
                for (int k = backward.Count - 1; k >= 0; k--)
                {
                    int next = info[backward[k]].PairIndex;
                    int l = 0;
                    for (; l < forward.Count; l++)
                    {
                        if(next == forward[l])
                        {
                            break; 
                        }
                    }

                    if (l == forward.Count)
                    {
                        builder.Insert(0, info[next].Tag);
                    }
                }

                // Each opener here whose closer lies elsewhere is closed at the line end; forward
                // runs from the last opener back, so "<a><b>" continuing past the line gains
                // "</b></a>", innermost first.
                for (int k = 0; k < forward.Count; k++)
                {
                    int next = info[forward[k]].PairIndex;
                    int l = 0;
                    for (; l < backward.Count; l++)
                    {
                        if (next == backward[l])
                        {
                            break;
                        }
                    }

                    if (l == backward.Count)
                    {
                        builder.Append(info[next].Tag);
                    } 
                } 

                index = end;
             }
        }

        public override void Reset()
        {
            base.Reset();
        } 

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
		}


        public override void Update(GameTime gametime)
        {
            base.Update(gametime);

            if (isNeedUpdate)
            {
                CreateStringList(); 
            }

            // 時間指定されていなかったら、自動的にα値を途中着色する
            if (TimeLine == null)
            {
                var tt = ((LocalizedTextNode)NodeData);
                // Each channel is the node color scaled by the current draw color: 128 with a draw
                // value of 255 gives 128, and with 128 it gives 64.
                byte r = (byte)(tt.Color.R * ((DrawColor.R / 255.0f)));
                byte g = (byte)(tt.Color.G * ((DrawColor.G / 255.0f)));
                byte b = (byte)(tt.Color.B * ((DrawColor.B / 255.0f)));
                byte a = (byte)(tt.Color.A * ((DrawColor.A / 255.0f)));
                DrawColor = new Color(r, g, b, a);
            } 
        }


        public override void Draw(GameTime gametime, SpriteBatch sprite)
        { 
            if (TextList.Count > 0)
            {
                float offset = 0;
                foreach (var list in TextList)
                {
                    var data = (LocalizedTextNode)NodeData;

                    Vector2 size = NodeData.UIData.TextList.Font.MeasureString(list);

                    Vector2 position = AbsoluteCommand.Position;
                    Vector2 origin = Origin;

                    // Center moves to the box middle and sets the origin to half the line width,
                    // centring each line on its own width; Right aligns the unscaled line width to
                    // the box's right edge; other values keep the position and Origin.
                    switch (data.RowArrangement)
                    {
                        case UIRowArrangementType.Center:
                            position.X += data.Size.X / 2.0f; 
                            origin.X = size.X / 2.0f;
                            break;
                        case UIRowArrangementType.Right:
                            position.X += data.Size.X - size.X; 
                            break;
                    }

                    // Vertical alignment also uses the single line's height; rows are then stacked
                    // by the font's line spacing times the vertical scale.
                    switch (data.ColumnArrangement)
                    {
                        case UIColumnArrangementType.Center:
                            position.Y += data.Size.Y / 2.0f; 
                            origin.Y = size.Y / 2.0f;
                            break;
                        case UIColumnArrangementType.Buttom:
                            position.Y += data.Size.Y - size.Y;
                            break;
                    }
                    
                    position.Y += offset; 

                    SpriteBatchEx.DrawString(sprite, NodeData.UIData.TextList.Font, list, position,
                        DrawColor, AbsoluteCommand.Rotation, origin, AbsoluteCommand.Scale,
                        SpriteEffects.None, Priority);

                    offset += NodeData.UIData.TextList.Font.LineSpacing * AbsoluteCommand.Scale.Y;
                }
            } 

            base.Draw(gametime, sprite);
        }


        public void SetText(string text)
        {
            this.Text = text;
            CreateStringList();
        }

        // 引数の文字から、次に区切り文字が来るまでの文字列のサイズを返す
        private Vector2 CheckWordSize(string text, int start)
        {
            string st = ""; 
           
            // Stops before the first delimiter, so in "abc def" from 0 it measures "abc"; starting
            // at a delimiter or past the end yields zero.
            for (int i = start; i < text.Length; i++)
            {
                char c = text[i];
                

                if (IsDelimitation(c))
                {
                    break;
                }
                  
                st += c;
               
            }

            Vector2 ret = new Vector2();

            if (String.IsNullOrEmpty(st) == false)
            {
                ret = NodeData.UIData.TextList.Font.MeasureString(st); 
            }
            
            return ret;
        }

        // 引数の文字が区切りならば、 trueを返す
        private bool IsDelimitation(char c)
        {
            switch (c)
            {
                case ' ':
                case '　':
                case ',':
                case '.':

                case '、':
                case '。':
                case '\n':
                    return true;
            }

            return false;
        }
    }
}
