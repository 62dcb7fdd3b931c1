using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

// Content is loaded relative to the current directory, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// The tests' one .xnb writer, in the stand-in's layout: a header, the type reader table, the count of shared
    /// resources, the primary object, then each shared resource.
    /// </summary>
    public sealed class Xnb
    {
        private readonly List<Type> readers = new List<Type>();
        private readonly List<Action<Xnb>> shared = new List<Action<Xnb>>();

        public BinaryWriter W { get; private set; }

        private Xnb(BinaryWriter writer) { W = writer; }

        /// <summary>Writes root/asset.xnb with the primary object that <paramref name="primary"/> writes.</summary>
        public static void Write(string root, string asset, Action<Xnb> primary)
        {
            MemoryStream body = new MemoryStream();
            Xnb xnb = new Xnb(new BinaryWriter(body, Encoding.UTF8));
            primary(xnb);
            for (int i = 0; i < xnb.shared.Count; i++) xnb.shared[i](xnb);

            MemoryStream file = new MemoryStream();
            BinaryWriter w = new BinaryWriter(file, Encoding.UTF8);
            w.Write(Encoding.ASCII.GetBytes("XNB"));
            w.Write((byte)'w');
            w.Write((byte)3);
            w.Write((byte)0);
            w.Write(0);
            w.Write7BitEncodedInt(xnb.readers.Count);
            foreach (Type reader in xnb.readers)
            {
                w.Write(reader.AssemblyQualifiedName);
                w.Write(0);
            }
            w.Write7BitEncodedInt(xnb.shared.Count);
            w.Write(body.ToArray());
            w.Flush();
            byte[] bytes = file.ToArray();
            BitConverter.GetBytes(bytes.Length).CopyTo(bytes, 6);
            string path = Path.Combine(root, asset + ".xnb");
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, bytes);
        }

        /// <summary>An object read by <typeparamref name="TReader"/>: its reader number, then its data.</summary>
        public Xnb Obj<TReader>(Action<Xnb> data) where TReader : ContentTypeReader
        {
            return Obj(typeof(TReader), data);
        }

        public Xnb Obj(Type reader, Action<Xnb> data)
        {
            int index = readers.IndexOf(reader);
            if (index < 0) { readers.Add(reader); index = readers.Count - 1; }
            W.Write7BitEncodedInt(index + 1);
            data(this);
            return this;
        }

        public Xnb Null() { W.Write7BitEncodedInt(0); return this; }

        /// <summary>A shared resource's number here, its object written at the end of the file.</summary>
        public Xnb Shared(Action<Xnb> obj) { shared.Add(obj); W.Write7BitEncodedInt(shared.Count); return this; }

        public Xnb Int(int v) { return Obj<Int32Reader>(o => o.W.Write(v)); }
        public Xnb Float(float v) { return Obj<SingleReader>(o => o.W.Write(v)); }
        public Xnb Bool(bool v) { return Obj<BooleanReader>(o => o.W.Write(v)); }
        public Xnb Str(string v) { return v == null ? Null() : Obj<Microsoft.Xna.Framework.Content.StringReader>(o => o.W.Write(v)); }
        public Xnb Vec2(float x, float y) { return Obj<Vector2Reader>(o => { o.W.Write(x); o.W.Write(y); }); }
        public Xnb Vec3(Vector3 v) { return Obj<Vector3Reader>(o => { o.W.Write(v.X); o.W.Write(v.Y); o.W.Write(v.Z); }); }
        public Xnb Rect(int x, int y, int width, int height) { return Obj<RectangleReader>(o => { o.W.Write(x); o.W.Write(y); o.W.Write(width); o.W.Write(height); }); }
        public Xnb Col(Color c) { return Obj<ColorReader>(o => WriteColor(o.W, c)); }
        public Xnb Mat(Matrix m) { return Obj<MatrixReader>(o => WriteMatrix(o.W, m)); }
        public Xnb Time(TimeSpan t) { return Obj<TimeSpanReader>(o => o.W.Write(t.Ticks)); }
        public Xnb Enum<T>(T v) where T : struct { return Obj<EnumReader<T>>(o => o.W.Write(Convert.ToInt32(v))); }

        /// <summary>A List&lt;T&gt;: its count, then each item as <paramref name="item"/> writes it.</summary>
        public Xnb List<T>(int count, Action<Xnb, int> item)
        {
            return Obj(typeof(ListReader<T>), x => { x.W.Write(count); for (int i = 0; i < count; i++) item(x, i); });
        }

        public Xnb Texture(int width, int height)
        {
            return Obj<Texture2DReader>(o => { o.W.Write(width); o.W.Write(height); o.W.Write((int)SurfaceFormat.Color); });
        }

        /// <summary>A font in the layout that both font readers read; every glyph is 8 wide with 1 before and after it.</summary>
        public Xnb Font(Type reader, string characters, int lineSpacing, float spacing, char? defaultCharacter)
        {
            return Obj(reader, x =>
            {
                x.Texture(256, 256);
                x.List<char>(characters.Length, (y, i) => y.Obj<CharReader>(o => o.W.Write(characters[i])));
                x.List<Rectangle>(characters.Length, (y, i) => y.Rect(0, 2, 8, 10));
                x.Obj(typeof(NullableReader<char>), y => { y.W.Write(defaultCharacter.HasValue); if (defaultCharacter.HasValue) y.Obj<CharReader>(o => o.W.Write(defaultCharacter.Value)); });
                x.List<Rectangle>(characters.Length, (y, i) => y.Rect(i * 8, 0, 8, 12));
                x.List<Vector3>(characters.Length, (y, i) => y.Vec3(new Vector3(1, 8, 1)));
                x.Int(lineSpacing).Float(spacing);
            });
        }

        /// <summary>An effect with these techniques, of one pass each, and parameters.</summary>
        public Xnb Effect(string[] techniques, params string[] parameters)
        {
            return Obj<EffectReader>(o =>
            {
                o.W.Write(techniques.Length);
                foreach (string t in techniques) { o.W.Write(t); o.W.Write(1); }
                o.W.Write(parameters.Length);
                foreach (string p in parameters) o.W.Write(p);
            });
        }

        public static void WriteColor(BinaryWriter w, Color c) { w.Write(c.R); w.Write(c.G); w.Write(c.B); w.Write(c.A); }

        public static void WriteMatrix(BinaryWriter w, Matrix m)
        {
            foreach (float f in new[] { m.M11, m.M12, m.M13, m.M14, m.M21, m.M22, m.M23, m.M24,
                m.M31, m.M32, m.M33, m.M34, m.M41, m.M42, m.M43, m.M44 }) w.Write(f);
        }
    }
}
