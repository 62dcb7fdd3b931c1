/*
 * Builds a UIData from a compiled content stream, reading sections back to back with no markers: a
 * texture table, then assets, parts, timelines, skins and scenes. Most sections are a count
 * followed by that many records, and one record's fields are read in a fixed order that has to
 * match the writer exactly. The fields data and TextureDic are reset at the start of each Read and
 * shared by the private readers, so those readers work only inside a Read call. Skins, scenes and
 * nodes each read a common state block and then their child nodes, which are read recursively to
 * any depth.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.UI
{
    /// <summary>
    /// <seealso cref="UIData"/>のコンテンツパイプラインから読み込み処理クラス。
    /// </summary>
    public class UITypeReader : ContentTypeReader<UIData>
    {
        /// <summary>
        /// Holds the UIData under construction. The section readers write into it through this
        /// field rather than through a parameter.
        /// </summary>
        private UIData data;
        /// <summary>
        /// Holds the textures read at the start of Read, keyed by asset name, so that AssetReader
        /// can attach them to file entries.
        /// </summary>
        private Dictionary<string, Texture2D> TextureDic = new Dictionary<string, Texture2D>();

        /// <summary>
        /// コンテンツパイプラインから読み込み処理。
        /// </summary>
        /// <param name="input">
        /// 、コンテンツの読み取りに使用されます。
        /// </param>
        /// <param name="existingInstance">
        /// 複数のアセットが同じオブジェクトを参照する場合、コンテンツ パイプラインは、最初のアセットを
        /// 読み込んだ後にこの値を指定してインスタンスを作成します。インスタンスを再度読み取って
        /// 作成することが適切でない（型が immutable である場合など）場合は、既存のインスタンスを
        /// 返す必要があります。
        /// </param>
        /// <returns>
        /// The object that was read.
        /// </returns>
        protected override UIData Read(ContentReader input, UIData existingInstance)
        {
            //とりあえずnullへ初期化
            this.data = null;
            // Clears textures left over from an earlier asset read by the same reader instance.
            // Without this, a repeated key would make Add throw.
            TextureDic.Clear();

            // The texture table is a count followed by that many name and texture pairs.
            var textureCount = input.ReadObject<int>();
            for (int i = 0; i < textureCount; i++)
            {
                var key = input.ReadObject<string>();
                var tex = input.ReadObject<Texture>();
                // The cast throws InvalidCastException if the stored texture is not a Texture2D. A
                // name repeated within one asset makes Add throw ArgumentException.
                TextureDic.Add(key, (Texture2D)tex);
            }

            // Created before the section readers because each of them writes into this field. The
            // five calls must keep this order because each section starts where the previous one
            // ended.
            this.data = new UIData();
            //アセット読み込み
            AssetReader(input);
            //パーツ読み込み
            PartsReader(input);
            //タイムライン
            TimeLineReader(input);
            //スキン読み込み
            SkinReader(input);
            //シーン読み込み
            SceneReader(input);

            // existingInstance is not consulted, so every call returns a newly built UIData.
            return data;
        }
        /// <summary>
        /// XNBからのアセットデータを読み込みます。
        /// </summary>
        /// <param name="input">XNBからの読み込みクラス。</param>
        private void AssetReader(ContentReader input)
        {
            // Each asset entry in the stream is only a name. A texture is attached only when the
            // texture table holds the same key; otherwise Texture is left unset.
            int count = input.ReadObject<int>();
            for (int i = 0; i < count; i++)
            {
                var filedata = new Filedata();
                filedata.AssetName = input.ReadObject<string>();

                if (TextureDic.ContainsKey(filedata.AssetName))
                {
                    filedata.Texture = TextureDic[filedata.AssetName];
                }

                data.AddFileData(filedata);
            }
        }
        /// <summary>
        /// XNBからのパーツデータを読み込みます。
        /// </summary>
        /// <param name="input">XNBからの読み込みクラス。</param>
        private void PartsReader(ContentReader input)
        {
            int count = input.ReadObject<int>();
            for (int i = 0; i < count; i++)
            {
                // Each part consumes a name, a file name and a cut rectangle. The new object is
                // given data at construction, and this loop itself adds it to no collection.
                var parts = new PartsData(data);

                parts.Name = input.ReadObject<string>();
                parts.File = input.ReadObject<string>();
                parts.CutRectangle = input.ReadObject<Rectangle>();
            }
        }
        /// <summary>
        /// XNBからのタイムラインデータを読み込みます。
        /// </summary>
        /// <param name="input">XNBからの読み込みクラス。</param>
        private void TimeLineReader(ContentReader input)
        {
            int count = input.ReadObject<int>();
            for (int i = 0; i < count; i++)
            {
                // A timeline record is a name, a loop flag, then its keyframe list. The keyframes
                // are read before the timeline is added under its name.
                var timeline = new TimeLineData();

                timeline.Name = input.ReadObject<string>();
                timeline.IsLoop = input.ReadObject<bool>();

                KeyFrameReader(input, timeline);
                data.TimeLines.Add(timeline.Name, timeline);
            }
        }
        /// <summary>
        /// XNBからのキーフレームデータを読み込みます。
        /// </summary>
        /// <param name="input">XNBからの読み込みクラス。</param>
        /// <param name="timeline">読み込んだデータを格納する <see cref="TimeLineData"/>。</param>
        private void KeyFrameReader(ContentReader input, TimeLineData timeline)
        {
            // A keyframe is its time and interpolation type, followed by ten optional properties.
            int count = input.ReadObject<int>();
            for (int i = 0; i < count; i++)
            {
                var keyframe = new KeyFrameData();

                keyframe.Time = input.ReadObject<int>();
                keyframe.InterpolationType = input.ReadObject<InterpolationType>();
                // Each optional property is a bool flag followed by the value only when the flag
                // is true. For example, with Priority absent and Origin present, the stream holds
                // false, then true, then a Vector2. A false flag consumes one bool and leaves that
                // property unset. The ten flags must stay in this order.
                bool flag;

                flag = input.ReadObject<bool>();
                if (flag){ keyframe.Priority = input.ReadObject<float>(); }
                flag = input.ReadObject<bool>();
                if (flag) { keyframe.Origin = input.ReadObject<Vector2>(); }
                flag = input.ReadObject<bool>();
                if (flag) { keyframe.Visible = input.ReadObject<bool>(); }
                flag = input.ReadObject<bool>();
                if (flag) { keyframe.Enable = input.ReadObject<bool>(); }
                flag = input.ReadObject<bool>();
                if (flag) { keyframe.Position = input.ReadObject<Vector2>(); }
                flag = input.ReadObject<bool>();
                if (flag) { keyframe.Rectangle = input.ReadObject<Rectangle>(); }
                flag = input.ReadObject<bool>();
                if (flag) { keyframe.Angle = input.ReadObject<float>(); }
                flag = input.ReadObject<bool>();
                if (flag) { keyframe.Scale = input.ReadObject<Vector2>(); }
                flag = input.ReadObject<bool>();
                if (flag) { keyframe.Alpha = input.ReadObject<float>(); }
                flag = input.ReadObject<bool>();
                if (flag) { keyframe.Color = input.ReadObject<Color>(); }

                timeline.KeyFrames.Add(keyframe);
            }
        }
        /// <summary>
        /// XNBからのスキンデータを読み込みます。
        /// </summary>
        /// <param name="input">XNBからの読み込みクラス。</param>
        private void SkinReader(ContentReader input)
        {
            int count = input.ReadObject<int>();
            for (int i = 0; i < count; i++)
            {
                // A skin record is a name, a named-frame list, its own state block, then its child
                // nodes.
                var skin = new SkinData(data);
                skin.Name = input.ReadObject<string>();

                int framecount = input.ReadObject<int>();
                for (int j = 0; j < framecount; j++)
                {
                    // Each named frame is four reads: name, frame number, command and jump target.
                    var frame = new NamedFrameData();
                    frame.Name = input.ReadObject<string>();
                    frame.Frame = input.ReadObject<int>();
                    frame.Command = input.ReadObject<NamedFrameType>();
                    frame.JumpFrame = input.ReadObject<string>();

                    skin.NamedFrame.Add(frame);
                }

                // Children are read after the skin is added. NodeReader fills the same skin object
                // that is already stored, so the stored entry sees its children.
                StateReader(input, skin);
                data.Skins.Add(skin.Name, skin);

                NodeReader(input, skin);
            }
        }
        /// <summary>
        /// XNBからのシーンデータを読み込みます。
        /// </summary>
        /// <param name="input">XNBからの読み込みクラス。</param>
        private void SceneReader(ContentReader input)
        {
            int count = input.ReadObject<int>();
            for (int i = 0; i < count; i++)
            {
                // A scene record reads three more values after the name (default focus and two
                // flags) and is otherwise laid out like a skin.
                var scene = new SceneData(data);
                scene.Name = input.ReadObject<string>();
                scene.DefaultFocus = input.ReadObject<string>();
                scene.IgnorePresses = input.ReadObject<bool>();
                scene.InterruptTransitions = input.ReadObject<bool>();

                int framecount = input.ReadObject<int>();
                for (int j = 0; j < framecount; j++)
                {
                    var frame = new NamedFrameData();
                    frame.Name = input.ReadObject<string>();
                    frame.Frame = input.ReadObject<int>();
                    frame.Command = input.ReadObject<NamedFrameType>();
                    frame.JumpFrame = input.ReadObject<string>();

                    scene.NamedFrame.Add(frame);
                }

                // As with skins, state comes before the add and the child nodes after it, which
                // matches the stream order.
                StateReader(input, scene);
                data.Scenes.Add(scene.Name, scene);

                NodeReader(input, scene);
            }
        }
        /// <summary>
        /// XNBからのノードデータを再帰的に読み込みます。
        /// </summary>
        /// <param name="input">XNBからの読み込みクラス。</param>
        /// <param name="parent">読み込んだ <see cref="NodeData" /> を格納する親となる <see cref="SceneData" /> か <see cref="SkinData" />。</param>
        private void NodeReader(ContentReader input, NodeData parent)
        {
            // A node record is a name, a type, the fields specific to that type, the common state
            // block, then its own child list.
            int count = input.ReadObject<int>();
            for (int i = 0; i < count; i++)
            {
                NodeData node = null;
                string name = input.ReadObject<string>();
                NodeType type = input.ReadObject<NodeType>();
                // Each case reads exactly the fields written for its type, in order. List,
                // SelectBox, ScrollBar and ScrollEnd read nothing here, so the stream holds no
                // extra fields for them.
                switch (type)
                {
                    case NodeType.Counter:
                        {
                            var counter = new CounterNode(data);
                            // Digit is read as a single byte.
                            counter.Digit = input.ReadObject<byte>();
                            counter.ZeroSet = input.ReadObject<bool>();
                            counter.Skins = input.ReadObject<String>();
                            node = counter;
                        }
                        break;
                    case NodeType.Image:
                        {
                            var image = new ImageNode(data);
                            image.Parts = input.ReadObject<string>();
                            image.Fill = input.ReadObject<ImgeFillType>();
                            image.FlipHorizontally = input.ReadObject<bool>();
                            image.FlipVertically = input.ReadObject<bool>();
                            image.Rectangle = input.ReadObject<Rectangle>();
                            node = image;
                        }
                        break;
                    case NodeType.ImagePresenter:
                        {
                            var presenter = new ImagePresenterNode(data);
                            presenter.Fill = input.ReadObject<ImgeFillType>();
                            presenter.FlipHorizontally = input.ReadObject<bool>();
                            presenter.FlipVertically = input.ReadObject<bool>();
                            node = presenter;
                        }
                        break;
                    case NodeType.Text:
                        {
                            var text = new TextNode(data);
                            text.Color = input.ReadObject<Color>();
                            node = text;
                        }
                        break;
                    case NodeType.LocalizedText:
                        {
                            var ltext = new LocalizedTextNode(data);
                            ltext.Color = input.ReadObject<Color>();
                            ltext.Size = input.ReadObject<Vector2>();
                            ltext.RowArrangement = input.ReadObject<UIRowArrangementType>();
                            ltext.ColumnArrangement = input.ReadObject<UIColumnArrangementType>();

                            node = ltext;
                        }
                        break;
                    case NodeType.Skin:
                        {
                            var skin = new SkinNode(data);
                            skin.Skins = input.ReadObject<string>();
                            skin.Parts = input.ReadObject<string>();
                            node = skin;
                        }
                        break;
                    case NodeType.NineGrid:
                        {
                            var nine = new NineGridNode(data);
                            nine.Parts = input.ReadObject<string>();
                            nine.LeftOffset = input.ReadObject<int>();
                            nine.RightOffset = input.ReadObject<int>();
                            nine.TopOffset = input.ReadObject<int>();
                            nine.BottomOffset = input.ReadObject<int>();
                            nine.NoCenter = input.ReadObject<bool>();
                            node = nine;
                        }
                        break;
                    // A button reads six values, ending with a skin name and a parts name.
                    case NodeType.Button:
                        {
                            var button = new ButtonNode(data);
                            button.ButtonType = input.ReadObject<ButtonNodeType>();
                            button.StayVisible = input.ReadObject<bool>();
                            button.PressType = input.ReadObject<PadPressType>();
                            button.NextScene = input.ReadObject<String>();
                            button.Skins = input.ReadObject<string>();
                            button.Parts = input.ReadObject<string>();
                            node = button;
                        }
                        break;
                    case NodeType.List:
                        {
                            var list = new ListNode(data);
                            node = list;
                        }
                        break;
                    case NodeType.SelectBox:
                        {
                            var select = new SelectBoxNode(data);
                            node = select;
                        }
                        break;
                    case NodeType.ProgressBar:
                        {
                            var progress = new ProgressBarNode(data);
                            progress.MaxBlink = input.ReadObject<bool>();
                            progress.Skins = input.ReadObject<string>();
                            node = progress;
                        }
                        break;
                    case NodeType.Cursor:
                        {
                            var cursor = new CursorNode(data);
                            cursor.Offset = input.ReadObject<Vector2>();
                            cursor.Skins = input.ReadObject<string>();
                            node = cursor;
                        }
                        break;
                    case NodeType.ScrollBar:
                        {
                            var bar = new ScrollBarNode(data);
                            node = bar;
                        }
                        break;
                    case NodeType.ScrollEnd:
                        {
                            var end = new ScrollEndNode(data);
                            node = end;
                        }
                        break;
                    default:
                        // A type with no case gets a plain NodeData and reads no extra fields, so
                        // the stream must hold none for it.
                        node = new NodeData(data); break;
                }

                //共通
                node.Name = name;
                // Type is set from the stream value even for the plain NodeData fallback.
                node.Type = type;
                StateReader(input, node);

                // Recursion goes as deep as the nesting, and a child count of zero ends it.
                // Children are attached to node before node itself is added to its parent.
                NodeReader(input, node);

                parent.Nodes.Add(node);
            }
        }
        /// <summary>
        /// XNBからのノード状態データを読み込みます。
        /// </summary>
        /// <param name="input">XNBからの読み込みクラス。</param>
        /// <param name="node">読み込んだ <see cref="NodeData" />を格納する現在の <see cref="NodeData" />。</param>
        private void StateReader(ContentReader input, NodeData node)
        {
            // The state block is eighteen reads in a fixed order, shared by scenes, skins and
            // every node. Any change here shifts everything that follows, including the nodes of
            // later scenes.
            node.Value = input.ReadObject<float>();
            node.Text = input.ReadObject<string>();
            node.UnfocusedInput = input.ReadObject<bool>();

            node.Position = input.ReadObject<Vector2>();
            node.Angle = input.ReadObject<float>();
            node.Scale = input.ReadObject<Vector2>();
            node.Origin = input.ReadObject<Vector2>();
            node.Priority = input.ReadObject<float>();
            node.Visible = input.ReadObject<bool>();
            node.Enable = input.ReadObject<bool>();
            node.Alpha = input.ReadObject<float>();
            // The six navigation targets and the timeline are kept as strings and are not looked
            // up while reading.
            node.NaviLeft = input.ReadObject<String>();
            node.NaviRight = input.ReadObject<String>();
            node.NaviUP = input.ReadObject<String>();
            node.NaviDown = input.ReadObject<String>();
            node.NaviTabForward = input.ReadObject<String>();
            node.NaviTabBackForward = input.ReadObject<String>();
            node.TimeLine = input.ReadObject<String>();
        }
    }
}
