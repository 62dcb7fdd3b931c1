using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Graphics.SceneGraph
{
	/// <summary>描画イベント</summary>
	public interface IDrawEvent
	{
		#region Properties

		/// <summary>グラフィックスデバイス</summary>
		GraphicsDevice GraphicsDevice { get; }





		/// <summary>テクスチャの有効</summary>
		bool TextureEnabled { get; set; }

		/// <summary>テクスチャ</summary>
		Texture2D Texture { get; set; }



		/// <summary>射影マトリクス</summary>
		Matrix Projection { get; set; }

		/// <summary>ビューマトリクス</summary>
		Matrix View { get; set; }

		/// <summary>ワールドマトリクス</summary>
		Matrix World { get; set; }



		/// <summary>スキンメッシュの有効</summary>
		bool SkinMeshEnabled { get; set; }

		/// <summary>頂点ブレンド数</summary>
		Int32 VertexBlendNum { get; set; }

		/// <summary>ボーンパレット</summary>
		Matrix[] BonePallet { get; set; }


		
		/// <summary>頂点カラーの有効</summary>
		bool VertexColorEnable { get; set; }

		/// <summary>ライトの有効</summary>
		bool LightEnable { get; set; }

		/// <summary>平行光源0</summary>
		DirectionalLight DirectionalLight0 { get; }

		/// <summary>平行光源1</summary>
		DirectionalLight DirectionalLight1 { get; }

		/// <summary>平行光源2</summary>
		DirectionalLight DirectionalLight2 { get; }




		/// <summary>アルファ</summary>
		float Alpha { get; set; }

		/// <summary>アンビエント</summary>
		Vector3 Ambient { get; set; }

		/// <summary>ディフューズ</summary>
		Vector3 Diffuse { get; set; }

		/// <summary>エミッシブ</summary>
		Vector3 Emissive { get; set; }

		/// <summary>スペキュラカラー</summary>
		Vector3 SpecularColor { get; set; }

		/// <summary>スペキュラパワー</summary>
		Single SpecularPower { get; set; }

		#endregion
		#region Method

		/// <summary>描画の準備</summary>
		void Prepare(SceneGraphManager scenegraph, GameTime gametime);

		/// <summary>描画</summary>
		void Draw(SceneGraphManager scenegraph, GameTime gametime);

		/// <summary>変更の反映</summary>
		void CommitChanges();

		#endregion
	}
}
