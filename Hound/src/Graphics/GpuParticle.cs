/*
 * A GPU particle system that keeps each particle's state in one texel of three 256x256 HalfVector4
 * render targets, with each of the three held as a ring of three buffers. Emit only fills a CPU
 * array with point vertices, each aimed at the next free texel. Update then runs the OP technique
 * over a full-screen quad, which reads the previous buffer set and writes the next one, and draws
 * the queued points with EMIT into those same targets before emptying the queue. Draw reads the
 * newest set with DRAWPARTICLES. LoadContent must run first, and Texture must be set before Draw
 * or the parameter-based Emit, which both throw without it.
 */
using System; 
using Microsoft.Xna.Framework; 
using Microsoft.Xna.Framework.Audio; 
using Microsoft.Xna.Framework.Content; 
using Microsoft.Xna.Framework.Graphics; 
using Microsoft.Xna.Framework.Graphics.PackedVector; 
using Microsoft.Xna.Framework.Input; 
using Microsoft.Xna.Framework.Media; 

namespace Hound.Graphics
{
	/// <summary>
	/// パーティクル
	/// </summary>
	/// <param name="Position">パーティクル座標</param>
	/// <param name="PTV0">ライフ他</param>
	/// <param name="PTV1">速度ベクトル他</param>
	/// <param name="PTV2">カット位置情報他</param>
	public class GpuParticle : DrawableGameComponent
	{

		/// <summary>
		/// Field order must match VERTEX_DECLEMITTER: Position at offset 0 and PTV0, PTV1 and PTV2
		/// at offsets 8, 24 and 40, for a 56-byte stride, because SetData copies this struct's
		/// bytes straight into the vertex buffer.
		/// </summary>
		struct EmVertex
		{
			/// <summary>
			/// Centre of the destination texel in parameter-texture coordinates, copied from
			/// m_EmVBPos.
			/// </summary>
			public Vector2 Position;
			/// <summary>
			/// xyz is the emit position and w is the life value.
			/// </summary>
			public Vector4 PTV0;
			/// <summary>
			/// xyz is the rotated velocity and w is a rotation angle in radians, or 0.
			/// </summary>
			public Vector4 PTV1;
			/// <summary>
			/// Cut origin (tu, tv) and cut size, each as a fraction of the texture width or height,
			/// then scale.
			/// </summary>
			public Vector4 PTV2;
		}
		// エミット最大数
		private const int Emitmax = 2048;

		// パーティクルパラメータ情報
		private const int m_ParamWidth = 256;
		/// <summary>
		/// 256 x 256 gives 65536 particle slots, one texel each.
		/// </summary>
		private const int m_ParamHeight = 256;

		// パーティクル位置更新バッファ
		private const uint m_PTVNCnt = 3;
		/// <summary>
		/// The first index selects the state texture (PTV0 to PTV2, bound as render targets 0 to
		/// 2). The second selects the buffer in the flip ring.
		/// </summary>
		private RenderTarget2D[,] m_pPTV = new RenderTarget2D[m_PTVNCnt, m_PTVFCnt];

		// パーティクル色情報
		private Texture2D m_pPTC;

		// パーティクル位置更新バッファのフリップ番号
		private uint m_PTVFlip;
		/// <summary>
		/// Update reads ring slot m_PTVFlip and writes slot (m_PTVFlip + 1) % 3. A target is never
		/// read while it is bound for writing.
		/// </summary>
		private const uint m_PTVFCnt = 3;

