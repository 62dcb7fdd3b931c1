// Part of the XNA 3.1 stand-in (see README.md). Real work: loading .xnb content in the layout that
// README.md gives, with one cached object per asset, shared resources and external references.
using System;
using System.Collections.Generic;
using System.IO;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework.Content
{
    public class ContentLoadException : Exception
    {
        public ContentLoadException(string message) : base(message) { }
        public ContentLoadException(string message, Exception innerException) : base(message, innerException) { }
    }

    public class ContentManager : IDisposable
    {
        private readonly Dictionary<string, object> loaded = new Dictionary<string, object>();

        public ContentManager(IServiceProvider serviceProvider) : this(serviceProvider, "") { }

        public ContentManager(IServiceProvider serviceProvider, string rootDirectory)
        {
            if (serviceProvider == null) throw new ArgumentNullException("serviceProvider");
            ServiceProvider = serviceProvider;
            RootDirectory = rootDirectory;
        }

        public IServiceProvider ServiceProvider { get; private set; }

        /// <summary>Relative to the current directory.</summary>
        public string RootDirectory { get; set; }

        public virtual T Load<T>(string assetName)
        {
            if (assetName == null) throw new ArgumentNullException("assetName");
            string key = assetName.Replace('\\', '/');
            object asset;
            if (loaded.TryGetValue(key, out asset))
            {
                if (!(asset is T)) throw new ContentLoadException("Asset " + assetName + " is not a " + typeof(T) + ".");
                return (T)asset;
            }
            string path = Path.Combine(RootDirectory ?? "", key + ".xnb");
            if (!File.Exists(path)) throw new ContentLoadException("File not found: " + path, new FileNotFoundException(path));
            using (FileStream stream = File.OpenRead(path))
            using (ContentReader reader = new ContentReader(this, stream, key))
            {
                T result = reader.ReadAsset<T>();
                loaded[key] = result;
                return result;
            }
        }

        public virtual void Unload()
        {
            foreach (object asset in loaded.Values)
            {
                IDisposable disposable = asset as IDisposable;
                if (disposable != null) disposable.Dispose();
            }
            loaded.Clear();
        }

        public void Dispose() { Unload(); }
    }

    public sealed class ContentReader : BinaryReader
    {
        private ContentTypeReader[] readers;
        private List<Action<object>>[] sharedFixups;

        internal ContentReader(ContentManager manager, Stream stream, string assetName) : base(stream)
        {
            ContentManager = manager;
            AssetName = assetName;
        }

        public ContentManager ContentManager { get; private set; }
        public string AssetName { get; private set; }

        internal T ReadAsset<T>()
        {
            if (ReadByte() != 'X' || ReadByte() != 'N' || ReadByte() != 'B')
            {
                throw new ContentLoadException(AssetName + " is not an XNB file.");
            }
            // This stub reads platform, version and flags and then ignores them, so it never
            // unpacks a compressed file, while XNA checks the platform and version and unpacks
            // compressed content.
            ReadByte(); // platform
            ReadByte(); // version
            ReadByte(); // flags
            ReadInt32(); // file size
            readers = new ContentTypeReader[Read7BitEncodedInt()];
            for (int i = 0; i < readers.Length; i++)
            {
                string name = ReadString();
                ReadInt32(); // reader version
                Type type = Type.GetType(name);
                if (type == null) throw new ContentLoadException("Cannot find the type reader " + name + ".");
                readers[i] = (ContentTypeReader)Activator.CreateInstance(type, true);
            }
            sharedFixups = new List<Action<object>>[Read7BitEncodedInt()];
            T result = ReadObject<T>();
            for (int i = 0; i < sharedFixups.Length; i++)
            {
                object shared = ReadObject<object>();
                if (sharedFixups[i] != null)
                {
                    foreach (Action<object> fixup in sharedFixups[i]) fixup(shared);
                }
            }
            return result;
        }

        public T ReadObject<T>() { return ReadObject<T>(default(T)); }

        public T ReadObject<T>(T existingInstance)
        {
            int index = Read7BitEncodedInt();
            if (index == 0) return default(T);
            if (index > readers.Length) throw new ContentLoadException("Bad type reader index " + index + " in " + AssetName + ".");
            return (T)readers[index - 1].Read(this, existingInstance);
        }

        public T ReadExternalReference<T>()
        {
            string name = ReadString();
            if (name.Length == 0) return default(T);
            string folder = Path.GetDirectoryName(AssetName);
            return ContentManager.Load<T>(string.IsNullOrEmpty(folder) ? name : folder + "/" + name);
        }

        public void ReadSharedResource<T>(Action<T> fixup)
        {
            int index = Read7BitEncodedInt();
            if (index == 0) return;
            if (sharedFixups[index - 1] == null) sharedFixups[index - 1] = new List<Action<object>>();
            sharedFixups[index - 1].Add(delegate(object value) { fixup((T)value); });
        }

        public Vector2 ReadVector2() { return new Vector2(ReadSingle(), ReadSingle()); }
        public Vector3 ReadVector3() { return new Vector3(ReadSingle(), ReadSingle(), ReadSingle()); }
        public Color ReadColor() { return new Color(ReadByte(), ReadByte(), ReadByte(), ReadByte()); }

        public Matrix ReadMatrix()
        {
            return new Matrix(ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(),
                ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle(), ReadSingle());
        }

        internal GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = ContentManager.ServiceProvider.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                if (service == null) throw new ContentLoadException("No IGraphicsDeviceService to load " + AssetName + " with.");
                return service.GraphicsDevice;
            }
        }
    }

    public abstract class ContentTypeReader
    {
        protected internal abstract object Read(ContentReader input, object existingInstance);
    }

    public abstract class ContentTypeReader<T> : ContentTypeReader
    {
        protected internal override object Read(ContentReader input, object existingInstance)
        {
            return Read(input, existingInstance == null ? default(T) : (T)existingInstance);
        }

        protected abstract T Read(ContentReader input, T existingInstance);
    }
}
