/*
 * Wraps one node of loaded UI data (NodeData) and turns it into drawing state every frame. Update
 * starts from the node's local position, angle, scale and colour. It lets timeline keyframes
 * picked by Root.Timer replace or interpolate them into AbsoluteCommand and DrawColor, and then
 * adds the parent's absolute values, so a parent must be updated before its children. Events pass
 * through DeliveryEvent to the Event handlers, starting with BaseEvent for navigation and enable
 * frames, and state changes are reported through Root.SendMessage, so Root must be set first.
 * Named frames tie names to timer values that SetNamedFrame jumps to and UpdateNamedFrame reacts
 * to.
 */
using System;
using System.Collections.Generic;

using System.Runtime.CompilerServices;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;

namespace Hound.UI
{
    public class UINodeAdapter : IDisposable
    {
        #region Node Member
        private NodeData nodedata;
        public NodeData NodeData
        {
            get { return nodedata; }
        }

        /// <summary>
        /// BaseEvent, the Enable setter, UpdateTimeLine and UpdateNamedFrame all call through this,
        /// so it must be set before any of them run.
        /// </summary>
        private UINodeAdapter root;
        public UINodeAdapter Root
        {
            get { return root; }
            set { root = value; }
        }

        /// <summary>
        /// When set, Update adds its absolute position and origin to this node's and multiplies
        /// scale and colour by it; rotation is not combined.
        /// </summary>
        private UINodeAdapter parent;
        public UINodeAdapter Parent
        {
            get { return parent; }
            set { parent = value; }
        }

        // 名前付きフレームのリスト
        protected List<NamedFrameData> framelist;
        /// <summary>
        /// Returns the list itself, so callers see and can change the live frames; it may be null,
        /// which every lookup here treats as having no frames.
        /// </summary>
        public List<NamedFrameData> NamedFrames
        {
            get { return framelist; }
        }

        // アクティブの名前付きフレーム
        private NamedFrameData activenamedframe = null;
        /// <summary>
        /// Last frame chosen by SetNamedFrame or crossed in UpdateNamedFrame; Reset clears it to
        /// null.
        /// </summary>
        public NamedFrameData ActiveNamedFrame
        {
            get { return activenamedframe; }
        }

        /// <summary>
        /// Final colour for drawing: rebuilt each Update from Color and Alpha, then replaced by
        /// keyframes and multiplied by the parent's DrawColor.
        /// </summary>
        protected Color DrawColor = new Color(255, 255, 255, 255);

        private Vector2 position = Vector2.Zero;
        public Vector2 Position
        {
            set { this.position = value; }
            get { return this.position; }
        }

        private float angle = 0.0f;
        public float Angle
        {
            get { return angle; }
            set { angle = value; }
        }

        private Vector2 scale = new Vector2(1.0f, 1.0f);
        public Vector2 Scale
        {
            set { this.scale = value; }
            get { return this.scale; }
        }

        private Vector2 origin = Vector2.Zero;
        public Vector2 Origin
        {
            set { this.origin = value; }
            get { return this.origin; }
        }

        private Rectangle rectangle;

        /// <summary>
        /// Only keyframes write it here, and interpolation starts from its current value for keys
        /// without a size, so it carries over from frame to frame.
        /// </summary>
        public Rectangle DrawRect
        {
            get { return rectangle; }
            set { rectangle = value; }
        }

        /// <summary>
        /// Overwritten from NodeData.Priority at the start of every Update, so an outside value
        /// lasts only until then unless a keyframe sets it again.
        /// </summary>
        private float priority=0.0f;
        public float Priority
        {
            set { this.priority = value; }
            get { return this.priority; }
        }

        /// <summary>
        /// Like Priority, reset from NodeData each Update before keyframes may change it.
        /// </summary>
        private bool visible = true;
        public bool Visible
        {
            set { this.visible = value; }
            get { return this.visible; }
        }

        private bool enable = true;
        public bool Enable
        {
            set {
                    // Only a real change sends a message: true to false sends OnDisable and false
                    // to true sends OnEnable, both through Root.SendMessage with this node as
                    // sender and target. The message goes out before the field changes, so a
                    // handler reading Enable still sees the old value.
                    if(enable != value)
                    {
                        if (value == false)
                        {
                            UIEventArg arg = new UIEventArg();
                            arg.Type = UIEventType.OnDisable;
                            Root.SendMessage(this, this, ref arg);
                        }
                        else
                        {
                            UIEventArg arg = new UIEventArg();
                            arg.Type = UIEventType.OnEnable;
                            Root.SendMessage(this, this, ref arg);
                        }
                    }
                    enable = value; 
                }
            get { return this.enable; }
        }