		// エミットバッファ
		private VertexDeclaration m_pEmVBDecl;
		private int m_EmVBStride;
		/// <summary>
		/// Capacity of the per-Update emit queue, taken from the constructor's emitmax.
		/// </summary>
		private int m_EmVBCountMax;
		private Vector2 m_EmVBPosMax;
		/// <summary>
		/// The emit buffers rotate only on Updates that actually draw emitted points.
		/// </summary>
		private VertexBuffer[] m_pEmVB = new VertexBuffer[m_EmVBFCnt];
		private uint m_EmVBFlip;
		private const uint m_EmVBFCnt = 3;
		private int m_EmVBCount;		// 発生したエミット数[カウント]
		/// <summary>
		/// The texel cursor persists across frames, so slots are reused round-robin. After 65536
		/// emits it returns to texel (0,0) and overwrites the oldest slot.
		/// </summary>
		private Vector2 m_EmVBPos;		// EmVBの位置指定用
		/// <summary>
		/// CPU staging array. All of it is uploaded each time, but only the first m_EmVBCount
		/// entries are drawn.
		/// </summary>
		private EmVertex[] m_pEmVBLocked;
		private int m_pEmVBIndex;

		// オペレータ描画用のフルスクリーンクアッドの頂点宣言
		private VertexDeclaration m_pOpVBDecl;
		private int m_OpVBStride;
		/// <summary>
		/// Four corners drawn as a two-triangle strip covering the viewport.
		/// </summary>
		private VertexBuffer m_pOpVB;



		// パーティクル描画用ベースポイント頂点バッファ
		private VertexDeclaration m_pVBDecl;
		private int m_VB0Stride;
		private int m_VB0Count;
		/// <summary>
		/// Stream 0 holds one vertex per texel, at that texel's centre.
		/// </summary>
		private VertexBuffer m_pVB0;
		private int m_VB1Stride;
		/// <summary>
		/// Stream 1 holds the four corners of a unit quad.
		/// </summary>
		private VertexBuffer m_pVB1;

		private GraphicsDevice device;

		private ContentManager content;

		// エフェクトファイル
		private Effect m_pFX;

		// テクニック
		private EffectTechnique Technique_VIEWPARAMTEX;
		private EffectTechnique Technique_DRAWPARTICLES;
		private EffectTechnique Technique_OP;
		private EffectTechnique Technique_EMIT;

		// ハンドル
		private EffectParameter Parameter_TEX;
		private EffectParameter Parameter_PTV0;
		private EffectParameter Parameter_PTV1;
		private EffectParameter Parameter_PTV2;
		private EffectParameter Parameter_PTC;
		private EffectParameter Parameter_ProjTM;
		private EffectParameter Parameter_ViewTM;

		// 初回フラグ
		private bool initflag;

		// エミット最大数（指定値）
		private int emitmax;

		// 初期化
		public GpuParticle(Game game, int emitmax) : base(game)
		{
			this.emitmax = emitmax;
		}

