/*
 * Checks GpuParticle, which keeps particle state in a 256 by 256 grid. Each Emit queues particles,
 * and Update writes them into the first vertex buffer as 14-float emitter vertices and draws them
 * as points. Draw renders every slot as a quad. The tests read those vertices back to check grid
 * placement, unit conversion, wrap-around and the per-call budget.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hound.Graphics;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J09_GpuParticleTests
    {
        private static GpuParticle Particles(TestGame game, int emitmax)
        {
            // The effect file is written and the component added before Start, the same order
            // J08_SpriteEffectTests uses.
            J08_SpriteEffectTests.WriteParticleEffect(game);
            GpuParticle particle = new GpuParticle(game, emitmax);
            game.Components.Add(particle);
            game.Start();
            return particle;
        }

        // The emitter vertices: 14 floats each, the state-grid position first.
        private static float[] Emitted(TestGame game, int count)
        {
            float[] data = new float[14 * count];
            game.GraphicsDevice.Vertices[0].VertexBuffer.GetData(data);
            return data;
        }

        [Fact]
        public void J09_GpuParticles()
        {
            using (TestGame game = new TestGame())
            {
                GpuParticle particle = Particles(game, 65536);
                particle.Texture = new Texture2D(game.GraphicsDevice, 256, 256, 1, SurfaceFormat.Color);
                Particle_Parameters p = new Particle_Parameters { count = 257, life = 30, position = new Vector3(1, 2, 3), cut = new Vector2(64, 32), cutsize = 32, scale = 2 };
                particle.Emit(ref p);
                particle.Update(new GameTime());
                float[] v = Emitted(game, 257);
                // Slot 0 sits at the centre of the first grid cell, 0.5 / 256 on both axes,
                // followed by position (1, 2, 3) and life 30.
                Assert.Equal(new float[] { 0.5f / 256, 0.5f / 256, 1, 2, 3, 30 }, v.Take(6));
                Assert.Equal(1.5f / 256, v[14]);
                // The 257th particle starts the next row; cut, size and scale are in texture units.
                Assert.Equal(new float[] { 0.5f / 256, 1.5f / 256 }, v.Skip(14 * 256).Take(2));
                // Cut (64, 32) / 256 gives 0.25 and 0.125, and cutsize 32 / 256 gives 0.125, with
                // the scale of 2 after them.
                Assert.Equal(new float[] { 0.25f, 0.125f, 0.125f, 2 }, v.Skip(10).Take(4));
                Assert.Contains(new KeyValuePair<PrimitiveType, int>(PrimitiveType.PointList, 257), game.GraphicsDevice.DrawnPrimitives);

                // After the last of the 65536 slots the cursor wraps back to the first.
                p.count = 65536 - 257;
                // Emitting 65536 − 257 more fills up to the last slot, so the next single particle
                // goes back to slot 0.
                particle.Emit(ref p);
                particle.Update(new GameTime());
                p.count = 1;
                particle.Emit(ref p);
                particle.Update(new GameTime());
                Assert.Equal(new float[] { 0.5f / 256, 0.5f / 256 }, Emitted(game, 1).Take(2));

                particle.Draw(new GameTime());
                // Draw covers all 65536 slots at two triangles each, 131072 in total.
                Assert.Equal(new KeyValuePair<PrimitiveType, int>(PrimitiveType.TriangleList, 131072), game.GraphicsDevice.DrawnPrimitives.Last());
            }
        }

        [Fact]
        public void EmitBudgetAndMissingTextureErrors()
        {
            using (TestGame game = new TestGame())
            {
                // A budget of 2 lets only three particles go past it.
                GpuParticle particle = Particles(game, 2);
                Particle_Parameters p = new Particle_Parameters { count = 3 };
                // Without a texture, both Emit and Draw throw InvalidOperationException.
                Assert.Throws<InvalidOperationException>(() => particle.Emit(ref p));
                Assert.Throws<InvalidOperationException>(() => particle.Draw(new GameTime()));

                particle.Texture = new Texture2D(game.GraphicsDevice, 256, 256, 1, SurfaceFormat.Color);
                // Past the budget the parameter overload drops particles and the position overload throws.
                particle.Emit(ref p);
                Vector3 at = Vector3.Zero;
                // Assert.Throws matches the exact type, so the position overload throws a plain
                // Exception here.
                Assert.Throws<Exception>(() => particle.Emit(ref at, 1));
                particle.Update(new GameTime());
                // Only 2 of the 3 requested particles were written.
                Assert.Contains(new KeyValuePair<PrimitiveType, int>(PrimitiveType.PointList, 2), game.GraphicsDevice.DrawnPrimitives);
            }
        }
    }
}
