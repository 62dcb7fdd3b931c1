/*
 * Collects sprite effects queued with Add during a frame. In Draw, it turns each effect's current
 * frames into one of two things: packed per-part vertex records drawn with one shader technique,
 * or particle launch parameters passed to GpuParticle.Emit. Every record is offset by its effect's
 * position and angle and scaled by its effect's scale. The constructor builds the vertex
 * declaration, the fixed-size arrays and the vertex buffer from maxsize, and binds the texture and
 * shader parameters taken from the SpriteEffectData. View and Projection need to be set before
 * Draw. Each Draw consumes the queue and resets all three counters, so effects must be added again
 * every frame.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Hound.Graphics.SpriteEffect
{
    /// <summary>
    /// システム
    /// </summary>
    public class SpriteEffectRender : IDisposable
    {
        // システム系
        /// <summary>スプライトテクスチャ</summary>
        Texture spritetexture;
        /// <summary>Spriteの頂点宣言</summary>
        VertexDeclaration SpriteVertexDeclaration;
        /// <summary>Spriteの頂点ストライド</summary>
        int SpriteVertexStride;

        /// <summary>パーティクルのエミッター</summary>
        GpuParticle Particle;

        /// <summary>グラフィックスデバイス</summary>
        GraphicsDevice device;

        /// <summary>シェーダー管理</summary>
        Effect effect;

        /// <summary>頂点エレメント</summary>
        VertexElement[] element;

        /// <summary>見えているエフェクトのリスト</summary>
        SpriteEffect[] DrawList;

        /// <summary>1フレームに描画するためののパーツ配列</summary>
        /// <remarks>これを頂点バッファに書き込み描画する。</remarks>
        VERTEXBUFFER1[] InstanceBuffer;

        /// <summary>描画用の頂点バッファ</summary>
        VertexBuffer vertexBuffer1;


        /// <summary>パーティクルの起動情報リスト</summary>
        Particle_Parameters[] ParticleList;

        /// <summary>パーティクルのカウント</summary>
        int ParticleCount;
        /// <summary>メッシュの数</summary>
        int PartsCount;
        /// <summary>エフェクトの数</summary>
        int PrimitiveCount;
        
        /// <summary>
        /// This layout must match the element array in the constructor: three Vector4 values at
        /// offsets 0, 16 and 32 as texture coordinates 0 to 2, then a Color at 48, for a 52-byte
        /// stride.
        /// </summary>
        private struct VERTEXBUFFER1
		{
			/// <summary>
			/// Position in xyz and rotation angle in w.
			/// </summary>
			public Vector4 PTV0;
			/// <summary>
			/// Origin in xy and per-axis scale in zw.
			/// </summary>
			public Vector4 PTV1;
			/// <summary>
			/// Source rectangle in the sprite texture, as x, y, width and height.
			/// </summary>
			public Vector4 PTV2;
			public Color Color;
		}

		#region シェーダー
        /// <summary>描画テクニック</summary>
		EffectTechnique Technique_Draw;
        /// <summary>テクスチャパラメータ</summary>
		EffectParameter Parameter_TEX;
        /// <summary>射影マトリクス</summary>
		EffectParameter Parameter_ProjTM;
        /// <summary>ビューマトリクス</summary>
		EffectParameter Parameter_ViewTM;

        /// <summary>シェーダーのViewマトリクスへの参照</summary>
        public Matrix View
        {
            set { Parameter_ViewTM.SetValue(value); }
        }

        /// <summary>シェーダーのProjectionマトリクスへの参照</summary>
		public Matrix Projection
        {
            set { Parameter_ProjTM.SetValue(value); }
        }
		#endregion

		#region アニメーションデータ
        /// <summary>アニメーションデータ</summary>
        SpriteEffectData animationdata = null;


        /// <summary>アニメーションデータ</summary>
        public SpriteEffectData Animation
        {
            get { return animationdata; }
        }

		#endregion

		#region Constructor
        /// <summary>実体の生成</summary>
        public SpriteEffectRender(SpriteEffectData data, GpuParticle particle, int maxsize)
        {
            this.device = data.SpriteEffect.GraphicsDevice;
            this.effect = data.SpriteEffect;
            this.Particle = particle;
            this.spritetexture = data.SpriteTexture;
            this.animationdata = data;

            // 頂点エレメントの定義
            element = new VertexElement[]
            {
                new VertexElement(0, 0, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
                new VertexElement(0, 16, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1),
                new VertexElement(0, 32, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 2),
                new VertexElement(0, 48, VertexElementFormat.Color, VertexElementMethod.Default, VertexElementUsage.Color, 0),
            };

            // 頂点宣言生成
            SpriteVertexDeclaration = new VertexDeclaration(device, element);
            // The stride comes from the declaration, so it follows the element list rather than
            // the struct.
            SpriteVertexStride = SpriteVertexDeclaration.GetVertexStrideSize(0);

            // インスタンスバッファをテンポラリで生成
            InstanceBuffer = new VERTEXBUFFER1[maxsize];
            // The instance, draw-list and particle arrays all use maxsize, so parts, queued
            // effects and particles are each capped separately per Draw.
            DrawList = new SpriteEffect[maxsize];

            // 頂点バッファ生成
            vertexBuffer1 = new VertexBuffer(device, SpriteVertexStride * maxsize, BufferUsage.None);
            ParticleList = new Particle_Parameters[maxsize];

            // テクニックの取得
            Technique_Draw = effect.Techniques["Technique1"];

            // パラメータ
            Parameter_TEX = effect.Parameters["Tex"];
            Parameter_ProjTM = effect.Parameters["ProjTM"];
            Parameter_ViewTM = effect.Parameters["ViewTM"];
            // The texture is bound once here. The View and Projection setters write to their
            // shader parameters whenever they are assigned.
            Parameter_TEX.SetValue(spritetexture);
        }
        #endregion

        /// <summary>
        /// リソースの開放
        /// </summary>
        public void Dispose()
        {
            // This disposes the Effect taken from data.SpriteEffect, so that Effect is disposed
            // for every other user of the data as well.
            if (effect != null) effect.Dispose();
            if (vertexBuffer1 != null) vertexBuffer1.Dispose();
            if (SpriteVertexDeclaration != null) SpriteVertexDeclaration.Dispose();
        }

        #region メソッド
        /// <summary>エフェクトを追加</summary>
        public void Add(SpriteEffect effectdata)
        {
            Sequence sq = effectdata.Sequence;
            // Effects without a Sequence are ignored. Once DrawList holds maxsize effects, further
            // Adds in the same frame are dropped without an error.
            if (sq != null)
            {
                if (DrawList.Length > PrimitiveCount)
                {
                    DrawList[PrimitiveCount] = effectdata;
                    PrimitiveCount++;
                }
            }
        }

        /// <summary>描画する</summary>
        public void Draw(GameTime gametime)
        {
            // With nothing queued, Draw returns early; the counters are already 0.
            if (PrimitiveCount == 0)
                return;
            for (int pcount = 0; pcount < PrimitiveCount; pcount++)
            {
                Frame[] frameList = DrawList[pcount].CurrentFrame;

                if (frameList != null)
                {
                    foreach (Frame frame in frameList)
                    {
                        switch (frame.Type)
                        {
                            case FrameType.Parts:
                                {
                                    // This continue moves the foreach on to the next frame. Parts
                                    // past the buffer's capacity are dropped, while particle
                                    // frames can still be queued.
                                    if (PartsCount >= InstanceBuffer.Length)
                                        continue;
                                    PartsFrame partsframe = (PartsFrame)frame;
                                    // Example: a part at (10, 0, 0) with angle 0.5 on an effect at
                                    // (100, 50, 0) with angle 1 gives PTV0 = (110, 50, 0, 1.5).
                                    Vector4 ptv0 = new Vector4(partsframe.Position +
                                        DrawList[pcount].Position, partsframe.Angle + DrawList[pcount].Angle);
                                    InstanceBuffer[PartsCount].PTV0 = ptv0;
                                    // The part's scale is per axis but the effect's scale is a
                                    // single factor. For example, part scale (2, 1) with effect
                                    // scale 0.5 gives (1, 0.5).
                                    Vector4 ptv1 = new Vector4(partsframe.Parts.Origin.X, partsframe.Parts.Origin.Y,
                                        partsframe.Scale.X * DrawList[pcount].Scale, partsframe.Scale.Y * DrawList[pcount].Scale);
                                    InstanceBuffer[PartsCount].PTV1 = ptv1;
                                    Vector4 ptv2 = new Vector4(partsframe.Parts.X, partsframe.Parts.Y,
                                        partsframe.Parts.Width, partsframe.Parts.Height);
                                    InstanceBuffer[PartsCount].PTV2 = ptv2;
                                    // Every part record gets black as its vertex color.
                                    InstanceBuffer[PartsCount].Color = Color.Black;
                                    PartsCount++;
                                }
                                break;
                            case FrameType.Particle:
                                {
                                    if (ParticleCount >= ParticleList.Length)
                                        continue;
                                    ParticleFrame particleframe = (ParticleFrame)frame;
                                    // Particle_Parameters is a struct, so this is a copy, and the
                                    // adjustments below leave the frame's own data unchanged.
                                    ParticleList[ParticleCount] = particleframe.Particle;
                                    ParticleList[ParticleCount].position += DrawList[pcount].Position;
                                    // Only the Y component of the angle range takes the effect's
                                    // angle; the X component is left as stored.
                                    ParticleList[ParticleCount].anglemin.Y += DrawList[pcount].Angle;
                                    ParticleList[ParticleCount].anglemax.Y += DrawList[pcount].Angle;
                                    ParticleList[ParticleCount].scale *= DrawList[pcount].Scale;
                                    ParticleCount++;
                                }
                                break;
                        }
                    }
                }
            }

            if (PartsCount > 0)
            {
                // インスタンスバッファの書き込み
                vertexBuffer1.SetData<VERTEXBUFFER1>(InstanceBuffer);

                // 描画(メッシュ)
                device.VertexDeclaration = SpriteVertexDeclaration;

                device.Vertices[0].SetSource(vertexBuffer1, 0, SpriteVertexStride);

                //エフェクト
                effect.CurrentTechnique = Technique_Draw;
                effect.Begin();
                for (int pass = 0; pass < effect.CurrentTechnique.Passes.Count; pass++)
                {
                    //パス
                    EffectPass ep = effect.CurrentTechnique.Passes[pass];
                    ep.Begin();
                    // Requests 2 × PartsCount triangles, starting at vertex 0, for each pass of
                    // the technique.
                    device.DrawPrimitives(PrimitiveType.TriangleList, 0, 2 * PartsCount);
                    ep.End();
                }
                effect.End();
            }

            {
                for (int pcount = 0; pcount < ParticleCount; pcount++)
                {
                    // Particles are emitted after the part draw, with each queued record passed by
                    // reference.
                    Particle.Emit(ref ParticleList[pcount]);
                }

                // プリミティブを消去
                PrimitiveCount = 0;
                // The counters are reset on every Draw that had work, so the next frame starts
                // with an empty queue.
                ParticleCount = 0;
                PartsCount = 0;

            }
        }

        #endregion
    }
}
