/*
 * Image node adapter whose Reset, Update and Draw pass straight to the base. It adds SetParts,
 * which swaps in a named parts entry from the node's UI data at run time.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;


using Hound.Graphics.Sprite;
using Hound.UI;

namespace Hound.UI
{
	//===================================================
	// [UIImagePresenterNodeAdapter]
	//===================================================
	public class UIImagePresenterNodeAdapter:UIImageNodeAdapter
	{

			public UIImagePresenterNodeAdapter(NodeData node)
            :base(node)
        {
            
        }

        #region [初期化]
        public override void Reset()
        {
            base.Reset();
        }
        #endregion
        
        #region	[更新]
        public override void Update(GameTime gametime)
        {
            
            base.Update(gametime);
        }
        #endregion

        #region	[描画]
        public override void Draw(GameTime gametime ,SpriteBatch sprite)
        {
            base.Draw(gametime, sprite);
        }
        #endregion


        /// <summary>
        /// An unknown name leaves everything unchanged. A known name copies the part's CutRectangle
        /// size with the origin zeroed, so a cut of (32, 64, 16, 16) yields destbaserect (0, 0, 16,
        /// 16).
        /// </summary>
        public void SetParts(string partsname)
        {
            if(NodeData.UIData.Parts.ContainsKey(partsname) == true)
            {
                this.partsdata = NodeData.UIData.Parts[partsname];
                destbaserect = partsdata.CutRectangle;
                destbaserect.X = 0;
                destbaserect.Y = 0;
                
            }
        }

	}
}
