// Part of the XNA 3.1 stand-in (see README.md). Real work: the built-in readers for the types that the
// project reads. The comment above each reader gives its layout.
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    // int32
    public class Int32Reader : ContentTypeReader<int> { protected override int Read(ContentReader input, int existingInstance) { return input.ReadInt32(); } }
    // float32
    public class SingleReader : ContentTypeReader<float> { protected override float Read(ContentReader input, float existingInstance) { return input.ReadSingle(); } }
    // one byte, 0 or 1
    public class BooleanReader : ContentTypeReader<bool> { protected override bool Read(ContentReader input, bool existingInstance) { return input.ReadBoolean(); } }
    // one byte
    public class ByteReader : ContentTypeReader<byte> { protected override byte Read(ContentReader input, byte existingInstance) { return input.ReadByte(); } }
    // one UTF-8 character
    public class CharReader : ContentTypeReader<char> { protected override char Read(ContentReader input, char existingInstance) { return input.ReadChar(); } }
    // 7-bit-encoded byte length, then UTF-8
    public class StringReader : ContentTypeReader<string> { protected override string Read(ContentReader input, string existingInstance) { return input.ReadString(); } }
    // int64 ticks
    public class TimeSpanReader : ContentTypeReader<TimeSpan> { protected override TimeSpan Read(ContentReader input, TimeSpan existingInstance) { return new TimeSpan(input.ReadInt64()); } }
    // two float32
    public class Vector2Reader : ContentTypeReader<Vector2> { protected override Vector2 Read(ContentReader input, Vector2 existingInstance) { return input.ReadVector2(); } }
    // three float32
    public class Vector3Reader : ContentTypeReader<Vector3> { protected override Vector3 Read(ContentReader input, Vector3 existingInstance) { return input.ReadVector3(); } }
    // sixteen float32, M11 to M44
    public class MatrixReader : ContentTypeReader<Matrix> { protected override Matrix Read(ContentReader input, Matrix existingInstance) { return input.ReadMatrix(); } }
    // four bytes: R, G, B, A
    public class ColorReader : ContentTypeReader<Color> { protected override Color Read(ContentReader input, Color existingInstance) { return input.ReadColor(); } }

    // four int32: X, Y, Width, Height
    public class RectangleReader : ContentTypeReader<Rectangle>
    {
        protected override Rectangle Read(ContentReader input, Rectangle existingInstance)
        {
            return new Rectangle(input.ReadInt32(), input.ReadInt32(), input.ReadInt32(), input.ReadInt32());
        }
    }

    // the underlying int32
    public class EnumReader<T> : ContentTypeReader<T>
    {
        protected override T Read(ContentReader input, T existingInstance) { return (T)Enum.ToObject(typeof(T), input.ReadInt32()); }
    }

    // a bool that says whether a value follows, then the value's data
    public class NullableReader<T> : ContentTypeReader<T?> where T : struct
    {
        protected override T? Read(ContentReader input, T? existingInstance)
        {
            if (!input.ReadBoolean()) return null;
            return input.ReadObject<T>();
        }
    }

    // int32 count, then ReadObject per item; items go into the existing list when one is given
    public class ListReader<T> : ContentTypeReader<List<T>>
    {
        protected override List<T> Read(ContentReader input, List<T> existingInstance)
        {
            int count = input.ReadInt32();
            List<T> list = existingInstance ?? new List<T>(count);
            for (int i = 0; i < count; i++) list.Add(input.ReadObject<T>());
            return list;
        }
    }

    // int32 count, then ReadObject per item
    public class ArrayReader<T> : ContentTypeReader<T[]>
    {
        protected override T[] Read(ContentReader input, T[] existingInstance)
        {
            T[] array = new T[input.ReadInt32()];
            for (int i = 0; i < array.Length; i++) array[i] = input.ReadObject<T>();
            return array;
        }
    }

    // int32 count, then ReadObject for the key and the value of each entry
    public class DictionaryReader<TKey, TValue> : ContentTypeReader<Dictionary<TKey, TValue>>
    {
        protected override Dictionary<TKey, TValue> Read(ContentReader input, Dictionary<TKey, TValue> existingInstance)
        {
            int count = input.ReadInt32();
            Dictionary<TKey, TValue> dictionary = existingInstance ?? new Dictionary<TKey, TValue>(count);
            for (int i = 0; i < count; i++)
            {
                TKey key = input.ReadObject<TKey>();
                dictionary.Add(key, input.ReadObject<TValue>());
            }
            return dictionary;
        }
    }

    // int32 width, int32 height, int32 SurfaceFormat; a blank placeholder
    public class Texture2DReader : ContentTypeReader<Texture2D>
    {
        protected override Texture2D Read(ContentReader input, Texture2D existingInstance)
        {
            int width = input.ReadInt32();
            int height = input.ReadInt32();
            return new Texture2D(input.GraphicsDevice, width, height, 1, (SurfaceFormat)input.ReadInt32());
        }
    }

    // int32 size, int32 SurfaceFormat; a blank placeholder
    public class TextureCubeReader : ContentTypeReader<TextureCube>
    {
        protected override TextureCube Read(ContentReader input, TextureCube existingInstance)
        {
            int size = input.ReadInt32();
            return new TextureCube(input.GraphicsDevice, size, 1, (SurfaceFormat)input.ReadInt32());
        }
    }

    // int32 technique count, then each technique's name and int32 pass count; int32 parameter count,
    // then each parameter's name
    public class EffectReader : ContentTypeReader<Effect>
    {
        protected override Effect Read(ContentReader input, Effect existingInstance)
        {
            List<KeyValuePair<string, int>> techniques = new List<KeyValuePair<string, int>>();
            for (int i = input.ReadInt32(); i > 0; i--) techniques.Add(new KeyValuePair<string, int>(input.ReadString(), input.ReadInt32()));
            List<string> parameters = new List<string>();
            for (int i = input.ReadInt32(); i > 0; i--) parameters.Add(input.ReadString());
            return new Effect(input.GraphicsDevice, techniques, parameters);
        }
    }

    // int32 element count, then per element: int16 stream, int16 offset, and one byte each for the
    // format, the method, the usage and the usage index
    public class VertexDeclarationReader : ContentTypeReader<VertexDeclaration>
    {
        protected override VertexDeclaration Read(ContentReader input, VertexDeclaration existingInstance)
        {
            VertexElement[] elements = new VertexElement[input.ReadInt32()];
            for (int i = 0; i < elements.Length; i++)
            {
                elements[i] = new VertexElement(input.ReadInt16(), input.ReadInt16(), (VertexElementFormat)input.ReadByte(),
                    (VertexElementMethod)input.ReadByte(), (VertexElementUsage)input.ReadByte(), input.ReadByte());
            }
            return new VertexDeclaration(input.GraphicsDevice, elements);
        }
    }

    // int32 size in bytes, then the bytes
    public class VertexBufferReader : ContentTypeReader<VertexBuffer>
    {
        protected override VertexBuffer Read(ContentReader input, VertexBuffer existingInstance)
        {
            byte[] data = input.ReadBytes(input.ReadInt32());
            VertexBuffer buffer = new VertexBuffer(input.GraphicsDevice, data.Length, BufferUsage.None);
            buffer.SetData(data);
            return buffer;
        }
    }

    // bool (true: 16-bit indices), int32 size in bytes, then the bytes
    public class IndexBufferReader : ContentTypeReader<IndexBuffer>
    {
        protected override IndexBuffer Read(ContentReader input, IndexBuffer existingInstance)
        {
            IndexElementSize size = input.ReadBoolean() ? IndexElementSize.SixteenBits : IndexElementSize.ThirtyTwoBits;
            byte[] data = input.ReadBytes(input.ReadInt32());
            IndexBuffer buffer = new IndexBuffer(input.GraphicsDevice, data.Length, BufferUsage.None, size);
            buffer.SetData(data);
            return buffer;
        }
    }
}
