/*
 * Draws the child components into an off-screen target, builds a glow from that image and
 * composites the result to the back buffer. Draw wraps the children's drawing in Begin and End.
 * Begin points the device at the full-size target. End copies that image down a chain of targets,
 * each half the size of the one before, then blurs each smaller level horizontally and then
 * vertically, and finally combines all six levels into one image. The render targets, the
 * unit-square vertex buffer, the effect and the Param table are shared by every step, so
 * LoadContent has to run before the first Draw.
 */
#region Using Statements
using System;
using Microsoft.Xna.Framework;
using Hound.Utility;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;
#endregion

namespace Hound.Graphics
{
    /// <summary>
    /// Fx/MGF_xdk.fx による擬似グロー効果
    /// </summary>
    public class MGF : HierarchicalDrawableComponent
    {
        #region Field & Property

        /// <summary>
        /// Number of levels. Level i is the viewport size shifted right by i, so six levels run
        /// from full size down to one thirty-second of it.
        /// </summary>
        private const int mgflv = 6;
        /// <summary>
        /// Set by the first Begin after it has cleared every level once, and never reset
        /// afterwards.
        /// </summary>
        private bool initflag = false;
        private GraphicsDevice device;
        private ContentManager content;
        /// <summary>
        /// One render target per level. Index 0 receives the scene; indices 1 to 5 hold the
        /// downsampled and blurred copies.
        /// </summary>
        RenderTarget2D[] m_pEDR = new RenderTarget2D[mgflv];                                        // Effect Drawing Rendertarget


        #region Effect
        private Effect m_pFX;
        /// <summary>
        /// Blur taps stored as (x offset, y offset, weight) and filled by ApplyPass. The 23 entries
        /// exactly fit the 2*12-1 taps that End requests, so a sample count above 12 would not fit.
        /// </summary>
        Vector3[] Param = new Vector3[23];
        private VertexDeclaration m_pVBDecl;
        private int m_VBStride;
        private VertexBuffer m_pVB;

        EffectTechnique Technique_TECH_Copy;                                                       // 特定の効果を持たないコピー用
        EffectTechnique Technique_TECH_Combine;                                                    // 擬似グローテクスチャの各解像度のものを合成
        EffectTechnique Technique_TECH_Gauss;                                                      // ガウスブラーを行う

        EffectParameter Parameter_PosAddMul;                                                        // 送信されているストリームの補正パラメータ
        EffectParameter Parameter_Tex;                                                              // 処理するテクスチャ
        EffectParameter Parameter_Tex1;                                                             // テクスチャ1
        EffectParameter Parameter_Tex2;                                                             // テクスチャ2
        EffectParameter Parameter_Tex3;                                                             // テクスチャ3
        EffectParameter Parameter_Tex4;                                                             // テクスチャ4
        EffectParameter Parameter_Tex5;                                                             // テクスチャ5
        EffectParameter Parameter_Gauss_Count;                                                      // ガウスブラーのサンプリングの数
        EffectParameter Parameter_Gauss_Param;                                                      // ガウスブラーの各パラメータ
        #endregion

        /// <summary>
        /// 加算光ブースト
        /// </summary>
        public float BoostLevel
        {
            get
            {
                return boostLevel;
            }
            set
            {
                boostLevel = value;
            }
        }

        /// <summary>
        /// Default 0.5. ApplyPass scales the blur weights so they sum to this value, so at the
        /// default each blurred level carries half the brightness of its source.
        /// </summary>
        private float boostLevel = 0.5f;

        /// <summary>
        /// MGFの有効化。独自の標準描画とフィルターを無効化する。
        /// </summary>
        public bool IsMGFEnable
        {
            get;
            set;
        }
        #endregion Field & Property

        #region Method

        public MGF(Game game)
            : base(game)
        {
            // MGFはデフォルトで有効。標準描画とポストプロセスをオーバーライドする好都合のコンポーネント
            IsMGFEnable = true;
        }

