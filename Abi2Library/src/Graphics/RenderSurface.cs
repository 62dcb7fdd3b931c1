/*
 * Wraps an offscreen render target, with an optional depth-stencil buffer, that drawing can be
 * sent to and then read back as a texture. Begin saves the device's current render target, and its
 * depth buffer when this surface owns one, then installs the surface's own. End puts the saved
 * ones back. Different surfaces can be nested because each keeps its own saved state, but Begin
 * must not be called twice on the same surface before End. Dispose releases both buffers.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;


namespace Abi_2_Library.Graphics
{
    public class RenderSurface
    {
        private GraphicsDevice graphicsDevice;

        private RenderTarget2D rtCanvas;
        private DepthStencilBuffer dbCanvas;

        /// <summary>
        /// These fields hold one saved slot each, filled by the latest Begin and read by End. A
        /// second Begin on this surface would overwrite them with this surface's own target.
        /// </summary>
        private RenderTarget2D rtBegin;
        private DepthStencilBuffer dbBegin;


        public GraphicsDevice GraphicsDevice
        {
            get
            {
                return graphicsDevice;
            }
        }

        /// <summary>
        /// Fails once Dispose has run, or when the surface was created with SurfaceFormat.Unknown,
        /// because rtCanvas is then null. Width and Height behave the same way.
        /// </summary>
        public Texture2D GetTexture() 
        {
            return rtCanvas.GetTexture();
        }

        public int Width
        {
            get
            {
                return rtCanvas.Width;
            }
        }

        public int Height
        {
            get
            {
                return rtCanvas.Height;
            }
        }

        // コンストラクタ
        public RenderSurface(GraphicsDevice graphicsDevice, int width, int height)
        {
            // The defaults are Color format, no depth buffer and one mip level.
            Create(graphicsDevice, width, height, SurfaceFormat.Color, DepthFormat.Unknown, 1);
        }
        // コンストラクタ
        public RenderSurface(GraphicsDevice graphicsDevice, int width, int height, SurfaceFormat format)
        {
            Create(graphicsDevice, width, height, format, DepthFormat.Unknown, 1);
        }
        // コンストラクタ
        public RenderSurface(GraphicsDevice graphicsDevice, int width, int height, SurfaceFormat rtFormat, DepthFormat dbFormat)
        {
            Create(graphicsDevice, width, height, rtFormat, dbFormat, 1);
        }
        // コンストラクタ
        public RenderSurface(GraphicsDevice graphicsDevice, int width, int height, SurfaceFormat rtFormat, DepthFormat dbFormat, int numberLevels)
        {
            Create(graphicsDevice, width, height, rtFormat, dbFormat, numberLevels);
        }

        // サーフェス生成メソッド
        private void Create(GraphicsDevice graphicsDevice, int width, int height, SurfaceFormat rtFormat, DepthFormat dbFormat, int numberLevels)
        {
            // 割り当てられたグラフィックスデバイスを保持しておく
            this.graphicsDevice = graphicsDevice;

            // レンダーターゲット用テクスチャ生成
            if (rtFormat != SurfaceFormat.Unknown)
            {
                // numberLevels is the mip level count. The shorter constructors pass 1.
                rtCanvas = new RenderTarget2D(graphicsDevice, width, height, numberLevels, rtFormat);
            }

            // 深度バッファ用デプスステンシルバッファ作成
            if (dbFormat != DepthFormat.Unknown)
            {
                // The depth buffer matches the target's size and has no multisampling.
                dbCanvas = new DepthStencilBuffer(graphicsDevice, width, height, dbFormat, MultiSampleType.None, 0);
            }
        }

        // リソース解放メソッド
        public void Dispose()
        {
            // 深度バッファオブジェクト解放
            if (dbCanvas != null)
            {
                dbCanvas.Dispose();
                // Setting the fields to null makes a second Dispose call do nothing.
                dbCanvas = null;
            }

            // レンダーターゲットオブジェクト解放
            if (rtCanvas != null)
            {
                rtCanvas.Dispose();
                rtCanvas = null;
            }
        }

        // レンダリング対象に設定するメソッド
        public void Begin()
        {
            // 現在のレンダーターゲットを覚えておく
            rtBegin = (RenderTarget2D)graphicsDevice.GetRenderTarget(0);

            // 自分をレンダーターゲットに設定
            graphicsDevice.SetRenderTarget(0, rtCanvas);

            // 現在のデプスステンシルを覚えておく
            if (dbCanvas != null)
            {
                // The depth buffer is swapped only when this surface owns one, and End restores it
                // under the same check. Otherwise the device keeps its current depth buffer.
                dbBegin = graphicsDevice.DepthStencilBuffer;
                // 自分のデプスステンシルバッファを設定する
                graphicsDevice.DepthStencilBuffer = dbCanvas;
            }
        }
        /// <summary>
        /// With alwaysDepthBackup true, the device's depth buffer is saved and replaced even when
        /// this surface has none, which leaves the device with a null depth buffer until End. Use
        /// End(true) to undo this. End() or End(false) on a surface without its own buffer would
        /// leave the null in place.
        /// </summary>
        public void Begin(bool alwaysDepthBackup)
        {
            // 現在のレンダーターゲットを覚えておく
            rtBegin = (RenderTarget2D)graphicsDevice.GetRenderTarget(0);

            // 自分をレンダーターゲットに設定
            graphicsDevice.SetRenderTarget(0, rtCanvas);

            // 現在のデプスステンシルを覚えておく
            if (alwaysDepthBackup || (dbCanvas != null ))
            {
                dbBegin = graphicsDevice.DepthStencilBuffer;
                // 自分のデプスステンシルバッファを設定する
                graphicsDevice.DepthStencilBuffer = dbCanvas;
            }
        }

        // レンダリング終了メソッド
        public void End()
        {
            // Begin()メソッドで保存しておいたレンダーターゲットを設定する
            graphicsDevice.SetRenderTarget(0, rtBegin);

            // バックアップしておいたデプスステンシルを設定する
            if (dbCanvas != null)
            {
                // Restores the buffer that Begin saved, under the same dbCanvas check.
                graphicsDevice.DepthStencilBuffer = dbBegin;
            }
        }
        public void End(bool alwaysDepthBackup)
        {
            // Begin()メソッドで保存しておいたレンダーターゲットを設定する
            graphicsDevice.SetRenderTarget(0, rtBegin);

            // バックアップしておいたデプスステンシルを設定する
            if (alwaysDepthBackup || (dbCanvas != null))
            {
                graphicsDevice.DepthStencilBuffer = dbBegin;
            }
        }
    }
}
