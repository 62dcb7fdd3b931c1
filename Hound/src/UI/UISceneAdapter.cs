/*
 * Acts as the root adapter of a UI scene. It builds one adapter per draw node, forwards updates,
 * drawing and messages to them, tracks focus, and plays named-frame transitions that lead to scene
 * changes. The constructor sets up scene data, frames and children only for a node whose runtime
 * type is exactly SceneData. Reset restarts timers and children, applies the default focus, and
 * opens with the TransFrom frame or else Normal. ChangeScene stores a target and plays a
 * transition. When a TransTo or TransBackTo animation stops, SceneEvent queues the target scene on
 * the UIManager and disables this one. A static dictionary shared by all instances holds scenes
 * registered through SetLinkScene.
 */
using System;
using System.Collections.Generic;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.UI
{
    /// <summary>
    /// シーン描画用Adapter
    /// </summary>
    public class UISceneAdapter : UINodeAdapter
    {
        /// <summary>
        /// Entry i is the adapter for the node whose Index is i. Update, Draw and SendMessage walk
        /// it in that order.
        /// </summary>
        protected UINodeAdapter[] NodeAdapters;

        #region    FrameData
        /// <summary>
        /// Each frame is picked by name in the constructor and stays null if the scene has no frame
        /// of that name. SetTransition passes it to SetNamedFrame and reports that result.
        /// </summary>
        private NamedFrameData TransFromFrame;
        private NamedFrameData TransToFrame;
        private NamedFrameData TransBackFromFrame;
        private NamedFrameData TransBackToFrame;
        private NamedFrameData NormalFrame;
        /// <summary>
        /// Holds the last preset that SetTransition applied. SendMessage uses it to hold back
        /// pushes, and SceneEvent uses it to decide what an animation stop means.
        /// </summary>
        private NamedFramePresetType TransitionState;
        #endregion

        /// <summary>
        /// Holds the target scene name set by ChangeScene and cleared by Reset; a non-null value is
        /// what isChangeScene reports.
        /// </summary>
        private string NextScene;

        /// <summary>
        /// シーンのデータアクセサ
        /// </summary>
        public SceneData SceneData { get { return scenedata; } }

        private SceneData scenedata;

        /// <summary>
        /// パッドアクセス用
        /// </summary>
        public PlayerIndex[] PadIndexes { get { return padindexes; } }
        /// <summary>
        /// All four entries start as PlayerIndex.One.
        /// </summary>
        private PlayerIndex[] padindexes = new PlayerIndex[4];

        /// <summary>
        /// プレイヤー数
        /// </summary>
        public int PlayerCount { get; set; }

        /// <summary>
        /// 有効状態アクセサ
        /// </summary>
        public bool IsEnable { get { return isenable; } set { isenable = value; } }
        /// <summary>
        /// Starts false. InternalChangeScene sets it false again, and ChangeFocus calls the base
        /// focus change only while it is true.
        /// </summary>
        private bool isenable;

        /// <summary>
        /// アクティブフラグ
        /// </summary>
        public bool IsActive { get { return isactive; } set { isactive = value; } }
        private bool isactive = true;

        /// <summary>
        /// マネージャーアクセサ
        /// </summary>
        public UIManager UIManager { get { return manager; } set { manager = value; } }
        private UIManager manager;

        #region    TransitionCallBack
        /// <summary>
        /// Each transition callback receives a fresh argument whose Cancel is false, passed by
        /// reference.
        /// </summary>
        public delegate void UITransitionCallBack(UISceneAdapter sender, ref UIPushEventArg arg);

        /// <summary>
        /// TransFrom開始時に発生するコールバック
        /// </summary>
        public event UITransitionCallBack TransFromCallBack;

        /// <summary>
        /// TransTo開始時に発生するコールバック
        /// </summary>
        public event UITransitionCallBack TransToCallBack;

        /// <summary>
        /// TransBackFrom開始時に発生するコールバック
        /// </summary>
        public event UITransitionCallBack TransBackFromCallBack;

        /// <summary>
        /// TransBackTo開始時に発生するコールバック
        /// </summary>
        public event UITransitionCallBack TransBackToCallBack;
        #endregion

        #region    Static
        /// <summary>
        /// Shared by every instance and keyed by node name. InternalChangeScene looks here first,
        /// so a registered adapter is queued as it is rather than rebuilt from scene data.
        /// </summary>
        private static Dictionary<string, UISceneAdapter> SceneDic = new Dictionary<string, UISceneAdapter>();
        #endregion

        /// <summary>
        /// 初期化フラグアクセサ
        /// </summary>
        public bool IsInit { get; private set; }

        /// <summary>
        /// ノードアダプタアクセサ
        /// </summary>
        public Dictionary<string, UINodeAdapter> Adapters { get { return adapters; } }
        /// <summary>
        /// Maps node name to adapter. When two nodes share a name, the later one in the node list
        /// wins.
        /// </summary>
        private Dictionary<string, UINodeAdapter> adapters = new Dictionary<string, UINodeAdapter>();

        /// <summary>
        /// シーン移動判定アクセサ
        /// </summary>
        public bool isChangeScene { get { return (NextScene != null); } }

        /// <summary>
        /// 生成直後に呼ばれるデリゲート
        /// </summary>
        public UICallBack CreateCallBack { get; set; }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="scenedata"></param>
        public UISceneAdapter(NodeData scenedata)
            :base(scenedata)
        {
            // PlayerCount starts at 1, and every pad slot defaults to PlayerIndex.One.
            for (int i = 0; i < padindexes.Length; i++) { padindexes[i] = PlayerIndex.One; }
            PlayerCount = 1;    // 最低保障

            // The exact type check skips scene setup for any other node type, which leaves that
            // work to a derived constructor such as UISkinNodeAdapter's.
            if (scenedata.GetType() == typeof(SceneData))
            {
                this.scenedata = (SceneData)scenedata;

                Root = this;
                framelist = this.scenedata.NamedFrame;

                // Names must match exactly. Unrecognised names are ignored, and for a repeated
                // name the last frame wins.
                foreach (NamedFrameData frame in framelist)
                {
                    switch (frame.Name)
                    {
                        case "TransFrom":   TransFromFrame = frame;     continue;
                        case "TransTo":     TransToFrame = frame;       continue;
                        case "TransBackFrom": TransBackFromFrame = frame; continue;
                        case "TransBackTo": TransBackToFrame = frame;   continue;
                        case "Normal":      NormalFrame = frame;        continue;

                        default: continue;
                    }
                }

                // The drawables must be built first because CreateNodeAdapter reads DrawNodes.
                this.scenedata.BuildDrawable();
                CreateNodeAdapter(this.scenedata.DrawNodes, scenedata);

                // SceneEvent is what turns the end of a transition animation into a scene change
                // or a return to Normal.
                Event += SceneEvent;
            }
        }

        /// <summary>
        /// 終了
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Null entries are skipped; each other child is disposed before the base adapter.
                if (NodeAdapters.Length > 0)
                {
                    foreach (UINodeAdapter adapter in NodeAdapters) { if(adapter!=null) adapter.Dispose(); }
                }
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// 配下ノードのアダプター生成
        /// </summary>
        protected void CreateNodeAdapter(List<NodeData> nodes,NodeData parent)
        {
            // The array is sized to the node count and filled by node.Index, so every Index must
            // lie in 0..Count-1 and be unique.
            NodeAdapters = new UINodeAdapter[nodes.Count];

            foreach (NodeData node in nodes)
            {
                switch (node.Type)
                {
                    case NodeType.Counter:            NodeAdapters[node.Index] = new UICounterNodeAdapter(node); break;
                    case NodeType.Image:              NodeAdapters[node.Index] = new UIImageNodeAdapter(node); break;
                    case NodeType.ImagePresenter:     NodeAdapters[node.Index] = new UIImagePresenterNodeAdapter(node); break;
                    case NodeType.Skin:               NodeAdapters[node.Index] = new UISkinNodeAdapter(node); break;
                    case NodeType.Text:               NodeAdapters[node.Index] = new UITextNodeAdapter(node); break;
                    case NodeType.LocalizedText:      NodeAdapters[node.Index] = new UILocalizedTextNodeAdapter(node); break;
                    case NodeType.NineGrid:           NodeAdapters[node.Index] = new UINineGridNodeAdapter(node); break;
                    case NodeType.Button:             NodeAdapters[node.Index] = new UIButtonNodeAdapter(node); break;
                    case NodeType.ProgressBar:        NodeAdapters[node.Index] = new UIProgressBarNodeAdapter(node); break;
                    case NodeType.Cursor:             NodeAdapters[node.Index] = new UICursorNodeAdapter(node); break;

                    // These types have no adapter of their own and take the plain one.
                    case NodeType.List:
                    case NodeType.SelectBox:
                    case NodeType.ScrollBar:
                    case NodeType.ScrollEnd:

                    default:            NodeAdapters[node.Index] = new UINodeAdapter(node); break;
                }

                // ルックアップ用に追加
                adapters[node.Name] = NodeAdapters[node.Index];
                
                // ルートはシーン
                adapters[node.Name].Root = this;

                // 親がシーンはシーンを親に
                if (node.Parent == parent) { NodeAdapters[node.Index].Parent = this; }
                // その他は配列内から取り出して
                else if(node.Parent!=null)
                { NodeAdapters[node.Index].Parent = NodeAdapters[node.Parent.Index]; }
            }
        }

        /// <summary>
        /// リセット
        /// </summary>
        public override void Reset()
        {
            // Clears the timers and any pending scene change before the base and child resets.
            IsInit = false;
            Timer = 0;
            OldTimer = 0;
            NextScene = null;

            base.Reset();

            if (NodeAdapters.Length > 0)
            {
                foreach (UINodeAdapter adapter in NodeAdapters) { adapter.Reset(); }
            }

            if (scenedata != null && scenedata.DefaultFocus != null)
            { ChangeFocus(scenedata.DefaultFocus, UINaviType.Down); }

            if (CreateCallBack != null) { CreateCallBack(); }

            // Opens with TransFrom when the scene has that frame, otherwise settles directly into
            // Normal.
            if(!SetTransition(NamedFramePresetType.TransFrom))
            { SetTransition(NamedFramePresetType.Normal); }
        }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gametime"></param>
        protected virtual void InternalUpdate(GameTime gametime)
        { base.Update(gametime); }

        /// <summary>
        /// 更新
        /// </summary>
        /// <param name="gametime"></param>
        public override void Update(GameTime gametime)
        {
            // IsInit stays false from Reset until the first Update after it.
            IsInit = true;

            // タイマー更新
            if (IsPlay)
            {
                OldTimer = Timer;
                // Whole milliseconds; e.g. 1.2 s adds 1200.
                Timer += (int)gametime.ElapsedGameTime.TotalMilliseconds;
            }

            // Named frames advance before the children update, and the base update runs last.
            UpdateNamedFrame();

            if (NodeAdapters.Length > 0)
            {
                foreach (UINodeAdapter adapter in NodeAdapters)
                {
                    adapter.Update(gametime);
                }
            }

            base.Update(gametime);
        }

        /// <summary>
        /// 描画
        /// </summary>
        /// <param name="gametime"></param>
        /// <param name="sprite"></param>
        public override void Draw(GameTime gametime, SpriteBatch sprite)
        {
            // Only visible children are drawn, in array order; the scene draws nothing of its own
            // and does not call base.Draw.
            if (NodeAdapters.Length > 0)
            {
                foreach (UINodeAdapter adapter in NodeAdapters)
                {
                    if (adapter.Visible)
                    { adapter.Draw(gametime, sprite); }
                }
            }
        }

        /// <summary>
        /// 指定名称のアダプタを返却
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public UINodeAdapter GetAdapter(string name)
        {
            // Returns null for an unknown name.
            if (adapters.ContainsKey(name))
            { return adapters[name]; }
            else
            { return null; }
        }

        /// <summary>
        /// フォーカス切り替え
        /// </summary>
        /// <param name="name"></param>
        /// <param name="navi"></param>
        public override void ChangeFocus(string name, UINaviType navi)
        {
            // An unknown name changes nothing and sends no events.
            if (Adapters.ContainsKey(name))
            {
                UIEventArg arg = new UIEventArg();

                if (Focus != null)
                {
                    arg.Type = UIEventType.OnOutFocus;
                    // The current focus is told it is losing focus before the search for a new one
                    // begins.
                    SendMessage(this, focus, ref arg);
                }

                string key = name;

                // Disabled nodes are skipped by following the navi link in the requested direction
                // until an enabled node is found; a chain longer than the node count has come round
                // a cycle of disabled nodes, and ends as a chain without an enabled node does.
                int steps = 0;
                while (Adapters.ContainsKey(key))
                {
                    UINodeAdapter adapter = Adapters[key];

                    if(adapter.Enable)
                    {
                        // The first enabled node on the chain becomes the focus. If none is found,
                        // focus is unchanged, so the old focus gets OnOutFocus followed by
                        // OnInFocus.
                        focus = adapter;
                        break;
                    }

                    switch (navi)
                    {
                        case UINaviType.Up:             key = adapter.NodeData.NaviUP;          break;
                        case UINaviType.Down:           key = adapter.NodeData.NaviDown;        break;
                        case UINaviType.Left:           key = adapter.NodeData.NaviLeft;        break;
                        case UINaviType.Right:          key = adapter.NodeData.NaviRight;       break;
                        case UINaviType.TabForward:     key = adapter.NodeData.NaviTabForward;  break;
                        case UINaviType.TabBackForward: key = adapter.NodeData.NaviTabBackForward; break;
                    }

                    if (key == null || ++steps > Adapters.Count)
                    { key = null; break; }
                }

                arg.Type = UIEventType.OnInFocus;
                // With focus still null, SendMessage treats this as a broadcast and offers it to
                // each child in turn until one marks it processed.
                SendMessage(this, focus, ref arg);

                // The base focus change runs only while the scene is enabled and an enabled node
                // was reached.
                if (IsEnable&&key!=null)
                {
                    base.ChangeFocus(name, navi);
                }
            }
        }

        /// <summary>
        /// メッセージ配送
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="target"></param>
        /// <param name="e"></param>
        public override void SendMessage(object sender, UINodeAdapter target, ref UIEventArg e)
        {
            // Pushes are dropped while any transition other than Normal is running, unless the
            // scene allows transitions to be interrupted.
            if (e.Type == UIEventType.OnPush &&
                 TransitionState != NamedFramePresetType.Normal &&
                 scenedata.InterruptTransitions == false)
            { return; }

            // Messages for the scene itself go to its own delivery and never reach the children.
            if (target == this)
            {
                DeliveryEvent(sender, target, ref e);
                return;
            }

            // A specific target receives the message only if it is one of the children, and it is
            // the only one to receive it. A null target is offered to each child in order until
            // one sets IsProcessed.
            if (NodeAdapters.Length > 0)
            {
                foreach (UINodeAdapter adapter in NodeAdapters)
                {
                    if (adapter == target)
                    {
                        adapter.DeliveryEvent(sender, target, ref e);
                        break;
                    }
                    else if (target == null)
                    {
                        adapter.DeliveryEvent(sender, target, ref e);

                        if (e.IsProcessed) { break; }
                    }
                }
            }
        }

        /// <summary>
        /// リンクシーン用シーン登録
        /// </summary>
        /// <param name="adapter"></param>
        public static void SetLinkScene(UISceneAdapter adapter)
        {
            // Registering the same name again replaces the earlier adapter.
            if (SceneDic.ContainsKey(adapter.NodeData.Name)) { SceneDic.Remove(adapter.NodeData.Name); }

            SceneDic.Add(adapter.NodeData.Name, adapter);
        }

        /// <summary>
        /// シーン変更
        /// </summary>
        /// <param name="scenename"></param>
        /// <param name="transition"></param>
        public void ChangeScene(String scenename,NamedFramePresetType transition)
        {
            // If the preset has no frame, the change happens at once. Otherwise SceneEvent
            // completes it when a TransTo or TransBackTo animation stops.
            NextScene = scenename;

            if (!SetTransition(transition))
            {
                InternalChangeScene(NextScene);
            }
        }

        /// <summary>
        /// シーン変更
        /// </summary>
        /// <param name="scenename"></param>
        private void InternalChangeScene(String scenename)
        {
            // Scenes registered with SetLinkScene are used first. Otherwise a new adapter is built
            // from the UI data's scenes, and an unknown name queues nothing. Every path, including
            // a null name, ends with this scene disabled.
            if (scenename != null)
            {
                if (SceneDic.ContainsKey(scenename))
                {
                    UISceneAdapter adapter = SceneDic[scenename];
                    this.UIManager.AddTask(adapter);
                }
                else
                {
                    UIData uidata = NodeData.UIData;
                    if (uidata.Scenes.ContainsKey(scenename))
                    {
                        UISceneAdapter adapter = new UISceneAdapter(uidata.Scenes[scenename]);
                        this.UIManager.AddTask(adapter);
                        IsEnable = false;
                    }
                }
            }

            IsEnable = false;
        }

        /// <summary>
        /// トランジションフレームセット
        /// </summary>
        /// <param name="frametype"></param>
        /// <returns></returns>
        public bool SetTransition(NamedFramePresetType frametype)
        {
            // Each preset applies its stored frame. On success it records the new state and raises
            // that preset's callback, then returns true. On failure it returns false and the state
            // is unchanged. Normal has no callback.
            switch (frametype)
            {
                case NamedFramePresetType.TransFrom: 
                    if (SetNamedFrame(TransFromFrame))
                    {
                        TransitionState = NamedFramePresetType.TransFrom;
                        if (TransFromCallBack != null)
                        {
                            UIPushEventArg arg = new UIPushEventArg();
                            arg.Cancel = false;
                            TransFromCallBack(this, ref arg);
                        }
                        return true;
                    }
                    break;

                case NamedFramePresetType.TransTo: 
                    if (SetNamedFrame(TransToFrame))
                    {
                        TransitionState = NamedFramePresetType.TransTo;
                        if (TransToCallBack != null)
                        {
                            UIPushEventArg arg = new UIPushEventArg();
                            arg.Cancel = false;
                            TransToCallBack(this, ref arg);
                        }
                        return true;
                    }
                    break;

                case NamedFramePresetType.TransBackFrom: 
                    if (SetNamedFrame(TransBackFromFrame))
                    {
                        TransitionState = NamedFramePresetType.TransBackFrom;
                        if (TransBackFromCallBack != null)
                        {
                            UIPushEventArg arg = new UIPushEventArg();
                            arg.Cancel = false;
                            TransBackFromCallBack(this, ref arg);
                        }
                        return true;
                    }
                    break;

                case NamedFramePresetType.TransBackTo: 
                    if (SetNamedFrame(TransBackToFrame))
                    {
                        TransitionState = NamedFramePresetType.TransBackTo;
                        if (TransBackToCallBack != null)
                        {
                            UIPushEventArg arg = new UIPushEventArg();
                            arg.Cancel = false;
                            TransBackToCallBack(this, ref arg);
                        }
                        return true;
                    }
                    break;

                case NamedFramePresetType.Normal: 
                    if (SetNamedFrame(NormalFrame))
                    {
                        TransitionState = NamedFramePresetType.Normal;
                        return true;
                    }
                    break;
            }

            return false;
        }

        /// <summary>
        /// シーンイベント
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="target"></param>
        /// <param name="arg"></param>
        public void SceneEvent(object sender, UINodeAdapter target, ref UIEventArg arg)
        {
            SceneData scenedata = (SceneData)this.NodeData;
            switch (arg.Type)
            {
                // Ending TransTo or TransBackTo completes the pending scene change. Ending any
                // other state, including the opening TransFrom, settles into Normal.
                case UIEventType.OnAnimetionStop:

                    if (TransitionState == NamedFramePresetType.TransBackTo ||
                        TransitionState == NamedFramePresetType.TransTo)
                    {
                        InternalChangeScene(NextScene);
                    }
                    else
                    {
                        SetTransition(NamedFramePresetType.Normal);
                    }
                    break;
            }
        }
    }
}
