/*
 * Checks that render surfaces swap the device's render target and depth-stencil buffer in Begin,
 * and that End puts back exactly what was bound before. A plain surface, one without its own depth
 * buffer and a cube surface are each begun and ended against the same outer target. This lets
 * every restore be compared by reference.
 */
using Abi_2_Library.Graphics;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J22_RenderSurfaceTests
    {
        [Fact]
        public void J22_RenderSurfaces()
        {
            using (TestGame game = new TestGame().Start())
            {
                GraphicsDevice device = game.GraphicsDevice;
                DepthStencilBuffer backDepth = device.DepthStencilBuffer;
                // An outer 64x64 target is bound first so End can be seen to restore it rather
                // than the back buffer.
                RenderTarget2D outer = new RenderTarget2D(device, 64, 64, 1, SurfaceFormat.Color);
                device.SetRenderTarget(0, outer);

                RenderSurface surface = new RenderSurface(device, 128, 32, SurfaceFormat.Color, DepthFormat.Depth24Stencil8);
                surface.Begin();
                RenderTarget2D bound = (RenderTarget2D)device.GetRenderTarget(0);
                Assert.Same(surface.GetTexture(), bound.GetTexture());
                // A width of 128 shows that the surface's own Depth24Stencil8 buffer is bound, not
                // the device's.
                Assert.Equal(128, device.DepthStencilBuffer.Width);
                surface.End();
                Assert.Same(outer, device.GetRenderTarget(0));
                Assert.Same(backDepth, device.DepthStencilBuffer);

                // Without its own depth buffer the device's stays bound, unless a backup is asked for.
                RenderSurface plain = new RenderSurface(device, 16, 16);
                plain.Begin();
                Assert.Same(backDepth, device.DepthStencilBuffer);
                plain.End();
                plain.Begin(true);
                Assert.Null(device.DepthStencilBuffer);
                plain.End(true);
                Assert.Same(backDepth, device.DepthStencilBuffer);

                RenderSurfaceCube cube = new RenderSurfaceCube(device, 32);
                cube.Begin(CubeMapFace.NegativeY);
                RenderTargetCube face = (RenderTargetCube)device.GetRenderTarget(0);
                Assert.Equal(CubeMapFace.NegativeY, face.Face);
                Assert.Same(cube.GetTexture(), face.GetTexture());
                // The cube surface, built from a size alone, leaves no depth buffer bound while a
                // face is drawn.
                Assert.Null(device.DepthStencilBuffer);
                cube.End();
                Assert.Same(outer, device.GetRenderTarget(0));
                Assert.Same(backDepth, device.DepthStencilBuffer);
            }
        }
    }
}
