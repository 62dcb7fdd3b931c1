/*
 * Declares the shared vocabulary of the UI layer. It holds enums for navigation directions, node
 * kinds, row and column arrangement, node states, named-frame actions, event kinds and pad
 * buttons, along with callback delegates and two event-argument structs. The three ref-taking
 * delegates each receive a UIPushEventArg by reference, so a handler's changes reach the code that
 * raised the event.
 */
namespace Hound.UI {
    public enum UINaviType : int {
        Up,
        Down,
        Left,
        Right,
        TabForward,
        TabBackForward
    }
    public enum NodeType : int {
        Custom,
        Counter,
        Image,
        Skin,
        Text,
        NineGrid,
        Button,
        List,
        SelectBox,
        ProgressBar,
        ScrollBar,
        ScrollEnd,
        Cursor,
        ImagePresenter,
        LocalizedText
    }
    public enum UIRowArrangementType : int {
        None,
        Left,
        Center,
        Right
    }
    public enum UIColumnArrangementType : int {
        None,
        Up,
        Center,
        Buttom
    }
    public enum UIStateType : int {
        Normal,
        InFocus,
        Focus,
        OutFocus,
        Push,
        Press,
        Release,
        Disable,
        TransFrom,
        TransTo,
        TransBackFrom,
        TransBackTo
    }
    public enum NamedFrameType : int {
        Play,
        Stop,
        Jump,
        JumpandPlay,
        JumpandStop
    }
    public enum UIEventType : int {
        OnInput,
        OnInFocus,
        OnOutFocus,
        OnPush,
        OnPress,
        OnRelease,
        OnTransFrom,
        OnTransTo,
        OnTransBackFrom,
        OnTransBackTo,
        OnAnimetionStop,
        OnAnimetionPlay,
        OnAnimetionLoop,
        OnDisable,
        OnEnable
    }
    public enum PadPressType : int {
        None,
        A,
        B,
        X,
        Y,
        RShoulder,
        LShoulder,
        RTrigger,
        LTrigger,
        UP,
        DOWN,
        RIGHT,
        LEFT,
        AorStart,
        BorBack,
    }
    public delegate void UICallBack();
    /// <summary>
    /// The argument is passed by ref, so setting arg.Cancel inside a handler changes the caller's
    /// struct and not a local copy.
    /// </summary>
    public delegate void UIButtonCallBack(object sender, ref UIPushEventArg arg);
    public delegate void UIChangeFocusCallBack(object sender, ref UIPushEventArg arg);
    public delegate void UITransitionCallBack(object sender, ref UIPushEventArg arg);
    /// <summary>
    /// This is a mutable value type. Without ref passing, a handler would only edit its own copy.
    /// </summary>
    public struct UIPushEventArg {
        /// <summary>
        /// In default(UIPushEventArg), Type is None (0) and Cancel is false.
        /// </summary>
        public PadPressType Type;
        public bool Cancel;
    }
}
namespace Hound.UI {
    public struct UIEventArg {
        public UIEventType Type;
        public Hound.Input.PadTrigger padstate;
        /// <summary>
        /// In default(UIEventArg), IsProcessed is false and Type is OnInput, because OnInput has
        /// the value 0.
        /// </summary>
        public bool IsProcessed;
    }
}