        private Color color = new Color(255, 255, 255, 255);
        public Color Color
        {
            set { this.color = value; }
            get { return this.color; }
        }

        /// <summary>
        /// A 0 to 1 fraction scaled to a byte in Update: 0.5 gives (byte)127.5 = 127.
        /// </summary>
        private float alpha = 1.0f;
        public float Alpha
        {
            set { this.alpha = value; }
            get { return this.alpha; }
        }

        /// <summary>
        /// Set by the Play, Stop and Jump commands in UpdateNamedFrame.
        /// </summary>
        private bool isplay = true;
        public bool IsPlay
        {
            set { isplay = value; }
            get { return isplay; }
        }

       
        double nodevalue=0;
        public double Value
        {
            set { nodevalue = value; }
            get { return nodevalue; }
        }

        private string text = "";
        public string Text
        {
            set { text = value; }
            get { return text; }
        }
        #endregion
     
        #region Event Driven Member
        /// <summary>
        /// BaseEvent ignores navigation while this is Push or Release, and the Stop command moves
        /// InFocus to Focus and OutFocus to Normal.
        /// </summary>
        private UIStateType state = UIStateType.Normal;
        public UIStateType State
        {
            set { state = value; }
            get { return state; }
        }

        /// <summary>
        /// BaseEvent reads this on Root and compares it with the node handling the event.
        /// </summary>
        protected UINodeAdapter focus = null;
        public UINodeAdapter Focus
        {
            get
            {
                return focus;
            }
        }

        public event UIChangeFocusCallBack ChangeFocusEvent
        {
            add
            {
                lock (this)
                {
                    this.changeFocusCallback += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this.changeFocusCallback -= value;
                }
            }
        }
        private UIChangeFocusCallBack changeFocusCallback;
        #endregion

        #region Timeline&Animation Member
        private TimeLineData timeline;
        public TimeLineData TimeLine
        {
            get { return timeline; }
        }

        /// <summary>
        /// Set to a named frame's value by SetNamedFrame and by the Stop and Jump commands; with
        /// OldTimer it bounds the range UpdateNamedFrame scans. The timeline reads Root.Timer
        /// instead.
        /// </summary>
        private int timer = 0;
        public int Timer
        {
            set { timer = value; }
            get { return timer; }
        }

        private int oldtimer = 0;
        public int OldTimer
        {
            get { return oldtimer; }
            set { oldtimer = value; }
        }
        #endregion

        /// <summary>
        /// The transform Update produces: local position, rotation and scale, replaced by keyframe
        /// values and then combined with the parent's. One instance is kept, and its fields are
        /// rewritten each frame.
        /// </summary>
        public UICommand AbsoluteCommand
        {
            get { return absolutecommand; }
        }
        private UICommand absolutecommand = new UICommand();


        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="node">ノードデータ</param>
        public UINodeAdapter(NodeData node)
        {
            nodedata = node;
            

            // BaseEvent is the first handler, so the built-in navigation and frame changes run
            // before any handler added later.
            Event += new UIEventHandler(BaseEvent);

            // A timeline name that is null or missing from UIData.TimeLines leaves timeline null,
            // and Update then skips animation.
            if (nodedata.TimeLine != null && 
                nodedata.UIData.TimeLines.ContainsKey(nodedata.TimeLine))
            {
                timeline = nodedata.UIData.TimeLines[nodedata.TimeLine];
            }

            alpha = nodedata.Alpha;
            position = nodedata.Position;
            // NodeData stores degrees; the node keeps radians.
            angle = MathHelper.ToRadians(nodedata.Angle);
            scale = nodedata.Scale;
            nodevalue = nodedata.Value;
        }

        public virtual void Reset()
        {
            activenamedframe = null;
            // enable is forced to true without an event, so the assignment that follows sends
            // OnDisable only when NodeData says the node starts disabled and sends nothing
            // otherwise.
            enable = true;
            Enable = nodedata.Enable;          
        }

        /// <summary>
        /// 破棄
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Has no work here; subclasses override it to release their own resources, and the
        /// finalizer calls it with false.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
        }

