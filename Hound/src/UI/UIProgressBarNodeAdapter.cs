/*
 * Drives a skin's frame timer from the bar's Value. With MaxBlink set, a Value of 100 or more lets
 * Timer run on by elapsed milliseconds under the "MaxBlink" frame. Below that, or without
 * MaxBlink, Timer and OldTimer are pinned to Value; the named frame and child adapters then
 * update.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Hound.UI
{
	public class UIProgressBarNodeAdapter : UISkinNodeAdapter
	{
		private int InternalTimer;
		private NamedFrameData MaxBlink;
		private NamedFrameData Normal;

		public UIProgressBarNodeAdapter(NodeData node) : base(node)
		{
			var data = (ProgressBarNode) NodeData;
			// Frames are looked up only when MaxBlink is on, the only case in which Update uses
			// them.
			if (data.MaxBlink) {
				MaxBlink = GetNamedFrame ("MaxBlink");
				Normal = GetNamedFrame ("Normal");
			}
		}

		public override void Reset ()
		{
			InternalTimer = 0;
			base.Reset ();
		}

		public override void Update (GameTime gametime)
		{
			var data = (ProgressBarNode) NodeData;

			InternalUpdate (gametime);
			InternalTimer += (int)gametime.ElapsedGameTime.TotalMilliseconds;
			
			if (data.MaxBlink) {
				if (Value >= 100) {
					OldTimer = Timer;
					Timer += (int)gametime.ElapsedGameTime.TotalMilliseconds;
					SetNamedFrame (MaxBlink);
				}
					else {
					Timer = (int)Value;
					OldTimer = (int)Value;
					SetNamedFrame (Normal);
				}
			}
			else {
				Timer = (int)Value;
				OldTimer = (int)Value;
			}

			UpdateNamedFrame ();

			if (NodeAdapters.Length > 0) {
				foreach (var adapter in NodeAdapters) {
					adapter.Update (gametime);
				}
			}
		}

		public override void Draw (GameTime gametime, SpriteBatch sprite)
		{
			base.Draw (gametime, sprite);
		}
	}
}