		protected override void LoadContent()
		{
			// All GPU resources are created here. View, Projection, Update and Draw depend on the
			// handles fetched below.
			device = Game.GraphicsDevice;

			content = new ContentManager(Game.Services);
			content.RootDirectory = "Content";

			MultiSampleType multisampletype = device.DepthStencilBuffer.MultiSampleType;

			// エフェクトファイルを作る
			m_pFX = content.Load<Effect>("fx/gpuparticle_xdk");

			// カラーテクスチャはヌルでＯＫ
			m_pPTC = null;

			// 位置更新用レンダリングターゲットサーフェイスを作る
			for (int n = 0; n != m_PTVNCnt; n++)
			{
				for (int f = 0; f != m_PTVFCnt; f++)
				{
					// 16-bit float channels hold the fractional particle state, with a single mip
					// level.
					m_pPTV[n, f] = new RenderTarget2D(device, m_ParamWidth, m_ParamHeight, 1, SurfaceFormat.HalfVector4);
				}
			}
			m_PTVFlip = 0;

			// エミットバッファを作る
			VertexElement[] VERTEX_DECLEMITTER = new VertexElement[]{
				new VertexElement(0, 0,  VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.Position, 0),
				new VertexElement(0, 8,  VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
				new VertexElement(0, 24, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1),
				new VertexElement(0, 40, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 2),
			};
			m_pEmVBDecl = new VertexDeclaration(device, VERTEX_DECLEMITTER);
			// 56 bytes, matching the EmVertex layout.
			m_EmVBStride = m_pEmVBDecl.GetVertexStrideSize(0);
			m_EmVBCountMax = emitmax;
			// Any threshold between the last texel centre (255.5/256 ≈ 0.99805) and 1 wraps the
			// cursor right after the last column or row.
			m_EmVBPosMax = new Vector2(0.99902344f, 0.99902344f);
			for (int n = 0; n != m_EmVBFCnt; n++)
			{
				m_pEmVB[n] = new VertexBuffer(device, m_EmVBStride * m_EmVBCountMax, BufferUsage.None);
			}
			m_EmVBFlip = 0;
			m_EmVBCount = 0;
			// Centre of texel (0,0): 0.5/256 = 0.001953125.
			m_EmVBPos = new Vector2(0.5f / m_ParamWidth, 0.5f / m_ParamHeight);
			m_pEmVBLocked = new EmVertex[m_EmVBCountMax];
			m_pEmVBIndex = 0;

			// フルスクリーンク
			// アッドの頂点バッファを作る
			VertexElement[] VERTEX_DECLOP = new VertexElement[]{
				new VertexElement(0, 0, VertexElementFormat.HalfVector2, VertexElementMethod.Default, VertexElementUsage.Position, 0),
			};
			m_pOpVBDecl = new VertexDeclaration(device, VERTEX_DECLOP);
			m_OpVBStride = m_pOpVBDecl.GetVertexStrideSize(0);
			m_pOpVB = new VertexBuffer(device, m_OpVBStride * 4, BufferUsage.None);
			HalfVector2[] windex = new HalfVector2[]{
				new HalfVector2(0.0f, 0.0f),
				new HalfVector2(0.0f, 1.0f),
				new HalfVector2(1.0f, 0.0f),
				new HalfVector2(1.0f, 1.0f),
			};
			m_pOpVB.SetData(windex);

			// パーティクル描画用頂点バッファを作る
			VertexElement[] VERTEX_DECLVB = new VertexElement[]{
				new VertexElement(0, 0, VertexElementFormat.HalfVector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 0),
				new VertexElement(1, 0, VertexElementFormat.HalfVector2, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1),
			};
			m_pVBDecl = new VertexDeclaration(device, VERTEX_DECLVB);
			m_VB0Stride = m_pVBDecl.GetVertexStrideSize(0);
			m_VB0Count = m_ParamWidth * m_ParamHeight;
			m_pVB0 = new VertexBuffer(device, m_VB0Stride * m_VB0Count, BufferUsage.None);
			HalfVector2[] windex0 = new HalfVector2[m_VB0Count];
			for (int j = 0; j != m_ParamHeight; j++)
			{
				for (int i = 0; i != m_ParamWidth; i++)
				{
					// For example, i=0, j=0 gives (0.5/256, 0.5/256), and i=255 gives 255.5/256 on
					// x.
					windex0[j * m_ParamWidth + i] = new HalfVector2((i + 0.5f) / m_ParamWidth, (j + 0.5f) / m_ParamHeight);
				}
			}
			m_pVB0.SetData(windex0);

			// Stream 1 also holds a single HalfVector2, so stream 0's 4-byte stride fits it too.
			m_VB1Stride = m_pVBDecl.GetVertexStrideSize(0);
			m_pVB1 = new VertexBuffer(device, m_VB1Stride * 4, BufferUsage.None);
			// The corners run around the quad's perimeter, unlike the strip order of the
			// full-screen quad.
			HalfVector2[] windex1 = new HalfVector2[]{
				new HalfVector2(0.0f, 0.0f),
				new HalfVector2(0.0f, 1.0f),
				new HalfVector2(1.0f, 1.0f),
				new HalfVector2(1.0f, 0.0f),
			};
			m_pVB1.SetData(windex1);

			// テクニックを取得
			Technique_VIEWPARAMTEX = m_pFX.Techniques["VIEWPARAMTEX"];
			Technique_EMIT = m_pFX.Techniques["EMIT"];
			Technique_OP = m_pFX.Techniques["OP"];
			Technique_DRAWPARTICLES = m_pFX.Techniques["DRAWPARTICLES"];

			// ハンドルを取得
			Parameter_TEX = m_pFX.Parameters["Tex"];
			Parameter_PTV0 = m_pFX.Parameters["PTV0"];
			Parameter_PTV1 = m_pFX.Parameters["PTV1"];
			Parameter_PTV2 = m_pFX.Parameters["PTV2"];
			Parameter_PTC = m_pFX.Parameters["PTC"];
			Parameter_ProjTM = m_pFX.Parameters["ProjTM"];
			Parameter_ViewTM = m_pFX.Parameters["ViewTM"];
			base.LoadContent();
		}

		// ビュー行列
		public Matrix View
		{
			set
			{
				// Valid only after LoadContent, because the parameter handle is fetched there.
				Parameter_ViewTM.SetValue(value);
			}
		}

		// プロジェクション行列
		public Matrix Projection
		{
			set
			{
				Parameter_ProjTM.SetValue(value);
			}
		}

		// テクスチャ
		public Texture2D Texture
		{
			get
			{
				return m_pTex;
			}
			set
			{
				m_pTex = value;
			}
		}

		// リソースを開放
		protected override void UnloadContent()
		{
			// パーティクル描画用頂点バッファを削除
			m_pVB1.Dispose();
			m_pVB0.Dispose();
			m_pVBDecl.Dispose();

			// フルスクリーンクアッドの頂点を削除
			m_pOpVB.Dispose();
			m_pOpVBDecl.Dispose();

			// エミットバッファを削除
			for (int n = 0; n != m_pEmVB.Length; n++)
			{
				m_pEmVB[n].Dispose();
				m_pEmVB[n] = null;
			}
			m_pEmVBDecl.Dispose();

			// パーティクル位置更新用バッファを削除
			for (int n = 0; n != m_PTVNCnt; n++)
			{
				for (int f = 0; f != m_PTVFCnt; f++)
				{
					m_pPTV[n, f].Dispose();
				}
			}

			// リソースを削除
			if (m_pPTC != null)
			{
				m_pPTC.Dispose();
				m_pPTC = null;
			}
			if (m_pFX != null)
			{
				m_pFX.Dispose();
				m_pFX = null;
			}

			if (content != null)
			{
				content.Unload();
				content.Dispose();
				content = null;
			}
			base.UnloadContent();
		}

		private Texture2D m_pTex;

		private Random rand = new Random();

		// 座標更新
		public override void Update(GameTime gametime)
		{
			// The passes below render into 256x256 targets. The screen depth buffer is set aside
			// and restored at the end.
			DepthStencilBuffer old = device.DepthStencilBuffer;
			device.DepthStencilBuffer = null;

			// パーティクル位置更新バッファの初期化
			// フレーム描画開始時
			if (!initflag)
			{
				// On the first Update, all nine targets are cleared to zero, so unused slots start
				// with all-zero state.
				for (int n = 0; n != m_PTVNCnt; n++)
				{
					for (int f = 0; f != m_PTVFCnt; f++)
					{
						device.SetRenderTarget(0, m_pPTV[n, f]);
						device.Clear(new Color(0, 0, 0, 0));
					}
				}
				device.SetRenderTarget(0, null);
				initflag = true;
			}

			// 現在のビューポートを保存
			Viewport oldviewport = device.Viewport;
			// A viewport the size of the parameter texture maps each pixel to exactly one particle
			// slot.
			Viewport viewport = new Viewport();
			viewport.X = 0;
			viewport.Y = 0;
			viewport.Width = m_ParamWidth;
			viewport.Height = m_ParamHeight;
			viewport.MinDepth = 0.0f;
			viewport.MaxDepth = 1.0f;
			device.Viewport = viewport;

			// 現在の位置を一つ進める
			uint Flip = m_PTVFlip;
			// For example, a Flip of 2 makes NextFlip 0.
			m_PTVFlip = (m_PTVFlip + 1) % m_PTVFCnt;
			uint NextFlip = m_PTVFlip;

			// ターゲットを切り替え
			device.SetRenderTarget(0, m_pPTV[0, NextFlip]);
			device.SetRenderTarget(1, m_pPTV[1, NextFlip]);
			device.SetRenderTarget(2, m_pPTV[2, NextFlip]);

			// オペレータテクニックでフルスクリーンクアッドをレンダリング
			m_pFX.CurrentTechnique = Technique_OP;

			// パラメータを更新
			Parameter_PTV0.SetValue(m_pPTV[0, Flip].GetTexture());
			Parameter_PTV1.SetValue(m_pPTV[1, Flip].GetTexture());
			Parameter_PTV2.SetValue(m_pPTV[2, Flip].GetTexture());
			Parameter_PTC.SetValue(m_pPTC);

			// パーティクル位置更新
			RenderOp();
			
			// エミット設定をステートに変換
			if (m_EmVBCount != 0)
			{
				// Uploaded now rather than in Emit, so a frame's emits reach the GPU in a single
				// batch.
				m_pEmVB[m_EmVBFlip].SetData(m_pEmVBLocked);

				// テクスチャ位置を更新
				m_pFX.CurrentTechnique = Technique_EMIT;

				// 発生する反映X1つの厳点を作る（Emitで指定した分）
				device.VertexDeclaration = m_pEmVBDecl;
				device.Vertices[0].SetSource(m_pEmVB[m_EmVBFlip], 0, m_EmVBStride);

				// 開始
				m_pFX.Begin();
				for (int i = 0; i < m_pFX.CurrentTechnique.Passes.Count; ++i)
				{
					EffectPass pass = m_pFX.CurrentTechnique.Passes[i];
					pass.Begin();

					// バーテックスバッファを描画
					device.DrawPrimitives(PrimitiveType.PointList, 0, m_EmVBCount);

					pass.End();
				}

				// 終了
				m_pFX.End();

				// Clearing the count and index together empties the queue for the next frame's
				// Emit calls.
				m_EmVBFlip = (m_EmVBFlip + 1) % m_EmVBFCnt;
				m_EmVBCount = 0;
				m_pEmVBIndex = 0;
			}



			// 元のレンダリングターゲットに戻す
			device.SetRenderTarget(0, null);
			device.SetRenderTarget(1, null);
			device.SetRenderTarget(2, null);

			// 元のビューポートに戻す
			device.Viewport = oldviewport;

			device.DepthStencilBuffer = old;
		}

		// パーティクル描画
		public override void Draw(GameTime gametime)
		{
			// テクスチャが指定されていない場合は実行しない
			if (m_pTex == null)
			{
				throw new InvalidOperationException("パーティクルテクスチャが指定されていません。");
			}

			// パーティクル描画テクニックに切り替え
			m_pFX.CurrentTechnique = Technique_DRAWPARTICLES;

			// パラメータを更新
			Parameter_TEX.SetValue(m_pTex);
			// After Update, m_PTVFlip names the set that was just written.
			Parameter_PTV0.SetValue(m_pPTV[0, m_PTVFlip].GetTexture());
			Parameter_PTV1.SetValue(m_pPTV[1, m_PTVFlip].GetTexture());
			Parameter_PTV2.SetValue(m_pPTV[2, m_PTVFlip].GetTexture());
			Parameter_PTC.SetValue(m_pPTC);

			// パーティクル描画
			device.VertexDeclaration = m_pVBDecl;
			device.Vertices[0].SetSource(m_pVB0, 0, m_VB0Stride);
			device.Vertices[1].SetSource(m_pVB1, 0, m_VB1Stride);
			// 開始
			m_pFX.Begin();
			for (int i = 0; i < m_pFX.CurrentTechnique.Passes.Count; ++i)
			{
				EffectPass pass = m_pFX.CurrentTechnique.Passes[i];
				pass.Begin();

				// 131072 is two triangles for each of the 65536 texels.
				device.DrawPrimitives(PrimitiveType.TriangleList, 0, 131072);

				pass.End();
			}

			// 終了
			m_pFX.End();
		}

		// フルスクリーンクアッドを描画
		private void RenderOp()
		{
			// Draws with whatever technique and parameters the caller has already set on m_pFX.
			device.VertexDeclaration = m_pOpVBDecl;
			device.Vertices[0].SetSource(m_pOpVB, 0, m_OpVBStride);
			// 開始
			m_pFX.Begin();
			for (int i = 0; i < m_pFX.CurrentTechnique.Passes.Count; ++i)
			{
				EffectPass pass = m_pFX.CurrentTechnique.Passes[i];
				pass.Begin();

				device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);

				pass.End();
			}
			// 終了
			m_pFX.End();
		}

