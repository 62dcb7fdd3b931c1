/*
 * Checks sprite effects. WriteData builds an effect data file with one textured part frame and one
 * particle-emitter frame arranged into two named sequences. The tests load it as SpriteEffectData,
 * pick a sequence, set a SpriteEffect's Timer, and check which frame is current and what
 * SpriteEffectRender draws. Particle frames go through a GpuParticle component whose effect file
 * WriteParticleEffect supplies, and J09_GpuParticleTests reuses it. Results are read back from the
 * first vertex buffer and from the device's list of drawn primitives.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Hound.Graphics;
using Hound.Graphics.SpriteEffect;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J08_SpriteEffectTests
    {
        /// <summary>The particle effect that GpuParticle loads, in Content/fx.</summary>
        internal static void WriteParticleEffect(TestGame game)
        {
            Xnb.Write(game.ContentRoot, "fx/gpuparticle_xdk", x => x.Effect(new[] { "VIEWPARAMTEX", "EMIT", "OP", "DRAWPARTICLES" },
                "Tex", "PTV0", "PTV1", "PTV2", "PTC", "ProjTM", "ViewTM", "ViewParamTexPos"));
        }

        // Frame 1 holds one part, frame 2 one particle emitter; "loop" plays 1 to 100 ms then 2 to 200 ms, "once" plays 1 to 100 ms then 2 to 200 ms without looping.
        private static void WriteData(TestGame game)
        {
            Xnb.Write(game.ContentRoot, "effects/spark", x => x.Obj<SpriteEffectDataReader>(y =>
            {
                y.Effect(new[] { "Technique1" }, "Tex", "ProjTM", "ViewTM");
                // The data embeds its own effect and a 256 by 128 texture, and the part's source
                // rectangle below is measured against that texture.
                y.Int(1).Int(7).Texture(256, 128);
                // The 64, 32, 32 and 16 here reappear in the drawn instance as 64/256 = 0.25,
                // 32/128 = 0.25, 32/256 = 0.125 and 16/128 = 0.125.
                y.Int(1).Int(3).Int(7).Float(64).Float(32).Float(32).Float(16).Vec2(16, 8);
                y.Int(2);
                y.Int(1).Int(1).Int(3).Vec3(new Vector3(1, 2, 3)).Vec2(2, 1).Float(0.5f).Int(0);
                y.Int(2).Int(0).Int(1);
                // The emitter's (10, 0, 0) and 60 come back as the emitted particle's position
                // offset and life.
                y.Int(3).Vec3(new Vector3(10, 0, 0)).Float(60).Bool(false).Float(1).Float(1)
                    .Vec2(0, 0).Vec2(0, 0).Vec2(128, 64).Float(32).Float(2);
                y.Int(2);
                // Each sequence lists its frames with the time each lasts until, so "loop" runs
                // 200 ms in all.
                y.Str("loop").Bool(true).Int(2).Int(1).Int(100).Int(2).Int(200);
                y.Str("once").Bool(false).Int(2).Int(1).Int(100).Int(2).Int(200);
            }));
        }

        [Fact]
        public void J08_SpriteEffects()
        {
            using (TestGame game = new TestGame())
            {
                WriteParticleEffect(game);
                WriteData(game);
                // A budget of 16 particles covers the three this frame emits.
                GpuParticle particle = new GpuParticle(game, 16);
                game.Components.Add(particle);
                game.Start();
                // Without a texture, GpuParticle refuses to emit or draw, as J09_GpuParticleTests
                // checks.
                particle.Texture = new Texture2D(game.GraphicsDevice, 256, 256, 1, SurfaceFormat.Color);

                SpriteEffectData data = game.Content.Load<SpriteEffectData>("effects/spark");
                SpriteEffect effect = new SpriteEffect { Sequence = data.Sequence["loop"], Position = new Vector3(100, 0, 0), Scale = 0.5f };
                SpriteEffectRender render = new SpriteEffectRender(data, particle, 4);

                // At 50 ms the part frame shows: position and angle add, scales multiply, the part is a fraction of its texture.
                effect.Timer = 50;
                // Add queues the effect for the next Draw, which turns its current frame into
                // vertex data.
                render.Add(effect);
                render.Draw(new GameTime());
                float[] instance = new float[13];
                game.GraphicsDevice.Vertices[0].VertexBuffer.GetData(instance);
                // The effect's position (100, 0, 0) plus the part's (1, 2, 3) gives 101, 2, 3.
                Assert.Equal(new float[] { 101, 2, 3, 0.5f, 0.5f, 0.5f, 1, 0.5f, 0.25f, 0.25f, 0.125f, 0.125f }, instance.Take(12));
                // A part is drawn as one quad, which is two triangles.
                Assert.Equal(new KeyValuePair<PrimitiveType, int>(PrimitiveType.TriangleList, 2), game.GraphicsDevice.DrawnPrimitives.Last());

                // At 150 ms the particle frame emits three particles, moved by the effect's position.
                effect.Timer = 150;
                render.Add(effect);
                render.Draw(new GameTime());
                // Emitted particles reach the vertex buffer only when the particle component
                // updates.
                particle.Update(new GameTime());
                float[] emitted = new float[14 * 3];
                game.GraphicsDevice.Vertices[0].VertexBuffer.GetData(emitted);
                // The emitter's (10, 0, 0) plus the effect's (100, 0, 0) gives x 110, followed by
                // the life of 60.
                Assert.Equal(new float[] { 110, 0, 0, 60 }, emitted.Skip(2).Take(4));
                // The second particle's first float is its state-grid coordinate, the centre of
                // the second of 256 cells.
                Assert.Equal(1.5f / 256f, emitted[14]);
                Assert.Contains(new KeyValuePair<PrimitiveType, int>(PrimitiveType.PointList, 3), game.GraphicsDevice.DrawnPrimitives);
            }
        }

        [Fact]
        public void SequencesLoopOrEnd()
        {
            using (TestGame game = new TestGame().Start())
            {
                WriteData(game);
                SpriteEffectData data = game.Content.Load<SpriteEffectData>("effects/spark");
                SpriteEffect looping = new SpriteEffect { Sequence = data.Sequence["loop"], Timer = 250 };
                // 250 wraps to 50 in the 200 ms loop, which falls inside frame 1.
                Assert.Equal(FrameType.Parts, looping.CurrentFrame[0].Type);
                looping.Timer = 200;
                // 200 wraps to 0, so frame 1 again, while 199 is the last moment of frame 2.
                Assert.Equal(FrameType.Parts, looping.CurrentFrame[0].Type);
                looping.Timer = 199;
                Assert.Equal(FrameType.Particle, looping.CurrentFrame[0].Type);

                SpriteEffect once = new SpriteEffect { Sequence = data.Sequence["once"], Timer = 200 };
                Assert.True(once.IsEnable);
                // Without looping, 200 still counts as inside frame 2, but 201 ends the effect and
                // leaves no current frame.
                Assert.Equal(FrameType.Particle, once.CurrentFrame[0].Type);
                once.Timer = 201;
                Assert.False(once.IsEnable);
                Assert.Null(once.CurrentFrame);
                // Sequence is looked up like a dictionary, so an unknown name throws instead of
                // returning null.
                Assert.Throws<System.Collections.Generic.KeyNotFoundException>(() => data.Sequence["missing"]);
            }
        }
    }
}
