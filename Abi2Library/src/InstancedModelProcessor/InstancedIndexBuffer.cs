/*
 * Builds one index buffer that repeats a 16-bit mesh index list once per instance, so many copies
 * of a mesh can be drawn from a single buffer. Create reads the original indices back from the
 * device and chooses an instance count. It writes copy i with every index raised by i times the
 * original index count. The result is stored as 16-bit indices when the total fits in 0xFFFF, and
 * as 32-bit indices otherwise, if those are allowed.
 */
using System;
using Microsoft.Xna.Framework.Graphics;

namespace Abi_2_Library.InstancedModelProcessor
{
    /// <summary>
    /// インスタンシングされた頂点を表すIndexBuffer。IndexBufferを継承しているが、丸ごとテクスチャでIndexBuffer,VertexBufferを作っているのでAPI等の動作は未定義です。
    /// </summary>
    class InstancedIndexBuffer : IndexBuffer
    {
        /// <summary>
        /// バッファに格納されている最大インスタンス数。
        /// </summary>
        public int MaxInstances { get; private set; }

        /// <summary>
        /// インスタンシング用インデックスバッファを作成する
        /// </summary>
        /// <param name="originalIndexBuffer">1つのドローコールで描画されるプリミティブが保存されたバッファ</param>
        /// <param name="leastInstances">最低でも収容したいインスタンス数</param>
        /// <param name="allow32bitIndex">32ビットインデックスを使用することを許可するか。デバイスが対応していなくても作成に成功しするが、レンダリング時に例外を投げます</param>
        /// <returns>作成したバッファ</returns>
        public static InstancedIndexBuffer Create(IndexBuffer originalIndexBuffer, int leastInstances, bool allow32bitIndex)
        {
            if (originalIndexBuffer.IndexElementSize != IndexElementSize.SixteenBits)
            {
                throw new ArgumentOutOfRangeException("32ビットのインデックスバッファには対応していません。");
            }

            var graphicsDevice = originalIndexBuffer.GraphicsDevice;
            // Each 16-bit index takes two bytes, so the byte size halved gives the index count.
            var indexNum = originalIndexBuffer.SizeInBytes / sizeof(ushort);
            var buf = new ushort[indexNum];
            originalIndexBuffer.GetData(buf);

            // The instance count is as many copies as fit in 0xFFFF indices, raised to
            // leastInstances when that is larger. Example: 300 indices gives 65535/300 = 218
            // copies, or 65,400 indices, which stays 16-bit. A leastInstances of 500 gives 150,000
            // indices, which needs 32 bits.
            var maxInstances = Math.Max(0xFFFF / indexNum, leastInstances);
            var size = maxInstances * indexNum;

            InstancedIndexBuffer ret = null;

            // Past 0xFFFF total indices, 16-bit entries could not address every copy, so this
            // branch needs the caller's permission for 32-bit storage.
            if (size > 0xFFFF)
            {
                if (!allow32bitIndex)
                {
                    throw new InvalidOperationException("16ビットインデックスバッファに収まりません。InstancedModelPart.csのAllow32BitIndexBuffer定数を変更するか、モデルの頂点数を減らすようデザイナーさんに懇願してください。");
                }
                var longBuffer = new uint[size];

                var index = 0;
                for (int i = 0; i < maxInstances; i++)
                {
                    // Copy i is shifted by i times the index count, so each copy refers to its own
                    // block of vertex numbers.
                    var spaceOffset = (uint)(i * indexNum);
                    for (int j = 0; j < buf.Length; j++)
                    {
                        longBuffer[index++] = spaceOffset + buf[j];
                    }
                }

                ret = new InstancedIndexBuffer(graphicsDevice, size * sizeof(uint), IndexElementSize.ThirtyTwoBits);
                ret.SetData(longBuffer);
            }
            else
            {
                var shortBuffer = new ushort[size];

                var index = 0;
                for (int i = 0; i < maxInstances; i++)
                {
                    // size is at most 0xFFFF here, so the offset itself fits in a ushort.
                    var spaceOffset = (ushort)(i * indexNum);
                    for (int j = 0; j < buf.Length; j++)
                    {
                        shortBuffer[index++] = (ushort)(spaceOffset + buf[j]);
                    }
                }

                ret = new InstancedIndexBuffer(graphicsDevice, size * sizeof(ushort), IndexElementSize.SixteenBits);
                ret.SetData(shortBuffer);
            }

            // This records the copies actually written, which can exceed the requested minimum.
            ret.MaxInstances = maxInstances;
            return ret;
        }

        protected InstancedIndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, IndexElementSize indexElementSize)
            : base(graphicsDevice, sizeInBytes, BufferUsage.None, indexElementSize)
        {
        }
    }
}
