// Part of the XNA 3.1 stand-in (see README.md). Plain stand-ins for the renderer: the device, textures,
// render targets, effects and the sprite batch keep what the project sets and read it back, and draw
// nothing. Real work: vertex and index buffers keep their data, and a vertex declaration its stride.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;

namespace Microsoft.Xna.Framework.Graphics
{
    public enum SurfaceFormat { Unknown, Color, HalfVector4 }
    public enum DepthFormat { Unknown, Depth24Stencil8 }
    public enum MultiSampleType { None }
    public enum SpriteBlendMode { None, AlphaBlend, Additive }
    public enum SpriteSortMode { Deferred, Immediate, Texture, BackToFront, FrontToBack }
    public enum SaveStateMode { None, SaveState }
    [Flags] public enum SpriteEffects { None = 0, FlipHorizontally = 1, FlipVertically = 2 }
    public enum PrimitiveType { PointList = 1, TriangleList = 4, TriangleStrip = 5 }
    [Flags] public enum BufferUsage { None = 0 }
    [Flags] public enum ClearOptions { Target = 1, DepthBuffer = 2, Stencil = 4 }
    public enum IndexElementSize { SixteenBits, ThirtyTwoBits }
    public enum CubeMapFace { PositiveX, NegativeX, PositiveY, NegativeY, PositiveZ, NegativeZ }
    public enum VertexElementFormat { Single, Vector2, Vector3, Vector4, Color, HalfVector2, HalfVector4 }
    public enum VertexElementMethod { Default }
    public enum VertexElementUsage { Position, Color, TextureCoordinate, Normal, BlendIndices, BlendWeight }

    public struct VertexElement
    {
        public VertexElement(short stream, short offset, VertexElementFormat elementFormat,
            VertexElementMethod elementMethod, VertexElementUsage elementUsage, byte usageIndex)
        {
            Stream = stream;
            Offset = offset;
            VertexElementFormat = elementFormat;
            VertexElementMethod = elementMethod;
            VertexElementUsage = elementUsage;
            UsageIndex = usageIndex;
        }

        public short Stream;
        public short Offset;
        public VertexElementFormat VertexElementFormat;
        public VertexElementMethod VertexElementMethod;
        public VertexElementUsage VertexElementUsage;
        public byte UsageIndex;

        /// <summary>The bytes that one element of this format takes.</summary>
        internal int Size
        {
            get
            {
                switch (VertexElementFormat)
                {
                    case VertexElementFormat.Single: return 4;
                    case VertexElementFormat.Vector2: return 8;
                    case VertexElementFormat.Vector3: return 12;
                    case VertexElementFormat.Vector4: return 16;
                    case VertexElementFormat.Color: return 4;
                    case VertexElementFormat.HalfVector2: return 4;
                    default: return 8;
                }
            }
        }
    }

    public class VertexDeclaration : IDisposable
    {
        private readonly VertexElement[] elements;

        public VertexDeclaration(GraphicsDevice graphicsDevice, VertexElement[] elements)
        {
            GraphicsDevice = graphicsDevice;
            this.elements = (VertexElement[])elements.Clone();
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public VertexElement[] GetVertexElements() { return (VertexElement[])elements.Clone(); }

        /// <summary>The end of the furthest element of the stream.</summary>
        public int GetVertexStrideSize(int stream)
        {
            int stride = 0;
            foreach (VertexElement element in elements)
            {
                if (element.Stream == stream) stride = Math.Max(stride, element.Offset + element.Size);
            }
            return stride;
        }

        public void Dispose() { }
    }

    /// <summary>Keeps the bytes given to SetData and gives them back from GetData.</summary>
    public abstract class GraphicsBuffer : IDisposable
    {
        protected byte[] data;

        protected GraphicsBuffer(GraphicsDevice graphicsDevice, int sizeInBytes)
        {
            GraphicsDevice = graphicsDevice;
            data = new byte[sizeInBytes];
        }

        public GraphicsDevice GraphicsDevice { get; private set; }
        public int SizeInBytes { get { return data.Length; } }
        public bool IsDisposed { get; private set; }

