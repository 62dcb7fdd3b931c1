using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Abi_2_Library.InstancedModelProcessor
{
    /// <summary>
    /// One part of an <seealso cref="InstancedModel"/>: its buffers and effect, and what the chosen
    /// instancing technique draws with.
    /// </summary>
    public class InstancedModelPart
    {
        /// <summary>
        /// 32ビットインデックスバッファを許可するか。ShaderInstancingのインデックスが16ビットに収まらない場合に必要。
        /// </summary>
        const bool Allow32BitIndexBuffer = false;

        InstancedModel model;
        GraphicsDevice graphicsDevice;

        int indexCount;
        int vertexCount;
        int vertexStride;
        VertexDeclaration originalVertexDeclaration;
        VertexBuffer vertexBuffer;
        IndexBuffer indexBuffer;
        Effect effect;

        internal InstancingTechnique instancingTechnique;
        /// <summary>HardwareInstancing: the part's elements followed by the instance elements.</summary>
        internal VertexDeclaration vertexDeclaration;
        /// <summary>ShaderInstancing: the part's indices repeated once per instance.</summary>
        internal InstancedIndexBuffer instancedIndexBuffer;

        internal InstancedModelPart(InstancedModel model, ContentReader input, GraphicsDevice graphicsDevice)
        {
            this.model = model;
            this.graphicsDevice = graphicsDevice;

            // Stream order: index count, vertex count, vertex stride (three int32), then the vertex
            // declaration, the vertex buffer, the index buffer and the effect, each as an object.
            indexCount = input.ReadInt32();
            vertexCount = input.ReadInt32();
            vertexStride = input.ReadInt32();
            originalVertexDeclaration = input.ReadObject<VertexDeclaration>();
            vertexBuffer = input.ReadObject<VertexBuffer>();
            indexBuffer = input.ReadObject<IndexBuffer>();
            effect = input.ReadObject<Effect>();
        }

        internal void Initialize(InstancingTechnique technique, VertexElement[] instanceVertexElements)
        {
            instancingTechnique = technique;

            switch (technique)
            {
                case InstancingTechnique.HardwareInstancing:
                    vertexDeclaration = RenderHelper.ExtendVertexDeclaration(originalVertexDeclaration, instanceVertexElements);
                    break;
                case InstancingTechnique.ShaderInstancing:
                    instancedIndexBuffer = InstancedIndexBuffer.Create(indexBuffer, 1, Allow32BitIndexBuffer);
                    break;
            }
        }
    }
}