		// パーティクル生成
		public void Emit(ref Particle_Parameters param)
		{
			// テクスチャが指定されていない場合は実行しない
			if (m_pTex == null)
			{
				throw new InvalidOperationException("パーティクルテクスチャが指定されていません。");
			}

			// カットテクスチャ座標
			float tu = param.cut.X / m_pTex.Width;
			float tv = param.cut.Y / m_pTex.Height;
			float cutsize = param.cutsize / m_pTex.Width;

			// 作れるだけ作る
			for (int i = 0; i != param.count; i++)
			{
				// emitmax個以上にはならない
				if (m_EmVBCountMax <= m_EmVBCount)
				{
					// Once the queue is full, the remaining count is dropped silently, whereas the
					// other overload throws.
					return;
				}
				m_EmVBCount++;

				// 座標は累積
				m_pEmVBLocked[m_pEmVBIndex].Position = m_EmVBPos;

				// ライフ時間
				m_pEmVBLocked[m_pEmVBIndex].PTV0 = new Vector4(
					param.position,
					param.life);

				// ランダム角度交換行列
				Matrix randomANGLE;
				{
					// 向きに影響する
					// X軸回転
					float angX = param.anglemin.X + (param.anglemax.X - param.anglemin.X) * (float)rand.NextDouble();
					// A uniform angle in radians between anglemin.X and anglemax.X. If min equals
					// max, the result is fixed.
					Matrix matrixX = Matrix.CreateRotationX(angX);
					// Y軸回転
					float angY = param.anglemin.Y + (param.anglemax.Y - param.anglemin.Y) * (float)rand.NextDouble();
					Matrix matrixY = Matrix.CreateRotationY(angY);

					// 乱数による回転を最後にかけておく
					Matrix.Multiply(ref matrixX, ref matrixY, out randomANGLE);
				}

				// 上向きベクトルを定義
				Vector3 velocity = new Vector3(
					0,
					param.speedmin + (param.speedmax - param.speedmin) * (float)rand.NextDouble(),
					0
				);

				// A random spin in [0, 2π) when randomrot is set, otherwise none.
				float rotmax;
				if (param.randomrot)
					rotmax = MathHelper.ToRadians(360f) * (float)rand.NextDouble();
				else
					rotmax = 0f;

				// The upward speed vector is turned by the random rotation, so the direction
				// depends on both angles.
				Vector4 PTV1 = new Vector4(Vector3.TransformNormal(velocity, randomANGLE), rotmax);
				m_pEmVBLocked[m_pEmVBIndex].PTV1 = PTV1;

				m_pEmVBLocked[m_pEmVBIndex].PTV2 = new Vector4(tu, tv, cutsize, param.scale);
				m_pEmVBIndex++;
				// Advances one texel. For example, x = 255.5/256 becomes 256.5/256, which exceeds
				// the threshold, so x wraps to 0.5/256 and y moves down a row. After row 255, y
				// wraps back to row 0.
				m_EmVBPos.X += (1.0f / m_ParamWidth);
				if (m_EmVBPosMax.X < m_EmVBPos.X)
				{
					m_EmVBPos.X = 0.5f / m_ParamWidth; m_EmVBPos.Y += (1.0f / m_ParamHeight);
					if (m_EmVBPosMax.Y < m_EmVBPos.Y)
					{
						m_EmVBPos.Y = 0.5f / m_ParamHeight;
					}
				}
			}
		}

