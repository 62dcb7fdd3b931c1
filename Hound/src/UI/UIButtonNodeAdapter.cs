/*
 * Turns each frame's gamepad input into push, press and release handling for one configured
 * button, and changes scene after the push animation for Navigation and Back buttons. The
 * constructor hooks ButtonEvent to the base Event. OnInput reads the pad and sends OnPush, OnPress
 * or OnRelease to this button through Root, and those cases set the named frame and State. The
 * private buttonstate links OnInput with OnAnimetionStop, which fires PushEndEvent and may start
 * the scene change. Reset puts everything back to Released.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Graphics;
namespace Hound.UI
{
	/// <summary>
	/// A gamepad button. It moves from Released to Pushed on the first pressed frame, to Pressed
	/// while held, and back to Released. Navigation and Back buttons change scene when the push
	/// animation stops.
	/// </summary>
	public class UIButtonNodeAdapter : UISkinNodeAdapter
        {
            /// <summary>
            /// Recomputed on each OnInput that gets past the focus and Enable checks. On ignored or
            /// disabled frames it keeps its last value.
            /// </summary>
            public bool IsPush { get; private set; }
            private UIButtonCallBack pushEvent;
            private UIButtonCallBack pushEndEvent;

            /// <summary>
            /// Shared by the OnInput and OnAnimetionStop cases. Released is the only state from
            /// which a push can start.
            /// </summary>
            private UIButtonState buttonstate = UIButtonState.Released;

            enum UIButtonState
            {
                Pushed,
                Pressed,
                Released,
            }

            public UIButtonNodeAdapter(NodeData node)
			    : base(node)
            {
                IsPush = false;
			    // Every event this node receives goes through ButtonEvent.
			    Event += ButtonEvent;
            }
			public override void Reset ()
			{
				// Clearing the state makes the next press count as a fresh push edge.
				buttonstate = UIButtonState.Released;
				IsPush = false;
			
				base.Reset ();
			}

			public override void Update (GameTime gametime)
			{
				base.Update (gametime);
			}

			public override void Draw (GameTime gametime, SpriteBatch sprite)
			{
				base.Draw (gametime, sprite);
			}

			/// <summary>
			/// Subscribers get a UIPushEventArg by ref, with Type set to the node's PressType.
			/// Setting Cancel to true stops the push.
			/// </summary>
			public event UIButtonCallBack PushEvent
			{
				add {
					this.pushEvent += value;
				}
				remove {
					this.pushEvent -= value;
				}
			}

			/// <summary>
			/// Raised from OnAnimetionStop with the same kind of argument. Cancel is not read
			/// afterwards, so it has no effect here.
			/// </summary>
			public event UIButtonCallBack PushEndEvent
			{
				add {
					this.pushEndEvent += value;
				}
				remove {
					this.pushEndEvent -= value;
				}
			}

			public void ButtonEvent (object sender, UINodeAdapter target, ref UIEventArg arg)
            {
                // NodeData must be a ButtonNode. Any other type makes this cast throw on every
                // event.
                var data = (ButtonNode)NodeData;

                switch (arg.Type)
                {
                    case UIEventType.OnInput:
				// Input is ignored unless this button has focus or the node accepts unfocused
				// input.
				if (Root.Focus != this && !this.NodeData.UnfocusedInput) {
						// Leaving here skips the reset below, so IsPush keeps its previous value.
						break;
					}
                        if (Enable == false)
                        {
                            // A disabled button passes focus downward and reads no input.
                            Root.ChangeFocus(NodeData.NaviDown, UINaviType.Down);
                            // Runs on every input frame while the button is disabled and has focus
                            // or accepts unfocused input.
                            SetNamedFrame("Disable");
                            break;
                        }

                    // キー設定で入力がされているか 
                        IsPush = false;
                        // Only the single configured input is checked. A PressType with no case
                        // here leaves IsPush false, so the button never pushes.
                        switch (data.PressType)
                        {
                            case PadPressType.A:
                                if (arg.padstate.State.Buttons.A == ButtonState.Pressed)
                                {
                                    IsPush = true; 
                                }
                                break;
                            case PadPressType.Y:
                                if (arg.padstate.State.Buttons.Y == ButtonState.Pressed)
                                {
                                    IsPush = true; 
                                }
                                break;
                            case PadPressType.B:
                                if (arg.padstate.State.Buttons.B == ButtonState.Pressed)
                                {
                                    IsPush = true; 
                                }
                                break;
                            case PadPressType.X:
                                if (arg.padstate.State.Buttons.X == ButtonState.Pressed)
                                {
                                    IsPush = true; 
                                }
                                break;
                            case PadPressType.RShoulder:
                                if (arg.padstate.State.Buttons.RightShoulder == ButtonState.Pressed)
                                {
                                    IsPush = true; 
                                }
                                break;
                            case PadPressType.LShoulder:
                                if (arg.padstate.State.Buttons.LeftShoulder == ButtonState.Pressed)
                                {
                                    IsPush = true; 
                                }
                                break;
                            case PadPressType.RTrigger:
                                // There is no threshold: any trigger value above zero, however
                                // slight, counts as a press.
                                if (arg.padstate.State.Triggers.Right > 0)
                                {
                                    IsPush = true; 
                                }
                                break;
                            case PadPressType.LTrigger:
                                if (arg.padstate.State.Triggers.Left > 0)
                                {
                                    IsPush = true; 
                                }
                                break;
                            case PadPressType.UP:
                                if (arg.padstate.IsPress(Buttons.DPadUp) || arg.padstate.IsLeftStickUp())
                                {
                                    IsPush = true;
                                }
                                break;
                            case PadPressType.DOWN:
                                if (arg.padstate.IsPress(Buttons.DPadDown) || arg.padstate.IsLeftStickDown())
                                {
                                    IsPush = true; 
                                }
                                break;
                            case PadPressType.RIGHT:
                                if (arg.padstate.IsPress(Buttons.DPadRight) || arg.padstate.IsLeftStickRight())
                                {
                                    IsPush = true; 
                                }
                                break;
                            case PadPressType.LEFT:
                                if (arg.padstate.IsPress(Buttons.DPadLeft) || arg.padstate.IsLeftStickLeft())
                                {
                                    IsPush = true; 
                                }
                                break;
                            case PadPressType.AorStart:
                                if (arg.padstate.IsPress(Buttons.A) || arg.padstate.IsPress(Buttons.Start))
                                {
                                    IsPush = true; 
                                }
                                break;

                            case PadPressType.BorBack:
                                if (arg.padstate.IsPress(Buttons.B) || arg.padstate.IsPress(Buttons.Back))
                                {
                                    IsPush = true; 
                                }
                                break;
                        }

                        // A new argument is built on each input frame and reused for whichever
                        // message is sent.
                        UIEventArg eventArg = new UIEventArg();
                        if (IsPush)
                        {
                            // Only the Released-to-pushed edge fires PushEvent. A handler that
                            // sets Cancel skips OnPush, and the state stays Released.
                            if (buttonstate == UIButtonState.Released)
                            {
                                bool isCancel = false;

                                // With no subscribers, isCancel stays false and the push always
                                // goes ahead.
                                if (pushEvent != null)
                                {
                                    UIPushEventArg pushArg = new UIPushEventArg();

                                    pushArg.Type = data.PressType;
                                    pushArg.Cancel = false;
                                    pushEvent(this, ref pushArg);
                                    isCancel = pushArg.Cancel;
                                }

                                if (isCancel)
                                {
                                    // A cancelled push leaves buttonstate Released. If the input
                                    // is still held on the next frame, PushEvent is raised again
                                    // and may be cancelled again.
                                    break;
                                }

                                // ボタンが押された 
                                eventArg.Type = UIEventType.OnPush;
                                // OnPush is sent while buttonstate is still Released. The state
                                // changes only after the message returns.
                                Root.SendMessage(this, this, ref eventArg);
                                buttonstate = UIButtonState.Pushed;

                            }
                            else
                            {
                                // Every frame after the first while the input stays held sends
                                // OnPress, including frames after a Navigation or Back button has
                                // returned to Released.
                                eventArg.Type = UIEventType.OnPress;
                                Root.SendMessage(this, this, ref eventArg);
                                buttonstate = UIButtonState.Pressed;
                            }
                        }
                        else
                        {
                            // Release is held back while an animation plays, so a push animation
                            // finishes before the state returns to Released.
                            if (IsPlay == false)
                            { 
                                // OnRelease is sent only after a push or press. A button already
                                // Released just stays Released.
                                if (buttonstate != UIButtonState.Released)
                                {
                                    eventArg.Type = UIEventType.OnRelease;
                                    Root.SendMessage(this, this, ref eventArg);
                                } 
                                buttonstate = UIButtonState.Released;
                            }
                        }

                        break;

                    case UIEventType.OnPush:
					// IsPlay is cleared before the Push frame is set. While IsPlay is true,
					// OnPress leaves the frame alone.
					IsPlay = false;
                        SetNamedFrame("Push"); 
                        State = UIStateType.Push;
                        break;

                    case UIEventType.OnPress:
                        if (IsPlay == false)
                        {
                            SetNamedFrame("Press"); 
                            State = UIStateType.Press;
                        }
                        break;

                    case UIEventType.OnRelease:
                        // フォーカスを取っていたら
                        if (Root.Focus == this && SetNamedFrame("Focus"))
                        {
                            State = UIStateType.Focus;
                        }
                        else
                        {
                            // This branch also runs when the button has focus but
                            // SetNamedFrame("Focus") returns false.
                            SetNamedFrame("Normal");
                            State = UIStateType.Normal;
                        }

                        break;

                    // Scene change waits for the push animation to end. isChangeScene stops
                    // repeated presses from starting a second transition.
                    case UIEventType.OnAnimetionStop:
                        // Animation stops while the button is Released do nothing, so PushEndEvent
                        // follows only a push or press.
                        if (buttonstate == UIButtonState.Pushed || buttonstate == UIButtonState.Pressed)
                        {
                            {
                                if (pushEndEvent != null)
                                {
                                    UIPushEventArg pushArg = new UIPushEventArg();

                                    pushArg.Type = data.PressType;
                                    pushArg.Cancel = false;
                                    pushEndEvent(this, ref pushArg);
                                }
                            }

                        // Both branches do the same thing. They act only when Root's runtime type
                        // is exactly UISceneAdapter, so a subclass of it matches neither. In that
                        // case, or for other button types, buttonstate stays Pushed or Pressed
                        // until the input is released.
                        if (data.ButtonType == ButtonNodeType.Navigation)
                            {
                                // シーンを変更する
                                if (Root.GetType() == typeof(UISceneAdapter))
                                {
                                    // 三重押しを防止する
                                    UISceneAdapter scene = (UISceneAdapter)Root;
                                    if (!scene.isChangeScene)
                                    {
                                        // While isChangeScene is true, a repeated push still
                                        // resets the button but starts no second transition.
                                        scene.ChangeScene(data.NextScene, NamedFramePresetType.TransTo);
                                    }

                                    SetNamedFrame("Normal");
                                    State = UIStateType.Normal;
                                    // Returning to Released means an input still held on the next
                                    // frame counts as a new push.
                                    buttonstate = UIButtonState.Released;
                                 }
                            }
                            else if (data.ButtonType == ButtonNodeType.Back)
                            {
                                if (Root.GetType() == typeof(UISceneAdapter))
                                {
                                    // 三重押しを防止する
                                    UISceneAdapter scene = (UISceneAdapter)Root;
                                    if (!scene.isChangeScene)
                                    {
                                        scene.ChangeScene(data.NextScene, NamedFramePresetType.TransTo);
                                    }
                                
                                    SetNamedFrame("Normal");
                                    State = UIStateType.Normal;
                                    buttonstate = UIButtonState.Released;
                                }
                            }
                        }
                        break;

                    // Focus changes need no handling here, because OnRelease already picks the
                    // Focus or Normal frame from Root.Focus.
                    case UIEventType.OnInFocus:
                        break;

                    case UIEventType.OnOutFocus:
                        break;
                }
            }
		}
}