        #region Load & Dispose
        protected override void LoadContent()
        {
            // The private ContentManager means Dispose unloads only what this component loaded.
            device = GraphicsDevice;
            content = new ContentManager(Game.Services);
            content.RootDirectory = "Content";

            m_pFX = content.Load<Effect>(@"fx/MGF_xdk");
            
            {
                int w, h;
                MultiSampleType ms;
                w = device.Viewport.Width;
                h = device.Viewport.Height;
                // The targets take the depth-stencil buffer's multisample type, so that buffer
                // stays usable while Begin clears and draws into level 0.
                ms = device.DepthStencilBuffer.MultiSampleType;
                
                for (int i = 0; i != mgflv; ++i)
                {
                    // Example for a 1280x720 viewport: 1280x720, 640x360, 320x180, 160x90, 80x45
                    // and 40x22, since 720>>5 truncates 22.5 to 22.
                    m_pEDR[i] = new RenderTarget2D(device, w >> i, h >> i, 1, SurfaceFormat.Color, ms, 0);
                }
                device.SetRenderTarget(0, null);
            }

            {
                // One Vector2 position per vertex, so the stride is 8 bytes and the buffer holds
                // 32.
                VertexElement[] declU = 
	            {    
		            new VertexElement( 0, 0, VertexElementFormat.Vector2, VertexElementMethod.Default, VertexElementUsage.Position, 0 ),
	            };
                m_pVBDecl = new VertexDeclaration(device, declU);

                m_VBStride = m_pVBDecl.GetVertexStrideSize(0);
                m_pVB = new VertexBuffer(device, m_VBStride * 4, BufferUsage.None);
                // Corners of the unit square in strip order. RenderFilter draws them as two
                // triangles covering the whole quad, and PosAddMul supplies the values for placing
                // it.
                Vector2[] pVB = new Vector2[]
		        {
			        new Vector2( 0, 0 ),
			        new Vector2( 1, 0 ),
			        new Vector2( 0, 1 ),
			        new Vector2( 1, 1 ),
		        };
                m_pVB.SetData(pVB);
            }

            //param
            for (int i = 0; i < 23; ++i)
            {
                Param[i] = new Vector3();
            }

            // The technique and parameter handles are looked up once here and reused every frame
            // by End and ApplyPass.
            Technique_TECH_Copy = m_pFX.Techniques["TECH_Copy"];
            Technique_TECH_Combine = m_pFX.Techniques["TECH_Combine"];
            Technique_TECH_Gauss = m_pFX.Techniques["TECH_Gauss"];

            Parameter_PosAddMul = m_pFX.Parameters["PosAddMul"];
            Parameter_Tex = m_pFX.Parameters["Tex"];
            Parameter_Tex1 = m_pFX.Parameters["Tex1"];
            Parameter_Tex2 = m_pFX.Parameters["Tex2"];
            Parameter_Tex3 = m_pFX.Parameters["Tex3"];
            Parameter_Tex4 = m_pFX.Parameters["Tex4"];
            Parameter_Tex5 = m_pFX.Parameters["Tex5"];

            Parameter_Gauss_Count = m_pFX.Parameters["Gauss_Count"];
            Parameter_Gauss_Param = m_pFX.Parameters["Gauss_Param"];

            base.LoadContent();
        }

        protected override void Dispose(bool disposing)
        {
            // Each resource is disposed and its field nulled, so a second Dispose call skips
            // whatever is already released.
            if (m_pVBDecl != null)
            {
                m_pVBDecl.Dispose();
                m_pVBDecl = null;
            }
            if (m_pVB != null)
            {
                m_pVB.Dispose();
                m_pVB = null;
            }

            for (int i = 0; i != mgflv; ++i)
            {
                if (m_pEDR[i] != null) { m_pEDR[i].Dispose(); }
                m_pEDR[i] = null;
            }

            if (m_pFX != null)
            {
                m_pFX.Dispose();
                m_pFX = null;
            }
            if (content != null)
            {
                // Unload releases the assets this manager loaded before the manager itself is
                // disposed.
                content.Unload();
                content.Dispose();
                content = null;
            }

            base.Dispose(disposing);
        }

        #endregion Load & Dispose

        /// <summary>
        /// 子で独自の描画を開始
        /// </summary>
        public override void Draw(GameTime gameTime)
        {
            // 通常の描画
            if (!IsMGFEnable)
            {
                // With the glow off, the children draw straight into whatever target is current
                // and no post-processing runs.
                base.Draw(gameTime);
                return;
            }

            // The children draw between Begin and End, so their output lands in level 0 and feeds
            // the glow.
            Begin();
            base.Draw(gameTime);
            End();
        }