		/// <summary>
		/// A fixed-parameter overload that does not check Texture. It uses life 5, angles from 0 to
		/// 90 degrees, and a speed that is always 1, because the random term is multiplied by 0.
		/// </summary>
		public void Emit(ref Vector3 pos, uint Count)
		{
			// 作れるだけ作る
			for (int i = 0; i != Count; i++)
			{
				// emitmax個以上にはならない
				if (m_EmVBCountMax <= m_EmVBCount)
				{
					// Unlike the other overload, overflow here throws, and the particles already
					// queued in this call stay queued.
					throw new Exception("EmitterOverflow\n");
				}
				m_EmVBCount++;

				// 座標は累積
				m_pEmVBLocked[m_pEmVBIndex].Position = m_EmVBPos;

				// ライフ時間
				m_pEmVBLocked[m_pEmVBIndex].PTV0 = new Vector4(pos.X, pos.Y, pos.Z, 5f);

				// ランダム角度交換行列
				Matrix randomANGLE;
				{
					// 向きに影響する
					// X軸回転
					float angX = 0 + MathHelper.ToRadians(90) * (float)rand.NextDouble();
					Matrix matrixX = Matrix.CreateRotationX(angX);
					// Y軸回転
					float angY = 0 + MathHelper.ToRadians(90) * (float)rand.NextDouble();
					Matrix matrixY = Matrix.CreateRotationY(angY);

					// 乱数による回転を最後にかけておく
					Matrix.Multiply(ref matrixX, ref matrixY, out randomANGLE);
				}

				// 上向きベクトルを定義
				Vector3 velocity = new Vector3(
					0,
					1.0f + 0.0f * (float)rand.NextDouble(),
					0
				);

				Vector4 PTV1 = new Vector4(Vector3.TransformNormal(velocity, randomANGLE), 0f);
				m_pEmVBLocked[m_pEmVBIndex].PTV1 = PTV1;

				// A fixed cut origin, cut size and scale.
				m_pEmVBLocked[m_pEmVBIndex].PTV2 = new Vector4(0, 0.125f, 0.125f, 3f);
				m_pEmVBIndex++;
				m_EmVBPos.X += (1.0f / m_ParamWidth);
				if (m_EmVBPosMax.X < m_EmVBPos.X)
				{
					m_EmVBPos.X = 0.5f / m_ParamWidth; m_EmVBPos.Y += (1.0f / m_ParamHeight);
					if (m_EmVBPosMax.Y < m_EmVBPos.Y)
					{
						m_EmVBPos.Y = 0.5f / m_ParamHeight;
					}
				}
			}
		}

