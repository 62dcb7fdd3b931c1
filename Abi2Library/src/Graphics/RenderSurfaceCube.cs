/*
 * Lets drawing go into one face of a cube render target, then returns the device to its previous
 * target. Begin saves the current render target and depth buffer and redirects drawing to the
 * chosen face with no depth buffer. End restores the saved pair, so calls must come in Begin/End
 * pairs and must not be nested.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Graphics.PackedVector;

namespace Abi_2_Library.Graphics
{
    public class RenderSurfaceCube
    {
        private GraphicsDevice graphicsDevice;
        private RenderTargetCube rtCanvas;
        private RenderTarget2D rtBegin;
        private DepthStencilBuffer dbBegin;

        public int Size { get; private set; }

        public TextureCube GetTexture()
        {
            return rtCanvas.GetTexture();
        }

        public RenderSurfaceCube(GraphicsDevice graphicsDevice, int size)
        {
            Create(graphicsDevice, size, SurfaceFormat.Color, DepthFormat.Unknown, 1);
        }

        public RenderSurfaceCube(GraphicsDevice graphicsDevice, int size,
            SurfaceFormat rtFormat, DepthFormat dbFormat, int numberLevels)
        {
            Create(graphicsDevice, size, rtFormat, dbFormat, numberLevels);
        }

        private void Create(GraphicsDevice graphicsDevice, int size,
            SurfaceFormat rtFormat, DepthFormat dbFormat, int numberLevels)
        {
            this.graphicsDevice = graphicsDevice;
            this.Size = size;
            this.rtCanvas = new RenderTargetCube(graphicsDevice, size, numberLevels, rtFormat);
            
        }

        public void Dispose()
        {
            rtCanvas.Dispose();
        }

        public void Begin(CubeMapFace face)
        {
            // The current target is read as a 2D target, and End restores exactly what is saved
            // here.
            rtBegin = (RenderTarget2D)graphicsDevice.GetRenderTarget(0);
            dbBegin = graphicsDevice.DepthStencilBuffer;

            graphicsDevice.SetRenderTarget(0, rtCanvas, face);
            // Drawing into the face therefore has no depth buffer to test against.
            graphicsDevice.DepthStencilBuffer = null;
        }

        public void End()
        {
            graphicsDevice.SetRenderTarget(0, rtBegin);
            graphicsDevice.DepthStencilBuffer = dbBegin;
        }
    }
}
