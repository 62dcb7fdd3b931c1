/*
 * Sprite node tree in which each node carries a local transform, colour and millisecond animation
 * timer, and computes a world-space SpriteCommand from its parent's. InternalUpdate walks the tree
 * depth first: a node advances its timer, fires named frames whose time falls in the window just
 * passed while it plays, builds its own command from a controller or from its local fields, and
 * then combines it with the parent's command already computed this frame. InternalDraw visits
 * visible, enabled nodes parent first. SendMessage routes events through the root node down to a
 * target or, with no target, to the first node that handles them.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
using System.Collections.ObjectModel;

namespace Hound.Graphics.Sprite
{
    /// <summary>
    /// ツリー階層で管理できるスプライトノードです。
    /// </summary>
    public class Node : ICloneable
    {
        /// <summary>
        /// Child nodes in insertion order; update, draw, search and event delivery all visit them
        /// in this order.
        /// </summary>
        List<Node> nodes = new List<Node>();
        /// <summary>
        /// Named frames in the order added; UpdateNamedFrame scans every one on each update, and
        /// only RemoveNamedFrame(string) re-sorts them by Time.
        /// </summary>
        List<NamedFrame> namedframes = new List<NamedFrame>();
        /// <summary>
        /// Name lookup for the same frames; AddNamedFrame keeps one entry per name, so the first
        /// frame added with a given name wins.
        /// </summary>
        Dictionary<string, NamedFrame> namedframedic = new Dictionary<string, NamedFrame>();
        /// <summary>
        /// Last frame fired or set through SetNamedFrame; SetNamedFrame compares against it to skip
        /// a repeated move.
        /// </summary>
        NamedFrame activenamedframe = null;
        /// <summary>
        /// Orders frames by ascending Time; AddNamedFrame rejects negative times.
        /// </summary>
        Comparison<NamedFrame> compare = new Comparison<NamedFrame>((a, b) => a.Time - b.Time);
        Vector2 position = Vector2.Zero;
        Vector2 scale = new Vector2(1, 1);
        Vector2 origin = Vector2.Zero;
        float angle = 0;
        float alpha = 1;
        Color color = Color.White;
        string name = string.Empty;
        /// <summary>
        /// Top of the tree as seen at the last update; SendMessage forwards through it. It stays
        /// null until the node has been updated and again after the node is removed from a parent.
        /// </summary>
        Node rootnode = null;
        Node parent = null;
        float priority = 0;
        IController controller = null;
        /// <summary>
        /// World-space result of the last Update, created lazily on the first update or draw, and
        /// read by children when they combine with it.
        /// </summary>
        SpriteCommand absolutecommand = null;
        ReadOnlyCollection<NamedFrame> namedframecollection;
        ReadOnlyCollection<Node> nodecollection;
        bool enable = true;
        bool visible = true;
        bool isplay = true;
        /// <summary>
        /// Milliseconds. oldtime and time bound the window of named frames that fire in the current
        /// update.
        /// </summary>
        int time = 0;
        int oldtime = 0;
        /// <summary>
        /// Set to -1 by Reset and by every jump frame.
        /// </summary>
        int lastkeyframetime = -1;

        /// <summary>
        /// 位置を取得または設定します。
        /// </summary>
        public Vector2 Position
        {
            get { return position; }
            set { position = value; }
        }

        /// <summary>
        /// 角度を取得または設定します。
        /// </summary>
        /// <remarks>
        /// ラジアン単位で設定する必要があります。
        /// </remarks>
        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        /// <summary>
        /// 拡大率を取得または設定します。
        /// </summary>
        public Vector2 Scale
        {
            get { return scale; }
            set { scale = value; }
        }

        /// <summary>
        /// 基点を取得または設定します。
        /// </summary>
        public Vector2 Origin
        {
            get { return origin; }
            set { origin = value; }
        }

        /// <summary>
        /// 透明度を取得または設定します。
        /// </summary>
        public float Alpha
        {
            get { return alpha; }
            set { alpha = value; }
        }

        /// <summary>
        /// 色を取得または設定します。
        /// </summary>
        public Color Color
        {
            get { return color; }
            set { color = value; }
        }

        /// <summary>
        /// 名前を取得または設定します。
        /// </summary>
        /// <remarks>
        /// 名前の検索には時間がかかるため
        /// 更新処理の中で行わないように注意してください。
        /// </remarks>
        public string Name
        {
            get { return name; }
            set { name = value; }
        }

        /// <summary>
        /// 親ノードを取得します。
        /// </summary>
        public Node Parent
        {
            get{return parent;}
        }

        /// <summary>
        /// Zオーダーを取得または設定します。
        /// </summary>
        /// <remarks>
        /// 0が手前 1に進むにつれて奥になります。
        /// </remarks>
        public float Priority
        {
            get { return priority; }
            set { priority = value; }
        }

        /// <summary>
        /// 表示更新
        /// </summary>
        public bool Enable
        {
            get { return enable; }
            set { enable = value; }
        }

        /// <summary>
        /// 表示
        /// </summary>
        public bool Visible
        {
            get { return visible; }
            set { visible = value; }
        }

        /// <summary>
        /// コントローラを取得または設定します。
        /// </summary>
        public IController Controller
        {
            get { return controller; }
            set
            {
                // Assigning a controller resets it at once; assigning null makes Update fall back
                // to the local fields.
                controller = value;
                if (controller != null)
                {
                    controller.Reset();
                }
            }
        }

        /// <summary>
        /// 親レイヤーからの相対座標を取得します。
        /// </summary>
        public SpriteCommand AbsoluteCommand
        {
            get { return absolutecommand; }
        }

        /// <summary>
        /// ネームドフレーム用のリストを取得します。
        /// </summary>
        public ReadOnlyCollection<NamedFrame> NamedFrames
        {
            get { return namedframecollection; }
        }

        /// <summary>
        /// 自身の子ノードを取得します。
        /// </summary>
        public ReadOnlyCollection<Node> Nodes
        {
            get{return nodecollection;}
        }

        /// <summary>
        /// 任意のオブジェクトを管理するためのタグを取得または設定します。
        /// </summary>
        public object Tag { get; set; }
        
        /// <summary>
        /// アニメーション実行中なのかを示す値を取得または設定します。
        /// </summary>
        public bool IsPlay
        {
            get{return isplay;}
            set{isplay=value;}
        }

        /// <summary>
        /// アニメーションタイマーを取得または設定します。
        /// </summary>
        public int Time
        {
            get { return time; }
            set{time = value;}
        }

        /// <summary>
        /// 前回のアニメーションタイマーを取得または設定します。
        /// </summary>
        public int OldTime
        {
            get { return oldtime; }
            set { oldtime = value; }
        }

        internal int LastKeyFrameTime
        {
            get { return lastkeyframetime; }
            set { lastkeyframetime = value; }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public Node()
        {
            nodecollection = new ReadOnlyCollection<Node>(nodes);
            namedframecollection = new ReadOnlyCollection<NamedFrame>(namedframes);
            // Reset runs after the collections exist; because it is virtual, a subclass override
            // runs before the subclass constructor body.
            Reset();
        }

        /// <summary>
        /// オブジェクトを初期状態に戻します。
        /// </summary>
        public virtual void Reset()
        {
            // Restarts playback from time 0 and recurses into every child, so a whole subtree
            // restarts together.
            isplay = true;
            time = 0;
            oldtime = 0;
            lastkeyframetime = -1;
            activenamedframe = null;

            //子リーフに対しても
            foreach (Node node in nodes)
            {
                node.Reset();
            }
        }

        void UpdateNamedFrame()
        {
            // A paused node passes no frames, so the frame it stopped on does not fire again.
            if (!isplay) { return; }
            // The window is inclusive at both ends: with oldtime 100 and time 116, a frame at 100
            // or at 116 fires. Several frames can fire in one update, and later frames in the list
            // are tested against time and oldtime as already changed by earlier ones.
            foreach (NamedFrame namedframe in namedframes)
            { 
                if(namedframe.Time >= oldtime && namedframe.Time <= time)
                {
                    activenamedframe = namedframe;

                    switch (namedframe.Type)
                    {
                        case NamedFrameType.Play:
                            IsPlay = true;
                            break;
                        case NamedFrameType.Stop:
                            // Pins both timers to the frame's time, so the next window starts
                            // there; with IsPlay set back to true and Time unchanged, that next
                            // window again includes this frame.
                            IsPlay = false;
                            time = namedframe.Time;
                            oldtime = namedframe.Time;
                            break;
                        case NamedFrameType.Jump:
                        case NamedFrameType.JumpAndPlay:
                        case NamedFrameType.JumpAndStop:

                            // Jump variants look their target up by name; an unknown name leaves
                            // the timers where they are but still resets the key-frame time and
                            // applies the play state.
                            lastkeyframetime = -1;

                            NamedFrame frame = GetNamedFrame(namedframe.JumpFrame);
                            if (frame != null)
                            {
                                time = frame.Time;
                                oldtime = frame.Time;
                            }

                            if (namedframe.Type == NamedFrameType.JumpAndStop)
                            {
                                IsPlay = false;
                            }
                            else
                            {
                                IsPlay = true;
                            }

                            break;
                    }
                }
            }
        }

        internal void InternalUpdate(Layer layer, Node root, GameTime gametime)
        {
            if (enable)
            {

                // A node without a parent is its own root and passes itself down, so every
                // descendant receives that same root.
                if (Parent == null)
                {
                    rootnode = this;
                }
                else
                {
                    rootnode = root;
                }

                if (absolutecommand == null)
                {
                    absolutecommand = new SpriteCommand();
                }

                // namedframes is never null here, so every node advances its own timer by the
                // elapsed milliseconds while it plays.
                if(parent == null || namedframes != null)
                {
                    // oldtime keeps the value from before this advance, giving the window
                    // [oldtime, time] that UpdateNamedFrame tests.
                    oldtime = Time;
                    // Whole milliseconds: a gap of 1.25 s adds 1250.
                    if (isplay)
                    {
                        Time += (int)gametime.ElapsedGameTime.TotalMilliseconds;
                    }
                }
                else
                {
                    oldtime = Parent.OldTime;
                    Time = Parent.Time;
                }

                // 更新
                Update(gametime);

                // Nodeの更新
                foreach (Node leaf in nodes)
                {
                    // Children update after this node's Update, so the parent command they combine
                    // with already holds this frame's world values.
                    leaf.InternalUpdate(layer, rootnode, gametime);
                }
            }
        }
    
        /// <summary>
        /// 更新処理を行います。
        /// </summary>
        /// <param name="gametime">GameTimeオブジェクト</param>
        protected virtual void Update(GameTime gametime)
        {
            // ネームドフレームの更新
            UpdateNamedFrame();

            // The controller gets the command by reference and may fill or replace it; without a
            // controller the local fields are copied unchanged.
            if (controller != null)
            {
                controller.Update(this, gametime, ref absolutecommand);
            }
            else
            {
                // 座標参照用に経由座標を生成
                absolutecommand.Position = position;
                absolutecommand.Scale = scale;
                absolutecommand.Rotation = angle;
                absolutecommand.LayerDepth = priority;
                absolutecommand.Origin = origin;
                absolutecommand.Color = color;
            }

            // 親がNull以外
            if (parent != null && parent.absolutecommand != null)
            {
                // 自身の行列を求める
                Matrix pos = Matrix.CreateTranslation(absolutecommand.Position.X, absolutecommand.Position.Y, 0);
                Matrix msPos = Matrix.CreateTranslation(-(parent.absolutecommand.Position.X), -(parent.absolutecommand.Position.Y), 0);
                Matrix msOrigin = Matrix.CreateTranslation(-(parent.absolutecommand.Origin.X), -(parent.absolutecommand.Origin.Y), 0);
                Matrix msRot = Matrix.CreateRotationZ(parent.absolutecommand.Rotation);
                Matrix mWldPos = Matrix.CreateTranslation(parent.absolutecommand.Position.X, (parent.absolutecommand.Position.Y), 0);
                // Applied to the parent's position P as a row vector, this gives P + R(p - o),
                // with p this node's position, o the parent's origin and R the parent's rotation.
                // Example: parent at (100, 50), origin zero, rotation pi/2, child at (10, 0) gives
                // (100, 60). Scale then multiplies by the parent's and rotation adds the parent's;
                // since the parent's values are already world values, the effect builds up down
                // the tree.
                Matrix mat = pos * msPos * msOrigin * msRot * mWldPos;

                // 自身の行列に親Node行列を合わせて姿勢行列にかける
                absolutecommand.Position = Vector2.Transform(parent.absolutecommand.Position, mat);
                // 拡大率を求める
                absolutecommand.Scale *= parent.absolutecommand.Scale;
                // 親の姿勢行列を自身の行列に乗算して回転を求める
                absolutecommand.Rotation += parent.absolutecommand.Rotation;
                // 親の色を乗算

                byte r = (byte)(absolutecommand.Color.R * (parent.absolutecommand.Color.R / 255f));
                // Like red above, each channel is scaled by the parent's channel over 255 and
                // truncated: a child value of 200 under a parent value of 128 gives 200 × 0.502 =
                // 100.4, stored as 100.
                byte g = (byte)(absolutecommand.Color.G * (parent.absolutecommand.Color.G / 255f));
                byte b = (byte)(absolutecommand.Color.B * (parent.absolutecommand.Color.B / 255f));
                byte a = (byte)(absolutecommand.Color.A * (parent.absolutecommand.Color.A / 255f));
                absolutecommand.Color = new Color(r, g, b, a);

            }
        }

        /// <summary>
        /// 描画処理を行います。
        /// </summary>
        internal void InternalDraw(SpriteBatch sprite, GameTime gametime)
        {
            // A hidden or disabled node skips drawing itself and its whole subtree.
            if (visible && enable)
            {
                // A node drawn before its first update gets an empty command instead of a null
                // one.
                if (absolutecommand == null)
                {
                    absolutecommand = new SpriteCommand();
                }

                // 描画処理・Nodeの描画
                Draw(sprite, gametime);
                // Children draw after their parent, in list order.
                foreach (Node leaf in nodes)
                {
                    leaf.InternalDraw(sprite, gametime);
                }
            }
        }

        /// <summary>
        /// 描画処理を行います。
        /// </summary>
        protected virtual void Draw(SpriteBatch sprite, GameTime gametime)
        {
        }

        /// <summary>
        /// 子ノードを追加します。
        /// </summary>
        /// <param name="childnode">子ノード</param>
        public void AddNode(Node childnode)
        {
            if (childnode == null)
            {
                throw new ArgumentNullException("childnode");
            }

            if (nodes.Contains(childnode))
            {
                throw new ArgumentException("childnodeがすでに登録されています。");
            }

            // A node that already has a parent is detached from it first, so it is never in two
            // child lists.
            if (childnode.Parent != null)
            {
                childnode.Parent.RemoveNode(childnode);
            }

            childnode.parent = this;
            // Reset restarts the moved node's timers and those of its subtree; its rootnode is
            // filled in at the next update.
            childnode.Reset();

            nodes.Add(childnode);
        }

        /// <summary>
        /// 子ノードを削除します。
        /// </summary>
        /// <param name="targetnode">子供ノード</param>
        public void RemoveNode(Node targetnode)
        {
            if (targetnode == null)
            {
                throw new ArgumentNullException("targetnode");
            }

            if (!nodes.Contains(targetnode))
            {
                throw new ArgumentException("ノードリストにtargetnodeは登録されていません。");
            }

            // Clearing the back-links makes SendMessage from the removed node search only its own
            // subtree until it is updated again; its absolutecommand keeps the last world values.
            targetnode.rootnode = null;
            targetnode.parent = null;
            nodes.Remove(targetnode);
        }

        /// <summary>
        /// 子ノードをすべて削除します。
        /// </summary>
        public void RemoveAllNode()
        {
            // Only direct children are detached; their own children keep their links to them.
            foreach (Node node in nodes)
            {
                node.rootnode = null;
                node.parent = null;
            }

            nodes.Clear();
        }

        /// <summary>
        /// ネームドフレームを追加します。
        /// </summary>
        /// <param name="frame">追加するフレーム</param>
        public void AddNamedFrame(NamedFrame frame)
        {
            if (frame == null)
            {
                throw new ArgumentNullException("frame");
            }

            if (frame.Name == null || frame.Name.Length == 0)
            {
                throw new ArgumentException("frame.Nameの値が不正です");
            }

            if (frame.Time < 0)
            {
                throw new ArgumentException("frame.Timeの値は0以上である必要があります。");
            }

            // A frame whose name is already present is ignored without an error, and the list is
            // not re-sorted here.
            if (!namedframedic.ContainsKey(frame.Name))
            {
                namedframedic.Add(frame.Name, frame);
                namedframes.Add(frame);
            }
        }

        /// <summary>
        /// ネームドフレームを削除します
        /// </summary>
        /// <remarks>
        /// ネームドフレームの数は減りますが
        /// 文字列のため若い番号が削られる訳ではありません。
        /// </remarks>
        /// <param name="name">削除対象</param>
        public void RemoveNamedFrame(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            if (namedframedic.ContainsKey(name))
            {
                NamedFrame frame = namedframedic[name];
                namedframedic.Remove(name);
                namedframes.Remove(frame);
                namedframes.Sort(compare);
            }
        }

        /// <summary>
        /// ネームドフレームを削除します
        /// </summary>
        /// <remarks>
        /// ネームドフレームの数は減りますが
        /// 文字列のため若い番号が削られる訳ではありません。
        /// </remarks>
        /// <param name="frame">削除対象</param>
        public void RemoveNamedFrame(NamedFrame frame)
        {
            if (frame == null)
            {
                throw new ArgumentNullException("frame");
            }

            if (namedframes.Contains(frame))
            {
                namedframes.Remove(frame);
                if (namedframedic.ContainsKey(frame.Name))
                {
                    namedframedic.Remove(frame.Name);
                }
            }
        }

        /// <summary>
        /// アニメーションタイマーを任意の位置に設定します。
        /// </summary>
        /// <param name="name">ネームドフレーム</param>
        public bool SetNamedFrame(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            NamedFrame namedFrame = null;
            // An unknown name returns false without moving the timers.
            return namedframedic.TryGetValue(name, out namedFrame) && SetNamedFrame(namedFrame);
        }

        /// <summary>
        /// アニメーションタイマーを任意の位置に設定します。
        /// </summary>
        /// <param name="frame">ネームドフレーム</param>
        public bool SetNamedFrame(NamedFrame frame)
        {
            if (frame == null)
            {
                throw new ArgumentNullException("frame");
            }

            // Moving both timers to the frame's time makes the next window start there, so a
            // playing node fires that frame on its next update: time 300 becomes the window [300,
            // 316] after a 16 ms update. Calling again with the active frame returns false and
            // leaves the timers alone. Play state is not changed.
            if (activenamedframe != frame)
            {
                // 設定したネームドフレームの時間に移動
                activenamedframe = frame;
                time = activenamedframe.Time;
                oldtime = activenamedframe.Time;
                return true;
            }

            return false;
        }

        /// <summary>
        /// ネームドフレームを取得します
        /// </summary>
        /// <param name="name">名前</param>
        public NamedFrame GetNamedFrame(string name)
        {
            if (name == null)
            {
                throw new ArgumentNullException("name");
            }

            NamedFrame frame = null;
            namedframedic.TryGetValue(name, out frame);
            return frame;
        }

        /// <summary>
        /// 指定した名前のノードを検索して取得します。
        /// </summary>
        /// <param name="name">名前</param>
        public Node FindNode(string name)
        {
            // Depth first, this node before its children, returning the first match; a node with a
            // null Name never matches.
            if (Name != null && Name == name)
            {
                return this;
            }

            foreach (Node node in nodes)
            {
                Node findnode = node.FindNode(name);
                if (findnode != null)
                {
                    return findnode;
                }
            }

            return null;
        }

        /// <summary>
        /// Nodeインスタンスを複製します。
        /// </summary>
        /// <returns>複製したNodeのコピー</returns>
        public object Clone()
        {
            // Shallow copy: the clone shares the child list, the named-frame list and dictionary,
            // the controller, the Tag and the absolutecommand instance with this node.
            return this.MemberwiseClone();
        }

        /// <summary>
        /// 内部に子供ノードを持つNodeインスタンスをすべて複製します。
        /// </summary>
        /// <returns>複製したNodeのコピー</returns>
        public Node CloneNodes()
        {
            // Gives the copy its own child list and clears its links and world command. It then
            // attaches deep copies of each child through AddNode, which sets their parent and
            // resets them. Named frames and the controller stay shared with the source.
            Node cloned = (Node)Clone();
            cloned.nodes = new List<Node>();
            cloned.nodecollection = new ReadOnlyCollection<Node>(cloned.nodes);
            cloned.parent = null;
            cloned.rootnode = null;
            cloned.absolutecommand = null;
            cloned.Reset();

            foreach (Node node in nodes)
            {
                cloned.AddNode(node.CloneNodes());
            }
            return cloned;
        }

        /// <summary>
        /// イベントを送信します。
        /// </summary>
        /// <param name="id">イベントID</param>
        /// <param name="sender">送信者</param>
        /// <param name="target">送信先</param>
        /// <param name="e">引数</param>
        public void SendMessage(uint id, object sender, Node target, SpriteEventArgs e)
        {
            // Routes through the root node first.
            SendMessage(id, sender, target, e, true);
        }

        /// <summary>
        /// イベントを送信します。
        /// </summary>
        /// <param name="id">イベントID</param>
        /// <param name="sender">送信者</param>
        /// <param name="target">送信先</param>
        /// <param name="e">引数</param>
        /// <param name="sendroot">ルートからの送信かどうか</param>
        public void SendMessage(uint id, object sender, Node target, SpriteEventArgs e, bool sendroot)
        {
            // Delivery to itself is direct, and the handler's return value is ignored.
            if (target == this)
            {
                DeliveryEvent(id, sender, e);
            }
            else
            {
                // With a known root and sendroot true, the message restarts from the root with
                // sendroot false, so the root searches downward instead of forwarding again. A
                // node with no root yet searches only its own children.
                if (rootnode != null)
                {
                    if (sendroot)
                    {
                        rootnode.SendMessage(id, sender, target, e, false);
                        return;
                    }
                }

                // Each child subtree is searched in order, and the search stops at the first one
                // that reports delivery; a null target reaches this node's descendants but not
                // this node itself.
                foreach (Node leaf in nodes)
                {
                    if (leaf.InternalDeliveryEvent(id, sender, target, e))
                    {
                        break;
                    }
                }
            }
        }

        internal bool InternalDeliveryEvent(uint id, object sender, Node target, SpriteEventArgs e)
        {
            // 内部実行
            bool retval = false;
            // A null target broadcasts: nodes in depth-first order get DeliveryEvent until one
            // returns true.
            if (target == this || target == null)
            {
                retval = DeliveryEvent(id, sender, e);

                // 処理が終わったので抜ける
                if (target == this)
                {
                    // A named target counts as delivered whatever DeliveryEvent returned, and its
                    // own children are not searched.
                    return true;
                }
            }
            if (!retval)
            {
                // まだ見つからないので再起呼び出し
                foreach (Node leaf in nodes)
                {
                    retval = leaf.InternalDeliveryEvent(id, sender, target, e);
                    if (retval)
                    {
                        break;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// イベント送信受け取り時に発生するイベントです。
        /// </summary>
        /// <param name="id">イベントID</param>
        /// <param name="sender">送信者</param>
        /// <returns>イベントが適切に受け取れたらTureを返す</returns>
        public virtual bool DeliveryEvent(uint id, object sender, SpriteEventArgs e)
        {
            // Returns false by default, so a broadcast passes through nodes that do not override
            // it.
            return false;
        }
    }
}