		// パラメータテクスチャをデバッグ表示
		public void RenderParamTex()
		{
			// Switch to debug render technique for full screen quad.
			m_pFX.CurrentTechnique = Technique_VIEWPARAMTEX;

			// Update debug render values.
			Vector4 paramTexPos = new Vector4(0.75f, 0f, 0.25f, 0.25f);
			// Three 0.25-sized tiles are placed at x = 0.75, with only the second component
			// changing (0, 0.25, 0.5). The parameter is looked up by name on each call.
			m_pFX.Parameters["ViewParamTexPos"].SetValue(paramTexPos);
			// Each state texture in turn is bound through the PTV0 parameter, which VIEWPARAMTEX
			// displays.
			Parameter_PTV0.SetValue(m_pPTV[0, m_PTVFlip].GetTexture());

			// Batch.
			RenderOp();

			// Update debug render values.
			paramTexPos = new Vector4(0.75f, 0.25f, 0.25f, 0.25f);
			m_pFX.Parameters["ViewParamTexPos"].SetValue(paramTexPos);
			Parameter_PTV0.SetValue(m_pPTV[1, m_PTVFlip].GetTexture());

			// Batch.
			RenderOp();

			// Update debug render values.
			paramTexPos = new Vector4(0.75f, 0.5f, 0.25f, 0.25f);
			m_pFX.Parameters["ViewParamTexPos"].SetValue(paramTexPos);
			Parameter_PTV0.SetValue(m_pPTV[2, m_PTVFlip].GetTexture());

			// Batch.
			RenderOp();
		}
	}
}
