using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Graphics.Sprite
{
	/// <summary>スプライトのシーンデータ</summary>
	public sealed class SpriteSceneData
	{
		/// <summary>ノードリスト</summary>
		public List<Node> NodeList = new List<Node>();
	} // class SpriteSceneData
} // namespace Hound.Graphics.Sprite