        public void SetData<T>(T[] data) where T : struct { SetData(0, data, 0, data.Length); }

        public void SetData<T>(int offsetInBytes, T[] data, int startIndex, int elementCount) where T : struct
        {
            byte[] bytes = MemoryMarshal.AsBytes(new ReadOnlySpan<T>(data, startIndex, elementCount)).ToArray();
            if (offsetInBytes + bytes.Length > this.data.Length) throw new ArgumentOutOfRangeException("elementCount");
            Buffer.BlockCopy(bytes, 0, this.data, offsetInBytes, bytes.Length);
        }

        public void GetData<T>(T[] data) where T : struct
        {
            Span<byte> target = MemoryMarshal.AsBytes(new Span<T>(data));
            new ReadOnlySpan<byte>(this.data, 0, Math.Min(this.data.Length, target.Length)).CopyTo(target);
        }

        public void Dispose() { IsDisposed = true; }
    }

    public class VertexBuffer : GraphicsBuffer
    {
        /// <summary>
        /// This stub ignores usage and keeps no record of it, while XNA's buffers keep the usage
        /// they were created with.
        /// </summary>
        public VertexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage)
            : base(graphicsDevice, sizeInBytes) { }
    }

    public class IndexBuffer : GraphicsBuffer
    {
        public IndexBuffer(GraphicsDevice graphicsDevice, int sizeInBytes, BufferUsage usage, IndexElementSize elementSize)
            : base(graphicsDevice, sizeInBytes)
        {
            IndexElementSize = elementSize;
        }

        public IndexElementSize IndexElementSize { get; private set; }
    }

    public struct Viewport
    {
        public int X;
        public int Y;
        public int Width;
        public int Height;
        public float MinDepth;
        public float MaxDepth;

        public float AspectRatio { get { return Height == 0 ? 0f : (float)Width / Height; } }
    }

    public class GraphicsDeviceCapabilities
    {
        /// <summary>
        /// This stub always reports 3.0, while XNA reports what the hardware supports.
        /// </summary>
        public Version PixelShaderVersion { get { return new Version(3, 0); } }
    }

    public class VertexStream
    {
        public VertexBuffer VertexBuffer { get; private set; }

        /// <summary>
        /// This stub keeps only the buffer and ignores offsetInBytes and vertexStride, while XNA's
        /// VertexStream keeps both and exposes them as OffsetInBytes and VertexStride.
        /// </summary>
        public void SetSource(VertexBuffer vertexBuffer, int offsetInBytes, int vertexStride)
        {
            VertexBuffer = vertexBuffer;
        }
    }

    public class VertexStreamCollection
    {
        private readonly VertexStream[] streams = { new VertexStream(), new VertexStream(), new VertexStream(), new VertexStream() };
        public VertexStream this[int index] { get { return streams[index]; } }
    }

    /// <summary>The stand-in device: keeps its targets, buffers and declaration and counts what it is asked to draw.</summary>
    public class GraphicsDevice : IDisposable
    {
        private readonly RenderTarget[] renderTargets = new RenderTarget[4];

        public GraphicsDevice(int backBufferWidth, int backBufferHeight)
        {
            Viewport = new Viewport { Width = backBufferWidth, Height = backBufferHeight, MaxDepth = 1f };
            DepthStencilBuffer = new DepthStencilBuffer(this, backBufferWidth, backBufferHeight, DepthFormat.Depth24Stencil8);
            GraphicsDeviceCapabilities = new GraphicsDeviceCapabilities();
            Vertices = new VertexStreamCollection();
        }

        public Viewport Viewport { get; set; }
        public DepthStencilBuffer DepthStencilBuffer { get; set; }
        public VertexDeclaration VertexDeclaration { get; set; }
        public VertexStreamCollection Vertices { get; private set; }
        public GraphicsDeviceCapabilities GraphicsDeviceCapabilities { get; private set; }
        /// <summary>Each DrawPrimitives call's type and primitive count, in order.</summary>
        public List<KeyValuePair<PrimitiveType, int>> DrawnPrimitives { get; } = new List<KeyValuePair<PrimitiveType, int>>();
        public bool IsDisposed { get; private set; }