        ~UINodeAdapter()
        {
            Dispose(false);
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gametime">ゲームスレッドの更新時間</param>
        public virtual void Update(GameTime gametime)
        {
            // AbsoluteCommand is rebuilt from local values every frame, so parent offsets never
            // pile up across frames.
            this.absolutecommand.Position = position;
            this.absolutecommand.Rotation = angle;
            this.absolutecommand.Scale = scale;
            // Origin has to be reset here because the parent step below adds to it; priority,
            // visibility and text are also re-read from NodeData every frame.
            this.Origin = nodedata.Origin;
            priority = nodedata.Priority;

            this.visible = nodedata.Visible;
            // For example, white with Alpha 0.5 gives (255, 255, 255, 127).
            this.DrawColor = new Color(color.R, color.G, color.B, (byte)(255 * alpha));
            this.Text = nodedata.Text;

            // Runs before the parent blend, so keyframe values are local and the parent then
            // offsets them.
            if (timeline != null)
            {
                this.UpdateTimeLine(gametime);
            }

            // 親ノードの値をブレンドさせる
            if (this.Parent != null)
            {
                // Uses whatever the parent computed last, so the parent must be updated first in
                // the same frame.
                this.absolutecommand.Position += parent.absolutecommand.Position;
                this.absolutecommand.Scale *= parent.absolutecommand.Scale;
                this.Origin += parent.Origin;

                byte r, g, b, a;

                // Each channel is multiplied by the parent's as a 0 to 1 fraction and truncated:
                // 200 under a parent of 128 gives 200 × 0.502 = 100.4, stored as 100.
                r = (byte)(this.DrawColor.R * ((float)parent.DrawColor.R / 255));
                g = (byte)(this.DrawColor.G * ((float)parent.DrawColor.G / 255));
                b = (byte)(this.DrawColor.B * ((float)parent.DrawColor.B / 255));
                a = (byte)(this.DrawColor.A * ((float)parent.DrawColor.A / 255));

                this.DrawColor = new Color(r,g,b,a);
            }
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="gametime">ゲームスレッドの更新時間</param>
        /// <param name="sprite">スプライト</param>
        public virtual void Draw(GameTime gametime, SpriteBatch sprite)
        {

        }


        #region Event_Handling
        /// <summary>
        /// The argument is passed by ref so handlers can set IsProcessed and the caller sees it.
        /// </summary>
        public delegate void UIEventHandler(object sender, UINodeAdapter target, ref UIEventArg e);
        /// <summary>
        /// イベント
        /// </summary>
        private UIEventHandler eventHandler = null;

        /// <summary>
        /// イベントハンドラ
        /// </summary>
        public event UIEventHandler Event
        {
            add
            {
                lock (this)
                {
                    this.eventHandler += value;
                }
            }
            remove
            {
                lock (this)
                {
                    this.eventHandler -= value;
                }
            }
        }

        /// <summary>
        /// イベントを送信する
        /// </summary>
        /// <param name="sender">送信元ノード</param>
        /// <param name="target">送信先ノード</param>
        /// <param name="e">UIEventArgs</param>
        public virtual void DeliveryEvent(object sender, UINodeAdapter target, ref UIEventArg e)
        {
            // Handlers run in subscription order, BaseEvent first, all sharing the same ref
            // argument.
            if (this.eventHandler != null)
                this.eventHandler(sender, target, ref e);
        }

        /// <summary>
        /// 基本イベント
        /// ChildもしくはInstanceで継承する必要はある
        /// </summary>
        /// <param name="sender">送信元ノード</param>
        /// <param name="target">送信先ノード</param>
        /// <param name="e">UIEventArgs</param>
        public void BaseEvent(object sender, UINodeAdapter target, ref UIEventArg arg)
        {
            UINodeAdapter focuslist = this.Root.Focus;

            switch (arg.Type)
            {
                case UIEventType.OnInput:
                    // Navigation is ignored while the node is being pushed or released.
                    if ((this.State == UIStateType.Push ||
                        this.State == UIStateType.Release)
                        == false)
                    {
                        // Only the node that Root reports as focused reacts; every other node lets
                        // the event pass.
                        if (this.Root.Focus == this)
                        {
                            // Directions are tried in the order up, down, left, right, and only
                            // the first one pressed counts: if it has no neighbour set, the event
                            // stays unprocessed and the other directions are not checked.
                            if(arg.padstate.IsPress(Buttons.DPadUp) ||
                                arg.padstate.IsLeftStickUp())
                            {
                                if (this.NodeData.NaviUP != null)
                                {
                                    // Marking the event processed and returning ends handling in
                                    // this method.
                                    Root.ChangeFocus(this.NodeData.NaviUP, UINaviType.Up);

                                    arg.IsProcessed = true;
                                    return;
                                }
                            }
                            else if (arg.padstate.IsPress(Buttons.DPadDown) ||
                                arg.padstate.IsLeftStickDown())
                            {
                                if (this.NodeData.NaviDown != null)
                                {
                                    Root.ChangeFocus(this.NodeData.NaviDown, UINaviType.Down);
                                 
                                    arg.IsProcessed = true;
                                    return;
                                }
                            }
                            else if (arg.padstate.IsPress(Buttons.DPadLeft) ||
                                arg.padstate.IsLeftStickLeft())
                            {
                                if (this.NodeData.NaviLeft != null)
                                {
                                    Root.ChangeFocus(this.NodeData.NaviLeft, UINaviType.Left);

                                    arg.IsProcessed = true;
                                    return;
                                }
                            }
                            else if (arg.padstate.IsPress(Buttons.DPadRight) ||
                                arg.padstate.IsLeftStickRight())
                            {
                                if (this.NodeData.NaviRight != null)
                                {
                                    Root.ChangeFocus(this.NodeData.NaviRight, UINaviType.Right);

                                    arg.IsProcessed = true;
                                    return;
                                }
                            }
                        }
                    }
                    break;

                case UIEventType.OnDisable:
                    {
                        // Switches to the node's Disable frame if one exists; otherwise
                        // SetNamedFrame returns false and nothing changes.
                        this.SetNamedFrame("Disable");
                    }
                    break;

                case UIEventType.OnEnable:
                    {
                        // A focused node takes its Focus frame, or keeps it when already active; if
                        // the frame is missing, the node falls back to Normal.
                        if (Root.Focus == this && this.GetNamedFrame("Focus") != null)
                        {
                            this.SetNamedFrame("Focus");
                            this.State = UIStateType.Focus;
                        }
                        else
                        {
                            this.SetNamedFrame("Normal");
                            this.State = UIStateType.Normal;
                        }
                    }
                    break;
            }
        }
        #endregion

        #region Timeline_&_NamedFrame

        /// <summary>
        /// タイムラインの更新
        /// </summary>
        /// <param name="gametime">ゲームスレッドの更新時間</param>
        private void UpdateTimeLine(GameTime gametime)
        {
            // The keyframes must be non-empty and in ascending time order, because the last one
            // defines the end.
            List<KeyFrameData> list = this.timeline.KeyFrames;
            float endtime = list[list.Count - 1].Time;
            // Reading Root.Timer puts every node under one root on the same clock.
            float time = this.Root.Timer;

            // Looping wraps the clock: with keys ending at 20, a timer of 25 becomes 5.
            if (this.timeline.IsLoop == true)
                time = this.Root.Timer % endtime;

            // タイムラインが始まっているか
            if (time == 0.0f)
            {
                // At time 0 the first key is applied as it is.
                GetTransformNormal(list[0]);
                return;
            }
            // タイムラインが終わっていないか
            else if (time > endtime)
            {
                // Reachable only without looping; after the end the last key holds.
                GetTransformNormal(list[list.Count - 1]);
                return;
            }

            // The scan leaves beforekey at the last key at or before time and afterkey at the
            // first key after it: with keys at 0, 10 and 20 and time 15, beforekey is 1 and
            // afterkey is 2.
            int beforekey = 0;
            int afterkey = 0;
            for (int i = 0; i < list.Count; i++)
            {
                float count = list[i].Time;
                if (count > time)
                {
                    afterkey = i;
                    break;
                }
                beforekey = i;
            }

            float unitTime = list[beforekey].Time;
            float endUnitTime = list[afterkey].Time;
            // Fraction of the way from the earlier key to the later: (10 − 15) / (10 − 20) = 0.5
            // in that example.
            float param = (unitTime - time) / (unitTime - endUnitTime);

            // The later key's interpolation type governs the segment leading up to it.
            switch (list[afterkey].InterpolationType)
            {
                case InterpolationType.None:
                    GetTransformNormal(list[beforekey]);
                    break;

                case InterpolationType.Liner:
                    // Equal indices occur when time is before the first key, since both indices
                    // stay 0; that key is then applied without interpolation.
                    if (beforekey == afterkey)
                    {
                            GetTransformNormal(list[beforekey]);
                            return;
                    }
                    GetTransformLinear(list[beforekey], list[afterkey], param);
                    break;

                case InterpolationType.Spline:
                    if (beforekey == afterkey)
                    {
                        GetTransformNormal(list[beforekey]);
                        return;
                    }
                    GetTransformSpline(list[beforekey], list[afterkey], param);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// 一つのキーフレームによるトランスフォーム値の取得
        /// </summary>
        /// <param name="key">キーフレーム</param>
        private void GetTransformNormal(KeyFrameData key)
        {
            // Each field is applied only when its Use flag is set, so a key can animate some
            // properties and leave the rest at the values Update set.
            if (key.UsePriority == true)
            {
                this.Priority = key.Priority;
            }

            if (key.UseVisible == true)
            {
                this.Visible = key.Visible;
            }

            // Enable keys switch the root scene's IsEnable, not this node's, and only when Root's
            // exact runtime type is UISceneAdapter; a subclass does not match this comparison.
            if (key.UseEnable == true &&
                this.Root.GetType()== (typeof(UISceneAdapter)) )
            {
                    UISceneAdapter scene = (UISceneAdapter)this.Root;
                    scene.IsEnable = key.Enable;            
            }
            
            if (key.UseSize == true)
            {
                // DrawRect persists between frames, so a size set here stays until another key
                // changes it.
                this.DrawRect = key.Rectangle;
            }

            if (key.UsePosition == true)
            {
                this.absolutecommand.Position = key.Position;
            }

            if (key.UseAngle == true)
            {
                this.absolutecommand.Rotation = MathHelper.ToRadians(key.Angle);
            }

            if (key.UseScale == true)
            {
                this.absolutecommand.Scale = key.Scale;
            }

            if(key.UseAlpha == true)
            {              
                // Keeps the node's colour with the key's alpha. UseColor below then overrides this
                // entirely.
                this.DrawColor = new Color(this.Color.R, this.Color.G, this.Color.B, (byte)(255 * key.Alpha));
            }

            if (key.UseColor == true)
            {  
                this.DrawColor = key.Color;
            }
        }

        /// <summary>
        /// 2つのキーフレームの線形補間値トランスフォーム値の取得
        /// </summary>
        /// <param name="key">変化前のキーフレーム</param>
        /// <param name="key2">変化後のキーフレーム</param>
        /// <param name="param">補間係数</param>
        private void GetTransformLinear(KeyFrameData key1, KeyFrameData key2, float param)
        {
            // Priority and Visible are not interpolated; they take key1's value for the whole
            // segment.
            if (key1.UsePriority == true)
            {
                this.Priority = key1.Priority;
            }

            if (key1.UseVisible == true)
            {
                this.Visible = key1.Visible;
            }


            // When either key uses Enable, the scene takes key2's value once param passes 0.9 and
            // key1's before that.
            if(key1.UseEnable == true ||key2.UseEnable == true)
            {
                if ( this.Root.GetType()== (typeof(UISceneAdapter)))
                {
                    UISceneAdapter scene = (UISceneAdapter)this.Root;
                    if (param > 0.9f)
                        scene.IsEnable = key2.Enable;
                    else
                        scene.IsEnable = key1.Enable;
                }              
            }

            // When only key1 uses Enable, its value holds for the whole segment.
            if (key1.UseEnable == true && key2.UseEnable == false && this.Root.GetType() == (typeof(UISceneAdapter)))
            {
                UISceneAdapter scene = (UISceneAdapter)this.Root;
                scene.IsEnable = key1.Enable;
            }

            // A key without a size falls back to the current DrawRect, which holds the previous
            // frame's result; values are truncated to int, so X from 0 to 15 at param 0.5 gives 7.
            Rectangle r = this.DrawRect;
            Rectangle r2 = this.DrawRect;
            if (key1.UseSize)
            {
                r = key1.Rectangle;
            }

            if (key2.UseSize)
            {
                r2 = key2.Rectangle;
            }

            Rectangle rect = new Rectangle();
            rect.X = (int)MathHelper.Lerp(r.X, r2.X, param);
            rect.Y = (int)MathHelper.Lerp(r.Y, r2.Y, param);
            rect.Width = (int)MathHelper.Lerp(r.Width, r2.Width, param);
            rect.Height = (int)MathHelper.Lerp(r.Height, r2.Height, param);
            this.DrawRect = rect;

            // Fallbacks read the node's local Position, Angle and Scale, so unkeyed values leave
            // out parent offsets.
            Vector2 v = this.Position;
            Vector2 v2 = this.Position;
            if (key1.UsePosition)
            {
                v = key1.Position;
            }

            if (key2.UsePosition)
            {
                v2 = key2.Position;
            }

            this.absolutecommand.Position = Vector2.Lerp(v, v2, param);

            float an = this.Angle;
            float an2 = this.Angle;
            if (key1.UseAngle)
            {
                an = MathHelper.ToRadians(key1.Angle);
            }

            if (key2.UseAngle)
            {
                an2 = MathHelper.ToRadians(key2.Angle);
            }

            this.absolutecommand.Rotation = MathHelper.Lerp(an, an2, param);

            Vector2 sc = this.Scale;
            Vector2 sc2 = this.Scale;
           
            if (key1.UseScale)
            {
                sc = key1.Scale;
            }
            if (key2.UseScale)
            {
                sc2 = key2.Scale;
            }
            this.absolutecommand.Scale = Vector2.Lerp(sc, sc2, param);

            // Unkeyed alpha falls back to fully opaque 1.0, not to the node's Alpha: key1 at 0
            // with key2 unkeyed gives 0.5 at param 0.5, stored as 127.
            float al = 1.0f;
            float al2 = 1.0f;
            if (key1.UseAlpha)
            {
                al = key1.Alpha;
            }
            if (key2.UseAlpha)
            {
                al2 = key2.Alpha;
            }
            float a = MathHelper.Lerp(al, al2, param);

            // Unkeyed colour falls back to the node's Color; channels are interpolated as floats
            // and truncated to bytes.
            Color c = this.Color;
            Color c2 = this.Color;
            if (key1.UseColor)
            {
                c = key1.Color;
            }
            if (key2.UseColor)
            {
                c2 = key2.Color;
            }
            float red = MathHelper.Lerp(c.R, c2.R, param);
            float green = MathHelper.Lerp(c.G, c2.G, param);
            float blue = MathHelper.Lerp(c.B, c2.B, param);

            this.DrawColor = new Color((byte)red, (byte)green, (byte)blue, (byte)(255 * a));
        }

        /// <summary>
        /// スプライン補間値トランスフォーム値の取得
        /// </summary>
        /// <param name="key1">変化前のキーフレーム</param>
        /// <param name="key2">変化後のキーフレーム</param>
        /// <param name="param">補間係数</param>
        private void GetTransformSpline(KeyFrameData key1, KeyFrameData key2, float param)
        {
            // SmoothStep eases the fraction so motion starts and ends slowly: 0.25 becomes 0.25² ×
            // (3 − 2 × 0.25) ≈ 0.156, while 0, 0.5 and 1 stay the same.
            GetTransformLinear(key1, key2, MathHelper.SmoothStep(0f, 1f, param));
        }

        /// <summary>
        /// 名前付きフレームの取得
        /// </summary>
        /// <param name="name">名前</param>
        /// <returns>名前付きフレーム</returns>
        public NamedFrameData GetNamedFrame(string name)
        {
            // Linear search by exact name where the first match wins; a null list or no match
            // returns null.
            if (this.framelist != null)
            {
                foreach (NamedFrameData data in this.framelist)
                {
                    if (data.Name == name)
                        return data;                 
                }
            }
            return null;
        }

        /// <summary>
        /// 名前付きフレームの設定
        /// </summary>
        /// <param name="name">名前付きフレーム</param>
        public bool SetNamedFrame(string name)
        {
            if (this.framelist != null)
            {
                foreach (NamedFrameData data in this.framelist)
                {
                    if (data.Name == name)
                    {
                        // Choosing the frame that is already active returns false and leaves Timer
                        // alone, so it does not restart the animation.
                        if (this.activenamedframe != data)
                        {
                            this.activenamedframe = data;
                            // Setting both timers to the frame makes the next UpdateNamedFrame
                            // scan start exactly there.
                            this.Timer = data.Frame;
                            this.OldTimer = data.Frame;
                            return true;
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// 名前付きフレームの設定
        /// </summary>
        /// <param name="name">名前付きフレーム</param>
        public bool SetNamedFrame(NamedFrameData nframe)
        {
            // Works like the overload by name and also returns false for null.
            if (nframe != null && this.activenamedframe != nframe)
            {
                this.activenamedframe = nframe;
                this.Timer = nframe.Frame;
                this.OldTimer = nframe.Frame;
                return true;
            }
            return false;
        }

        /// <summary>
        /// Handles every named frame whose value lies in the inclusive range from OldTimer to
        /// Timer, in list order: with OldTimer 10 and Timer 12, frames at 10, 11 and 12 all fire.
        /// Each becomes the active frame before its command runs.
        /// </summary>
        protected void UpdateNamedFrame()
        {
            if (this.framelist != null)
            {
                foreach (NamedFrameData data in this.framelist)
                {
                    if (data.Frame >= this.OldTimer &&
                        data.Frame <= this.Timer)
                    {
                        activenamedframe = data;

                        switch (data.Command)
                        {
                            case NamedFrameType.Play:
                                {
                                    IsPlay = true;

                                    // 再生時にイベントを発行する
                                    UIEventArg e = new UIEventArg();
                                    e.Type = UIEventType.OnAnimetionPlay;
                                    this.Root.SendMessage(this, this, ref e);

                                    break;
                                }
                            case NamedFrameType.Stop:
                                {
                                    // Stop pins both timers to this frame and reports it before
                                    // the focus transition.
                                    IsPlay = false;
                                    Timer = data.Frame;
                                    OldTimer = data.Frame;

                                    // 停止時にイベントを発行する
                                    UIEventArg e = new UIEventArg();
                                    e.Type = UIEventType.OnAnimetionStop;
                                    this.Root.SendMessage(this, this, ref e);

                                    // A finished InFocus animation settles on the Focus frame and
                                    // OutFocus on Normal; other states keep their current frame.
                                    if (this.State == UIStateType.InFocus)
                                    {
                                        this.SetNamedFrame("Focus");
                                        this.state = UIStateType.Focus;
                                    }
                                    else if (this.State == UIStateType.OutFocus)
                                    {
                                        this.SetNamedFrame("Normal");
                                        this.state = UIStateType.Normal;
                                    }
                                    break;
                                }
                            case NamedFrameType.Jump:
                            case NamedFrameType.JumpandPlay:
                            case NamedFrameType.JumpandStop:
                                {
                                    IsPlay = true;

                                    // ジャンプ時にイベントを発行する
                                    UIEventArg e = new UIEventArg();
                                    // The loop event is sent before the timers move to the target.
                                    e.Type = UIEventType.OnAnimetionLoop;
                                    this.Root.SendMessage(this, this, ref e);

                                    // The target is looked up by name among all frames; if several
                                    // share it the last one wins, and if none does the timers stay
                                    // where they are.
                                    foreach (NamedFrameData t in framelist)
                                    {
                                        if (t.Name == data.JumpFrame)
                                        {
                                            Timer = t.Frame;
                                            OldTimer = t.Frame;
                                        }
                                    }
                                    // The node moves to the target first and only then stops, so
                                    // it rests on the target frame; Jump and JumpandPlay keep
                                    // playing.
                                    if (data.Command == NamedFrameType.JumpandStop)
                                        IsPlay = false;
                                    break;
                                }
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// チェンジフォーカスイベント
        /// 音鳴らしたりいろいろ使えるようにここでタイミングを合わせて処理している
        /// </summary>
        /// <param name="name">先のフォーカスの名前</param>
        /// <param name="navi">ナビゲーション情報</param>
        public virtual void ChangeFocus(string name,UINaviType navi)
        {
            // Raises ChangeFocusEvent with this node and a fresh argument whose Cancel starts
            // false; with no subscriber nothing happens.
            if (this.changeFocusCallback != null)
            {
                UIPushEventArg e = new UIPushEventArg();
                e.Cancel = false;

                this.changeFocusCallback(this, ref e);
            }
        }

        /// <summary>
        /// 目的の子ノードにメッセージを送信します
        /// 目的のノードのUpdateメソッド内でイベント発生するのでいろいろ使えます
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="target">イベントを発生するノード</param>
        /// <param name="e">イベント引数</param>
        public virtual void SendMessage(object sender, UINodeAdapter target, ref UIEventArg e)
        {
        }
    }
}
