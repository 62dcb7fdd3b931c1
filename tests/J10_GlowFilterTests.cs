/*
 * Checks the MGF glow filter. MGF draws its child components into an off-screen target, builds the
 * glow from downsampled copies, blurs and a combine, then restores the screen. A Probe child
 * records the render target bound while it draws, and private effect state is read by reflection
 * to check the blur weights.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Hound.Graphics;
using Hound.Utility;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J10_GlowFilterTests
    {
        /// <summary>A child that keeps the render target bound when it draws.</summary>
        private class Probe : HierarchicalDrawableComponent
        {
            public readonly List<RenderTarget> Targets = new List<RenderTarget>();
            public Probe(Game game) : base(game) { }
            /// <summary>
            /// GetRenderTarget(0) is null when drawing goes straight to the back buffer.
            /// </summary>
            public override void Draw(GameTime gameTime) { Targets.Add(GraphicsDevice.GetRenderTarget(0)); }
        }

        private static MGF Glow(TestGame game, out Probe probe)
        {
            Xnb.Write(game.ContentRoot, "fx/MGF_xdk", x => x.Effect(new[] { "TECH_Copy", "TECH_Combine", "TECH_Gauss" },
                "PosAddMul", "Tex", "Tex1", "Tex2", "Tex3", "Tex4", "Tex5", "Gauss_Count", "Gauss_Param"));
            MGF mgf = new MGF(game);
            probe = new Probe(game);
            // The probe is a child of the filter, so MGF decides where it draws.
            mgf.Components.Add(probe);
            game.Components.Add(mgf);
            game.Start();
            return mgf;
        }

        [Fact]
        public void J10_GlowFilter()
        {
            using (TestGame game = new TestGame())
            {
                Probe probe;
                MGF mgf = Glow(game, out probe);
                mgf.BoostLevel = 0.75f;
                game.Frame();

                // The probe drew exactly once, into the full-size first level.
                RenderTarget2D level0 = (RenderTarget2D)probe.Targets.Single();
                Assert.Equal(800, level0.Width);
                // After the frame, the filter has unbound its target and reset the viewport to the
                // full 800 width.
                Assert.Null(game.GraphicsDevice.GetRenderTarget(0));
                Assert.Equal(800, game.GraphicsDevice.Viewport.Width);
                // Five copies down the levels, a horizontal and a vertical blur for each of them, then the combine.
                Assert.Equal(16, game.GraphicsDevice.DrawnPrimitives.Count(p => p.Key == PrimitiveType.TriangleStrip));

                // The 16 strips are 5 copies, 5 × 2 blurs and 1 combine. The effect field is
                // private, so reflection reads the parameters the filter set.
                Effect effect = (Effect)typeof(MGF).GetField("m_pFX", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(mgf);
                Assert.Equal(23, effect.Parameters["Gauss_Count"].Value);
                Vector3[] weights = (Vector3[])effect.Parameters["Gauss_Param"].Value;
                // The weights' Z parts sum to BoostLevel, 0.75, so the boost scales the blur's
                // total.
                Assert.Equal(0.75f, weights.Sum(w => w.Z), 4);
                // The 23-tap kernel is symmetric and peaks at its centre, index 11 of 0 to 22.
                Assert.Equal(weights[0].Z, weights[22].Z, 6);
                Assert.True(weights[11].Z > weights[10].Z);
                // After the frame, Tex still holds the texture of the level the probe drew into.
                Assert.Same(level0.GetTexture(), effect.Parameters["Tex"].Value);
            }
        }

        [Fact]
        public void WithoutTheFilterChildrenDrawPlainly()
        {
            using (TestGame game = new TestGame())
            {
                Probe probe;
                MGF mgf = Glow(game, out probe);
                mgf.IsMGFEnable = false;
                game.Frame();
                // With the filter disabled, the child draws to the back buffer and the filter
                // draws nothing itself.
                Assert.Null(probe.Targets.Single());
                Assert.Empty(game.GraphicsDevice.DrawnPrimitives);
            }
        }
    }
}
