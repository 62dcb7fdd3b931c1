/*
 * Checks the instanced model content: loading its parts, switching instancing techniques, and
 * building repeated index buffers in 16 or 32 bits. It also covers an animation clip's offset into
 * baked bone data, clamped to its first and last frame.
 */
using System;
using System.IO;
using System.Linq;
using Abi_2_Library.InstancedModelProcessor;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J21_InstancedModelTests
    {
        /// <summary>
        /// Two Vector4 values in stream 1, at offsets 0 and 16, make a per-instance stride of 32
        /// bytes.
        /// </summary>
        private static readonly VertexElement[] InstanceElements =
        {
            new VertexElement(1, 0, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 1),
            new VertexElement(1, 16, VertexElementFormat.Vector4, VertexElementMethod.Default, VertexElementUsage.TextureCoordinate, 2),
        };

        // A part: four indices over four vertices of a position and a texture coordinate.
        private static void Part(Xnb x, ushort first)
        {
            // The 20 is the vertex stride, a 12-byte position plus an 8-byte texture coordinate.
            x.W.Write(4); x.W.Write(4); x.W.Write(20);
            x.Obj<VertexDeclarationReader>(o =>
            {
                BinaryWriter w = o.W;
                w.Write(2);
                // Each element is written as stream, offset, format, method, usage and usage
                // index.
                w.Write((short)0); w.Write((short)0); w.Write((byte)VertexElementFormat.Vector3); w.Write((byte)0); w.Write((byte)VertexElementUsage.Position); w.Write((byte)0);
                w.Write((short)0); w.Write((short)12); w.Write((byte)VertexElementFormat.Vector2); w.Write((byte)0); w.Write((byte)VertexElementUsage.TextureCoordinate); w.Write((byte)0);
            });
            // 80 bytes hold the four 20-byte vertices.
            x.Obj<VertexBufferReader>(o => { o.W.Write(80); o.W.Write(new byte[80]); });
            // A 16-bit buffer of 8 bytes holds the four indices. The first index differs between
            // parts, so the repeated copies of a part can be told apart.
            x.Obj<IndexBufferReader>(o => { o.W.Write(true); o.W.Write(8); foreach (ushort i in new ushort[] { first, 1, 2, 3 }) o.W.Write(i); });
            x.Effect(new[] { "HardwareInstancing", "ShaderInstancing" }, "InstanceTransforms");
        }

        private static IndexBuffer Indices(GraphicsDevice device, params ushort[] indices)
        {
            // Each index takes two bytes in a 16-bit buffer.
            IndexBuffer buffer = new IndexBuffer(device, indices.Length * 2, BufferUsage.None, IndexElementSize.SixteenBits);
            buffer.SetData(indices);
            return buffer;
        }

        [Fact]
        public void J21_InstancedModels()
        {
            using (TestGame game = new TestGame().Start())
            {
                Xnb.Write(game.ContentRoot, "Models/crowd", x => x.Obj<InstancedModelReader>(y =>
                {
                    y.W.Write(2);
                    Part(y, 0);
                    Part(y, 3);
                    y.Str("tag");
                }));
                InstancedModel model = game.Content.Load<InstancedModel>("Models/crowd");
                Assert.Equal(2, model.ModelParts.Count);
                Assert.Equal("tag", model.Tag);

                Assert.True(model.SetInstancingTechnique(InstancingTechnique.HardwareInstancing, InstanceElements));
                VertexDeclaration declaration = model.ModelParts[0].vertexDeclaration;
                // Hardware instancing adds the two instance elements to the part's own two
                // elements, making four.
                Assert.Equal(4, declaration.GetVertexElements().Length);
                Assert.Equal(32, declaration.GetVertexStrideSize(1));

                Assert.True(model.SetInstancingTechnique(InstancingTechnique.ShaderInstancing, InstanceElements));
                Assert.Equal(InstancingTechnique.ShaderInstancing, model.InstancingTechnique);
                InstancedIndexBuffer repeated = model.ModelParts[1].instancedIndexBuffer;
                // Four indices per copy fit 0xFFFF / 4 = 16383 copies in 16 bits.
                Assert.Equal(0xFFFF / 4, repeated.MaxInstances);
                ushort[] indices = new ushort[8];
                repeated.GetData(indices);
                // The second copy adds the part's four vertices to each index, so 3, 1, 2, 3
                // becomes 7, 5, 6, 7.
                Assert.Equal(new ushort[] { 3, 1, 2, 3, 7, 5, 6, 7 }, indices);

                Xnb.Write(game.ContentRoot, "Models/crowd_anim", x => x.Obj<InstancedModelAnimationReader>(y =>
                {
                    y.Obj(typeof(DictionaryReader<string, InstancedModelAnimationClip>), z =>
                    {
                        z.W.Write(1);
                        // Going by the assert below, 100 is the offset of the first frame, 20
                        // frames span the 2 seconds, and 3 is the bone count.
                        z.Str("walk").Obj(typeof(InstancedModelAnimationClipReader), c => c.Int(100).Time(TimeSpan.FromSeconds(2)).Int(20).Int(3));
                    });
                    y.Texture(64, 64);
                }));
                InstancedModelAnimationClip walk = game.Content.Load<InstancedModelAnimation>("Models/crowd_anim").AnimationClips["walk"];
                // Ten frames a second, two entries per bone a frame.
                Assert.Equal(100 + 5 * 3 * 2, walk.GetClipOffset(0.5f));
            }
        }

        [Fact]
        public void IndexBufferCreateTakesThirtyTwoBitsOnlyWhenAllowedAndOnlyFromSixteen()
        {
            using (TestGame game = new TestGame().Start())
            {
                IndexBuffer source = Indices(game.GraphicsDevice, 0, 1, 2, 3);
                // 20000 copies of four indices make 80000 indices, more than 16 bits can address,
                // so with 32 bits allowed the buffer widens.
                InstancedIndexBuffer wide = InstancedIndexBuffer.Create(source, 20000, true);
                Assert.Equal(IndexElementSize.ThirtyTwoBits, wide.IndexElementSize);
                Assert.Equal(20000, wide.MaxInstances);
                uint[] indices = new uint[80000];
                wide.GetData(indices);
                // The last copy starts at 4 × 19999 = 79996.
                Assert.Equal(new uint[] { 79996, 79997, 79998, 79999 }, indices.Skip(79996));

                // When 32 bits are not allowed, the same request throws.
                Assert.Throws<InvalidOperationException>(() => InstancedIndexBuffer.Create(source, 20000, false));
                // A one-triangle part fills the 16-bit range: 21845 copies, the last index 65534.
                InstancedIndexBuffer triangle = InstancedIndexBuffer.Create(Indices(game.GraphicsDevice, 0, 1, 2), 1, false);
                Assert.Equal(0xFFFF / 3, triangle.MaxInstances);
                ushort[] copies = new ushort[0xFFFF];
                triangle.GetData(copies);
                // The final slot, 0xFFFE, holds 3 × 21844 + 2 = 65534.
                Assert.Equal(65534, copies[0xFFFE]);
                IndexBuffer thirtyTwo = new IndexBuffer(game.GraphicsDevice, 16, BufferUsage.None, IndexElementSize.ThirtyTwoBits);
                // Only a 16-bit source is accepted; a 32-bit source throws.
                Assert.Throws<ArgumentOutOfRangeException>(() => InstancedIndexBuffer.Create(thirtyTwo, 1, true));
            }
        }

        [Fact]
        public void ClipOffsetsClampToTheFirstAndLastFrame()
        {
            InstancedModelAnimationClip clip = new InstancedModelAnimationClip(100, TimeSpan.FromSeconds(2), 20, 3);
            // A negative time clamps to the first frame, at offset 100.
            Assert.Equal(100, clip.GetClipOffset(-1f));
            // Five seconds is past the 2-second clip, so the offset stops at frame 19, six entries
            // a frame.
            Assert.Equal(100 + 19 * 6, clip.GetClipOffset(5f));
        }
    }
}
