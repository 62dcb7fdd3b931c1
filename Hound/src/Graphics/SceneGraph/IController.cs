using Microsoft.Xna.Framework;

namespace Hound.Graphics.SceneGraph
{
	/// <summary>シーングラフノードのコントローラー</summary>
	public interface IController
	{
		/// <summary>アップデート関数</summary>
		void UpdateNode(SceneGraphNode target, GameTime gameTime);
	} // interface IController
} // namespace Hound.Graphics.SceneGraph