        /// <summary>
        /// MGF開始
        /// </summary>
        public void Begin()
        {
            // 一回目ならレンダターゲットの初期化。ゲーム開始時には初期化に失敗するので暫定対応
            if (!initflag)
            {
                // Every level is cleared to transparent black once, so the small levels hold
                // defined contents before anything reads them.
                for (int i = 0; i != mgflv; ++i)
                {
                    device.SetRenderTarget(0, m_pEDR[i]);
                    device.Clear(new Color(0, 0, 0, 0));
                }
                device.SetRenderTarget(0, null);

                initflag = true;
            }

            device.SetRenderTarget(0, m_pEDR[0]);
            // Each frame, level 0's colour is cleared to black, depth to 1 and stencil to 1.
            device.Clear(ClearOptions.Target | ClearOptions.DepthBuffer, Color.Black, 1, 1);
        }

        /// <summary>
        /// MGF終了。描画を終えて呼び出す
        /// </summary>
        public void End()
        {
            // Lowest level that gets blurred and combined. At 1 the blur loop starts at level 1
            // and every Combine slot receives a texture.
            int cnt = 1; // サンプリングするテクスチャの数
            float nboost = boostLevel;               // 元絵のブーストの値
            // Per-level brightness step. At 0 every level gets the same boost, e.g. 0.5 + 0*i =
            // 0.5.
            float dboost = 0.0f;                     // ブーストの差分

            // Saved so the full-size viewport can be put back before the final combine.
            Viewport vp = device.Viewport;

            m_pFX.CurrentTechnique = Technique_TECH_Copy;
            // Downsample pass: level i is drawn from level i-1's texture into a target half that
            // size, so each level is built from the one just above it.
            for (int i = 1; i < mgflv; ++i)
            {
                SetRTVP(m_pEDR[i]);

                Parameter_Tex.SetValue(m_pEDR[i - 1].GetTexture());
                SetPosAddMul();

                RenderFilter();
            }

            for (int i = cnt; i < mgflv; ++i)
            {
                Int32 count = 12; // サンプリング数
                float sigma = 1.0f; // シグマの値
                float range = 5.0f; // 幅

                float boost = nboost + dboost * i; // テクスチャごとの輝度

                // Unsetting the target first lets GetTexture return what was just drawn into this
                // level; the pass then writes back into the same level.
                device.SetRenderTarget(0, null);
                Texture2D pSource = m_pEDR[i].GetTexture();
                SetRTVP(m_pEDR[i]);
                // Horizontal pass: step (1,0) in texels, Count 12 giving 23 taps, Gaussian width
                // 5, and weights summing to boost.
                ApplyPass(pSource, new Vector2(sigma, 0), count, range, boost);

                device.SetRenderTarget(0, null);
                pSource = m_pEDR[i].GetTexture();
                SetRTVP(m_pEDR[i]);
                // Vertical pass over the horizontally blurred level, which completes a separable
                // 2D blur.
                ApplyPass(pSource, new Vector2(0, sigma), count, range, boost);
            }

            device.Viewport = vp;
            device.SetRenderTarget(0, null);

            m_pFX.CurrentTechnique = Technique_TECH_Combine;
            Parameter_Tex.SetValue(m_pEDR[0].GetTexture());
            // Slot k receives level k when cnt is at most k and null otherwise; with cnt = 1, all
            // five blurred levels are bound.
            Parameter_Tex1.SetValue(cnt < 2 ? m_pEDR[1].GetTexture() : null);
            Parameter_Tex2.SetValue(cnt < 3 ? m_pEDR[2].GetTexture() : null);
            Parameter_Tex3.SetValue(cnt < 4 ? m_pEDR[3].GetTexture() : null);
            Parameter_Tex4.SetValue(cnt < 5 ? m_pEDR[4].GetTexture() : null);
            Parameter_Tex5.SetValue(cnt < 6 ? m_pEDR[5].GetTexture() : null);

            // PosAddMul is recomputed here because it depends on the viewport that was just
            // restored.
            SetPosAddMul();
            RenderFilter();
        }

