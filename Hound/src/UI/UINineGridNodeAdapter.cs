/*
 * Draws a rectangular region of a texture as a nine-piece frame whose borders keep their pixel
 * size when scaled up while the middle stretches. The constructor resolves the region from
 * UIData.Parts by the node's parts label. Each Update cuts it into a 3x3 grid of source rectangles
 * with the node's four offsets and computes matching destination rectangles from the absolute
 * position, origin and scale. Draw only uses what the last Update computed.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
namespace Hound.UI
{
	public class UINineGridNodeAdapter : UINodeAdapter
	{
		/// <summary>
		/// The nine source pieces cut from the part's CutRectangle, refreshed each Update.
		/// </summary>
		private Rectangle LTRect;
		private Rectangle CTRect;
		private Rectangle RTRect;
		private Rectangle LCRect;
		private Rectangle CCRect;
		private Rectangle RCRect;
		private Rectangle LBRect;
		private Rectangle CBRect;
		private Rectangle RBRect;
		/// <summary>
		/// Screen rectangles each source piece is drawn into, refreshed each Update.
		/// </summary>
		private Rectangle LTDstRect;
		private Rectangle CTDstRect;
		private Rectangle RTDstRect;
		private Rectangle LCDstRect;
		private Rectangle CCDstRect;
		private Rectangle RCDstRect;
		private Rectangle LBDstRect;
		private Rectangle CBDstRect;
		private Rectangle RBDstRect;
		private PartsData partsdata;

		public PartsData PartsData {
			get {
				return partsdata;
			}
		}
		public UINineGridNodeAdapter(NodeData node) : base(node)
            {
                var data = (NineGridNode)node;
            string label = data.Parts;
                
            // A node without a parts label is rejected. A label not found in UIData.Parts leaves
            // partsdata null, so Update computes no rectangles and Draw skips the node.
            if (label == null)
            {
                throw new Exception("シーン(" + node.Name + ")" + "に指定しているパーツが見つかりません。");
            }

            if (data.UIData.Parts.ContainsKey(label))
			{
				partsdata = data.UIData.Parts[label];
			}
		}

		public override void Reset ()
		{
			base.Reset ();
		}

		public override void Update (GameTime gametime)
		{
			base.Update (gametime);

			var data = (NineGridNode) NodeData;

			var parts = PartsData;
			if (parts == null) { return; }
			// Source grid: the outer columns are LeftOffset and RightOffset wide and the middle
			// takes the rest, with rows split the same way by TopOffset and BottomOffset. A 30x30
			// region with all offsets 10 gives nine 10x10 pieces.
			var  boundsWidth = parts.CutRectangle.Width;
			var  boundsHeight = parts.CutRectangle.Height;
			var  boundsX = parts.CutRectangle.X;
			var  boundsCX = boundsX + data.LeftOffset;
			var  boundsRX = boundsX + boundsWidth - data.RightOffset;
			var  boundsY = parts.CutRectangle.Y;
			var  boundsCY = boundsY + data.TopOffset;
			var  boundsBY = boundsY + boundsHeight - data.BottomOffset;
			var  boundsLW = data.LeftOffset;
			var  boundsCW = boundsWidth - (data.LeftOffset + data.RightOffset);
			var  boundsRW = data.RightOffset;
			var  boundsTH = data.TopOffset;
			var  boundsCH = boundsHeight - (data.TopOffset + data.BottomOffset);
			var  boundsBH = data.BottomOffset;

			LTRect = new Rectangle (boundsX, boundsY, boundsLW, boundsTH);
			CTRect = new Rectangle (boundsCX, boundsY, boundsCW, boundsTH);
			RTRect = new Rectangle (boundsRX, boundsY, boundsRW, boundsTH);
			LCRect = new Rectangle (boundsX, boundsCY, boundsLW, boundsCH);
			CCRect = new Rectangle (boundsCX, boundsCY, boundsCW, boundsCH);
			RCRect = new Rectangle (boundsRX, boundsCY, boundsRW, boundsCH);
			LBRect = new Rectangle (boundsX, boundsBY, boundsLW, boundsBH);
			CBRect = new Rectangle (boundsCX, boundsBY, boundsCW, boundsBH);
			RBRect = new Rectangle (boundsRX, boundsBY, boundsRW, boundsBH);
				
			// Below scale 1 the borders shrink with the scale; at 1 or above they keep their pixel
			// size and only the middle stretches. At X scale 0.5 the 30-wide example gives borders
			// of 5 and a middle of 5, 15 in all.
			if (AbsoluteCommand.Scale.X < 1) {
				boundsLW = (int)(boundsLW * AbsoluteCommand.Scale.X); 
				boundsRW = (int)(boundsRW * AbsoluteCommand.Scale.X); 
			}
			if (AbsoluteCommand.Scale.Y < 1) {
				boundsTH = (int)(boundsTH * AbsoluteCommand.Scale.Y); 
				boundsBH = (int)(boundsBH * AbsoluteCommand.Scale.Y); 
			}
			// Subtracting the scaled origin puts the node's origin point at its absolute position.
			var  bounds = Origin * AbsoluteCommand.Scale;
			var  dstX = (int)(AbsoluteCommand.Position.X - bounds.X); 
			var  dstY = (int)(AbsoluteCommand.Position.Y - bounds.Y); 
			// At scale 1 or above the left edge moves right by the border's growth: at X scale 2,
			// position 100 and origin 0, columns start at 110, 120 and 140, with a 20-wide middle.
			if (AbsoluteCommand.Scale.X >= 1) {
				dstX += (int)(boundsLW * AbsoluteCommand.Scale.X - boundsLW); 
			}
			if (AbsoluteCommand.Scale.Y >= 1) {
				dstY += (int)(boundsTH * AbsoluteCommand.Scale.Y - boundsTH); 
			}
			var  dstCX = dstX + boundsLW; 
			var  dstRX = (int)(dstCX + boundsCW * AbsoluteCommand.Scale.X); 
			var  dstCY = dstY + boundsTH; 
			var  dstBY = (int)(dstCY + boundsCH * AbsoluteCommand.Scale.Y); 
			var  dstCW = (int)(boundsCW * AbsoluteCommand.Scale.X); 
			var  dstCH = (int)(boundsCH * AbsoluteCommand.Scale.Y); 

			LTDstRect = new Rectangle (dstX, dstY, boundsLW, boundsTH);
			CTDstRect = new Rectangle (dstCX, dstY, dstCW, boundsTH);
			RTDstRect = new Rectangle (dstRX, dstY, boundsRW, boundsTH);
			LCDstRect = new Rectangle (dstX, dstCY, boundsLW, dstCH);
			CCDstRect = new Rectangle (dstCX, dstCY, dstCW, dstCH);
			RCDstRect = new Rectangle (dstRX, dstCY, boundsRW, dstCH);
			LBDstRect = new Rectangle (dstX, dstBY, boundsLW, boundsBH);
			CBDstRect = new Rectangle (dstCX, dstBY, dstCW, boundsBH);
			RBDstRect = new Rectangle (dstRX, dstBY, boundsRW, boundsBH);
		}

		public override void Draw (GameTime gametime, SpriteBatch sprite)
		{
			var data = (NineGridNode) NodeData;

			// Pieces use a zero origin, so under rotation each turns about its own top-left
			// corner. NoCenter leaves out the middle piece for a hollow frame; without a resolved
			// part nothing is drawn, base.Draw included.
			if (Visible && partsdata != null) {
				var texture = partsdata.GetTexture ();
				sprite.Draw (texture, LTDstRect, LTRect, DrawColor, AbsoluteCommand.Rotation, Vector2.Zero, SpriteEffects.None, Priority);
				sprite.Draw (texture, CTDstRect, CTRect, DrawColor, AbsoluteCommand.Rotation, Vector2.Zero, SpriteEffects.None, Priority);
				sprite.Draw (texture, RTDstRect, RTRect, DrawColor, AbsoluteCommand.Rotation, Vector2.Zero, SpriteEffects.None, Priority);
				sprite.Draw (texture, LCDstRect, LCRect, DrawColor, AbsoluteCommand.Rotation, Vector2.Zero, SpriteEffects.None, Priority);
				sprite.Draw (texture, RCDstRect, RCRect, DrawColor, AbsoluteCommand.Rotation, Vector2.Zero, SpriteEffects.None, Priority);
				sprite.Draw (texture, LBDstRect, LBRect, DrawColor, AbsoluteCommand.Rotation, Vector2.Zero, SpriteEffects.None, Priority);
				sprite.Draw (texture, CBDstRect, CBRect, DrawColor, AbsoluteCommand.Rotation, Vector2.Zero, SpriteEffects.None, Priority);
				sprite.Draw (texture, RBDstRect, RBRect, DrawColor, AbsoluteCommand.Rotation, Vector2.Zero, SpriteEffects.None, Priority);
				if (!data.NoCenter) {
					sprite.Draw (texture, CCDstRect, CCRect, DrawColor, AbsoluteCommand.Rotation, Vector2.Zero, SpriteEffects.None, Priority);
				}

				base.Draw (gametime, sprite);
			}
		}
	}
}
