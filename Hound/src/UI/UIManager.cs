/*
 * Hosts up to ten UI screens as a game component, routing gamepad input to them and updating and
 * drawing them each frame. AddTask claims a free Drawlist slot, resets and enables the screen, and
 * queues it in addUpdate. Update polls all four pads and sends each active screen the input
 * argument of every pad it listens to when that pad changed, then updates it. Queued screens not
 * yet initialised get the same pass once more in that frame. Draw renders every enabled screen,
 * active or not, in one sprite batch.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Hound.Graphics;
using Microsoft.Xna.Framework.GamerServices;
using Hound.Input;

namespace Hound.UI
{
	public class UIManager : DrawableGameComponent
	{
		const int maxdraw = 10;
		SpriteBatch Sprite;
		UISceneAdapter[] Drawlist = new UISceneAdapter[maxdraw];
		/// <summary>
		/// One argument per gamepad, indexed by the PlayerIndex value cast to int, so
		/// PlayerIndex.Three reads slot 2.
		/// </summary>
		UIEventArg[] inputargs = new UIEventArg[4];

		Queue<UISceneAdapter> addUpdate = new Queue<UISceneAdapter>();

		public UIManager(Game game)
			: base(game)
		{
			inputargs[0] = new UIEventArg();
			inputargs[0].Type = UIEventType.OnInput;
			inputargs[0].padstate = new PadTrigger(game, PlayerIndex.One);

			inputargs[1] = new UIEventArg();
			inputargs[1].Type = UIEventType.OnInput;
			inputargs[1].padstate = new PadTrigger(game, PlayerIndex.Two);

			inputargs[2] = new UIEventArg();
			inputargs[2].Type = UIEventType.OnInput;
			inputargs[2].padstate = new PadTrigger(game, PlayerIndex.Three);

			inputargs[3] = new UIEventArg();
			inputargs[3].Type = UIEventType.OnInput;
			inputargs[3].padstate = new PadTrigger(game, PlayerIndex.Four);
		}

		/// <summary>
		/// With no Game there is no LoadContent call, so the sprite batch is built here from the
		/// given device.
		/// </summary>
		public UIManager(GraphicsDevice graphics)
			: base(null)
		{
			Sprite = new SpriteBatch(graphics);

			inputargs[0] = new UIEventArg();
			inputargs[0].Type = UIEventType.OnInput;
			inputargs[0].padstate = new PadTrigger(null, PlayerIndex.One);

			inputargs[1] = new UIEventArg();
			inputargs[1].Type = UIEventType.OnInput;
			inputargs[1].padstate = new PadTrigger(null, PlayerIndex.Two);

			inputargs[2] = new UIEventArg();
			inputargs[2].Type = UIEventType.OnInput;
			inputargs[2].padstate = new PadTrigger(null, PlayerIndex.Three);

			inputargs[3] = new UIEventArg();
			inputargs[3].Type = UIEventType.OnInput;
			inputargs[3].padstate = new PadTrigger(null, PlayerIndex.Four);
		}

		protected override void LoadContent()
		{
			Sprite = new SpriteBatch(GraphicsDevice);
			base.LoadContent();
		}

		protected override void Dispose(bool disposing)
		{
			// Nulling Sprite below lets a second Dispose skip this block.
			if (Sprite != null)
			{
				Sprite.Dispose();
				Sprite = null;
			}

			base.Dispose(disposing);
		}

		public void AddTask(UISceneAdapter adapter)
		{
			// An enabled adapter already holds a slot, so adding it again would list it twice.
			if (adapter.IsEnable)
				return;

			for (int i = 0; i < Drawlist.Length; ++i)
			{
				// Slots of disabled screens are reused; if all ten hold enabled screens, the
				// adapter is not added.
				if (Drawlist[i] == null || !Drawlist[i].IsEnable)
				{
					adapter.Reset();
					adapter.IsEnable = true;
					adapter.UIManager = this;
					Drawlist[i] = adapter;

					addUpdate.Enqueue(adapter);
					return;
				}
			}
		}

		public void Clear()
		{
			for (int i = 0; i < Drawlist.Length; ++i)
			{
				var d = Drawlist[i];
				if (d != null && d.IsEnable)
				{
					d.IsEnable = false;
					Drawlist[i] = null;
				}
			}
		}

		public override void Update(GameTime gametime)
		{
			// While the Guide overlay is shown, pads are not polled and no screen updates.
			if (!Guide.IsVisible)
			{
				for (int i = 0; i < inputargs.Length; ++i)
				{
					inputargs[i].padstate.Update(gametime);
					// Cleared each frame before any screen sees the argument.
					inputargs[i].IsProcessed = false;
				}

				foreach (var d in Drawlist)
				{
					if (d != null && d.IsEnable && d.IsActive)
					{
						for (int i = 0; i < d.PlayerCount; i++)
						{
							var padindex = d.PadIndexes[i];
							// Input is sent only on a frame where that pad's state changed.
							if (inputargs[(int)padindex].padstate.IsChange)
							{
								d.SendMessage(this, null, ref inputargs[(int)padindex]);
							}
						}

						d.Update(gametime);
					}
				}

				if (addUpdate.Count > 0)
				{
					// A copy, since a screen's first update may add another screen; that one is
					// updated from Drawlist from the next frame on.
					foreach (var a in addUpdate.ToArray())
					{
						if (!a.IsInit)
						{
							for (int i = 0; i < a.PlayerCount; i++)
							{
								var padindex = a.PadIndexes[i];
								if (inputargs[(int)padindex].padstate.IsChange)
								{
									a.SendMessage(this, null, ref inputargs[(int)padindex]);
								}
							}

							a.Update(gametime);
						}
					}
				}

				addUpdate.Clear();

				base.Update(gametime);
			}
		}

		public override void Draw(GameTime gametime)
		{
			// BackToFront lets each sprite's layer depth, not Drawlist order, decide overlap;
			// SaveState restores device state at End.
			Sprite.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.BackToFront, SaveStateMode.SaveState);
			foreach (var d in Drawlist)
			{
				if (d != null && d.IsEnable)
				{
					d.Draw(gametime, Sprite);
				}
			}
			Sprite.End();

			base.Draw(gametime);
		}
	}
}