        /// <summary>
        /// 現在のターゲットに対して描画
        /// </summary>
        private void RenderFilter()
        {
            // Binds the shared quad and runs every pass of the current technique, each drawing the
            // two-triangle strip into the current target. Callers set the technique, textures and
            // PosAddMul beforehand.
            device.VertexDeclaration = m_pVBDecl;
            device.Vertices[0].SetSource(m_pVB, 0, m_VBStride);
            m_pFX.Begin();
	        for ( int i = 0 ; i < m_pFX.CurrentTechnique.Passes.Count ; ++i )
	        {
		        EffectPass pPass = m_pFX.CurrentTechnique.Passes[i];
		        pPass.Begin();
		        device.DrawPrimitives(PrimitiveType.TriangleStrip, 0, 2);
		        pPass.End();
	        }
	        m_pFX.End();
        }

        /// <summary>
        /// 頂点の情報を割り出す
        /// </summary>
        private void SetPosAddMul()
        {
	        // The result depends on the viewport at call time, so this must run after SetRTVP or a
	        // viewport restore. For example, a width of 640 gives -0.5 - 0.5/640 = -0.50078125.
	        float width = -0.5f - 0.5f / device.Viewport.Width;
	        float height = -0.5f - 0.5f / device.Viewport.Height;
	
	        Parameter_PosAddMul.SetValue(new Vector4( width, height, 2.0f, -2.0f ));
        }

        /// <summary>
        /// ガウス処理
        /// </summary>
        /// <param name="pSource">元絵</param>
        /// <param name="Step">サンプリング間隔</param>
        /// <param name="Count">サンプリングの数</param>
        /// <param name="Sigma">シグマ</param>
        /// <param name="Boost">明るく</param>
        private void ApplyPass(Texture2D pSource, Vector2 Step, int Count, float Sigma, float Boost)
        {
	        // Selects the Gauss technique and writes both the source texture and the tap table, so
	        // callers only need the target and viewport in place.
	        m_pFX.CurrentTechnique = Technique_TECH_Gauss;
	        Parameter_Tex.SetValue(pSource);

	        // Converts texel steps into texture coordinates; on a 640-wide level one texel is
	        // 1/640.
	        Vector2 texelSize = new Vector2( 1.0f / pSource.Width, 1.0f / pSource.Height );

	        float total = 0.0f;
	        // Taps run from -(Count-1) to +(Count-1) around the centre: Count 12 gives 23 taps
	        // with offsets from -11 to 11.
	        int BaseVal = Count - 1;
	        int TotalCount = Count + BaseVal;
	
	        for ( int i = 0 ; i < TotalCount ; ++i )
	        {
		        Vector2 offset = Step * (float)( i - BaseVal );
		        // Gaussian weight exp(-d^2/(2*Sigma^2)). With Sigma 5, offset 0 gives 1 and offset
		        // 5 gives exp(-0.5), about 0.61.
		        float curVal = (float)Math.Exp(-offset.LengthSquared() / (Sigma * Sigma * 2.0f));
		        total += curVal;
		        Param[i].X = offset.X * texelSize.X;
		        Param[i].Y = offset.Y * texelSize.Y;
		        Param[i].Z = curVal * Boost;
	        }
	
	        // Dividing by the sum of the unboosted weights makes the 23 weights add up to Boost
	        // rather than to 1.
	        for ( int i = 0 ; i < TotalCount ; ++i )
	        {
                Param[i].Z /= total;
	        }

	        Parameter_Gauss_Count.SetValue(TotalCount);
	        Parameter_Gauss_Param.SetValue(Param);

            // Runs here because SetRTVP has already set the viewport of the level being blurred.
            SetPosAddMul();
            RenderFilter();
        }

        /// <summary>
        /// Viewportの設定
        /// </summary>
        /// <param name="pSource">設定対象のターゲット</param>
        private void SetRTVP(RenderTarget2D pSource)
        {
            // Set Viewport
            Viewport rtvp = new Viewport();
            // The viewport spans the whole target, so each draw fills the full level whatever its
            // size.
            rtvp.X = 0;
	        rtvp.Y = 0;
	        rtvp.Width = pSource.Width;
	        rtvp.Height = pSource.Height;
	        rtvp.MinDepth = 0.0f;
	        rtvp.MaxDepth = 1.0f;
            device.Viewport = rtvp ;

            // Set RenderTarget
            device.SetRenderTarget(0, pSource);
        }

        #endregion Method
    }

}