        public void SetRenderTarget(int renderTargetIndex, RenderTarget2D renderTarget)
        {
            renderTargets[renderTargetIndex] = renderTarget;
        }

        public void SetRenderTarget(int renderTargetIndex, RenderTargetCube renderTarget, CubeMapFace faceType)
        {
            renderTargets[renderTargetIndex] = renderTarget;
            if (renderTarget != null) renderTarget.Face = faceType;
        }

        public RenderTarget GetRenderTarget(int renderTargetIndex) { return renderTargets[renderTargetIndex]; }

        public void Clear(Color color) { }
        public void Clear(ClearOptions options, Color color, float depth, int stencil) { }

        /// <summary>
        /// This stub records the call even when VertexDeclaration is null, while XNA throws
        /// InvalidOperationException when no vertex declaration is set before a draw.
        /// </summary>
        public void DrawPrimitives(PrimitiveType primitiveType, int startVertex, int primitiveCount)
        {
            DrawnPrimitives.Add(new KeyValuePair<PrimitiveType, int>(primitiveType, primitiveCount));
        }

        public void Dispose() { IsDisposed = true; }
    }

    public abstract class GraphicsResource : IDisposable
    {
        public GraphicsDevice GraphicsDevice { get; protected set; }
        public string Name { get; set; }
        public bool IsDisposed { get; private set; }
        public void Dispose() { IsDisposed = true; }
    }

    public class DepthStencilBuffer : GraphicsResource
    {
        /// <summary>
        /// This stub ignores format, while XNA's DepthStencilBuffer keeps it and exposes it as
        /// Format.
        /// </summary>
        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
        }

        public DepthStencilBuffer(GraphicsDevice graphicsDevice, int width, int height, DepthFormat format,
            MultiSampleType multiSampleType, int multiSampleQuality)
            : this(graphicsDevice, width, height, format)
        {
            MultiSampleType = multiSampleType;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public MultiSampleType MultiSampleType { get; private set; }
    }

    public abstract class Texture : GraphicsResource
    {
    }

    /// <summary>A blank placeholder texture of a size and format.</summary>
    public class Texture2D : Texture
    {
        /// <summary>
        /// This stub ignores numberLevels and format, as TextureCube below also does, while XNA's
        /// textures keep both and expose them as LevelCount and Format.
        /// </summary>
        public Texture2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
        }

        public int Width { get; private set; }
        public int Height { get; private set; }
    }

    public class TextureCube : Texture
    {
        public TextureCube(GraphicsDevice graphicsDevice, int size, int numberLevels, SurfaceFormat format)
        {
            GraphicsDevice = graphicsDevice;
            Size = size;
        }

        public int Size { get; private set; }
    }

    public abstract class RenderTarget : GraphicsResource
    {
    }

    public class RenderTarget2D : RenderTarget
    {
        private readonly Texture2D texture;

        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format)
        {
            GraphicsDevice = graphicsDevice;
            Width = width;
            Height = height;
            texture = new Texture2D(graphicsDevice, width, height, numberLevels, format);
        }

        /// <summary>
        /// This overload ignores multiSampleType and multiSampleQuality, while XNA's render target
        /// keeps them and exposes them.
        /// </summary>
        public RenderTarget2D(GraphicsDevice graphicsDevice, int width, int height, int numberLevels, SurfaceFormat format,
            MultiSampleType multiSampleType, int multiSampleQuality)
            : this(graphicsDevice, width, height, numberLevels, format) { }

        public int Width { get; private set; }
        public int Height { get; private set; }
        public Texture2D GetTexture() { return texture; }
    }

    public class RenderTargetCube : RenderTarget
    {
        private readonly TextureCube texture;

        public RenderTargetCube(GraphicsDevice graphicsDevice, int size, int numberLevels, SurfaceFormat format)
        {
            GraphicsDevice = graphicsDevice;
            Size = size;
            texture = new TextureCube(graphicsDevice, size, numberLevels, format);
        }

        public int Size { get; private set; }
        /// <summary>The face last bound through SetRenderTarget.</summary>
        public CubeMapFace Face { get; internal set; }
        public TextureCube GetTexture() { return texture; }
    }
}
