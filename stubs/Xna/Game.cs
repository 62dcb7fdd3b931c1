// Part of the XNA 3.1 stand-in (see README.md). Real work: the game plumbing (Game with its fixed-step Run
// loop, components, services and GameTime); GraphicsDeviceManager makes the stand-in device.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;

namespace Microsoft.Xna.Framework
{
    public enum PlayerIndex { One, Two, Three, Four }

    public class GameTime
    {
        public GameTime() { }

        public GameTime(TimeSpan totalRealTime, TimeSpan elapsedRealTime, TimeSpan totalGameTime, TimeSpan elapsedGameTime)
        {
            // This stub keeps only the elapsed game time, while XNA's GameTime also keeps and
            // exposes the total and real times passed to it here.
            ElapsedGameTime = elapsedGameTime;
        }

        public TimeSpan ElapsedGameTime { get; private set; }
    }

    public interface IGameComponent
    {
        void Initialize();
    }

    public interface IUpdateable
    {
        bool Enabled { get; }
        int UpdateOrder { get; }
        event EventHandler EnabledChanged;
        event EventHandler UpdateOrderChanged;
        void Update(GameTime gameTime);
    }

    public interface IDrawable
    {
        bool Visible { get; }
        int DrawOrder { get; }
        event EventHandler VisibleChanged;
        event EventHandler DrawOrderChanged;
        void Draw(GameTime gameTime);
    }

    public interface IGraphicsDeviceService
    {
        GraphicsDevice GraphicsDevice { get; }
        event EventHandler DeviceCreated;
        event EventHandler DeviceDisposing;
    }

    public interface IGraphicsDeviceManager
    {
        void CreateDevice();
    }

    public class GameServiceContainer : IServiceProvider
    {
        private readonly Dictionary<Type, object> services = new Dictionary<Type, object>();

        public void AddService(Type type, object provider)
        {
            if (services.ContainsKey(type))
            {
                throw new ArgumentException("A service of this type is already added.", "type");
            }
            services.Add(type, provider);
        }

        public object GetService(Type type)
        {
            object provider;
            return services.TryGetValue(type, out provider) ? provider : null;
        }
    }

    public class GameComponentCollectionEventArgs : EventArgs
    {
        public GameComponentCollectionEventArgs(IGameComponent gameComponent) { GameComponent = gameComponent; }
        public IGameComponent GameComponent { get; private set; }
    }

    public sealed class GameComponentCollection : Collection<IGameComponent>
    {
        public event EventHandler<GameComponentCollectionEventArgs> ComponentAdded;
        public event EventHandler<GameComponentCollectionEventArgs> ComponentRemoved;

        /// <summary>
        /// This stub adds the same component a second time and raises ComponentAdded again, while
        /// XNA's collection throws ArgumentException for a component it already holds.
        /// </summary>
        protected override void InsertItem(int index, IGameComponent item)
        {
            base.InsertItem(index, item);
            if (ComponentAdded != null) ComponentAdded(this, new GameComponentCollectionEventArgs(item));
        }

        protected override void RemoveItem(int index)
        {
            IGameComponent item = this[index];
            base.RemoveItem(index);
            if (ComponentRemoved != null) ComponentRemoved(this, new GameComponentCollectionEventArgs(item));
        }

        protected override void ClearItems()
        {
            while (Count > 0) RemoveItem(Count - 1);
        }
    }

    public class GameComponent : IGameComponent, IUpdateable, IDisposable
    {
        private bool enabled = true;
        private int updateOrder;

        public GameComponent(Game game) { Game = game; }

        public Game Game { get; private set; }
        public event EventHandler EnabledChanged;
        public event EventHandler UpdateOrderChanged;
        public event EventHandler Disposed;

        public bool Enabled
        {
            get { return enabled; }
            set { if (enabled != value) { enabled = value; if (EnabledChanged != null) EnabledChanged(this, EventArgs.Empty); } }
        }

        public int UpdateOrder
        {
            get { return updateOrder; }
            set { if (updateOrder != value) { updateOrder = value; if (UpdateOrderChanged != null) UpdateOrderChanged(this, EventArgs.Empty); } }
        }

        public virtual void Initialize() { }
        public virtual void Update(GameTime gameTime) { }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (Game != null) Game.Components.Remove(this);
                if (Disposed != null) Disposed(this, EventArgs.Empty);
            }
        }
    }

    public class DrawableGameComponent : GameComponent, IDrawable
    {
        private bool visible = true;
        private int drawOrder;
        private bool initialized;
        private IGraphicsDeviceService deviceService;

        public DrawableGameComponent(Game game) : base(game) { }

        public event EventHandler VisibleChanged;
        public event EventHandler DrawOrderChanged;

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                if (deviceService == null) throw new InvalidOperationException("The component is not initialized.");
                return deviceService.GraphicsDevice;
            }
        }

        public bool Visible
        {
            get { return visible; }
            set { if (visible != value) { visible = value; if (VisibleChanged != null) VisibleChanged(this, EventArgs.Empty); } }
        }

        public int DrawOrder
        {
            get { return drawOrder; }
            set { if (drawOrder != value) { drawOrder = value; if (DrawOrderChanged != null) DrawOrderChanged(this, EventArgs.Empty); } }
        }

        public override void Initialize()
        {
            base.Initialize();
            if (!initialized)
            {
                deviceService = Game.Services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                if (deviceService == null) throw new InvalidOperationException("No IGraphicsDeviceService is registered.");
                deviceService.DeviceCreated += delegate { LoadContent(); };
                deviceService.DeviceDisposing += delegate { UnloadContent(); };
                if (deviceService.GraphicsDevice != null) LoadContent();
            }
            initialized = true;
        }

        public virtual void Draw(GameTime gameTime) { }
        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        protected override void Dispose(bool disposing)
        {
            if (disposing) UnloadContent();
            base.Dispose(disposing);
        }
    }

    public class Game : IDisposable
    {
        /// <summary>The fixed step of Run and Tick.</summary>
        private static readonly TimeSpan TargetElapsedTime = TimeSpan.FromTicks(TimeSpan.TicksPerSecond / 60);

        private readonly List<IGameComponent> pendingInitialize = new List<IGameComponent>();
        private bool initialized;
        private bool exiting;
        private TimeSpan totalTime;

        public Game()
        {
            Services = new GameServiceContainer();
            Components = new GameComponentCollection();
            Components.ComponentAdded += delegate(object sender, GameComponentCollectionEventArgs e)
            {
                if (initialized) e.GameComponent.Initialize();
                else pendingInitialize.Add(e.GameComponent);
            };
            Components.ComponentRemoved += delegate(object sender, GameComponentCollectionEventArgs e)
            {
                pendingInitialize.Remove(e.GameComponent);
            };
            Content = new ContentManager(Services);
        }

        public GameServiceContainer Services { get; private set; }
        public GameComponentCollection Components { get; private set; }
        public ContentManager Content { get; set; }

        public GraphicsDevice GraphicsDevice
        {
            get
            {
                IGraphicsDeviceService service = Services.GetService(typeof(IGraphicsDeviceService)) as IGraphicsDeviceService;
                return service == null ? null : service.GraphicsDevice;
            }
        }

        /// <summary>Creates the device, initializes, then runs fixed steps until Exit.</summary>
        public void Run()
        {
            IGraphicsDeviceManager manager = Services.GetService(typeof(IGraphicsDeviceManager)) as IGraphicsDeviceManager;
            if (manager != null) manager.CreateDevice();
            Initialize();
            // This stub runs its steps back to back and never waits for real time, while XNA's
            // fixed-step loop waits until a step's worth of real time has passed.
            while (!exiting)
            {
                Tick();
            }
        }

        /// <summary>Runs one fixed step: Update, then Draw.</summary>
        public void Tick()
        {
            totalTime += TargetElapsedTime;
            GameTime gameTime = new GameTime(totalTime, TargetElapsedTime, totalTime, TargetElapsedTime);
            Update(gameTime);
            if (!exiting) Draw(gameTime);
        }

        public void Exit() { exiting = true; }

        protected virtual void Initialize()
        {
            while (pendingInitialize.Count > 0)
            {
                IGameComponent component = pendingInitialize[0];
                pendingInitialize.RemoveAt(0);
                component.Initialize();
            }
            initialized = true;
            if (GraphicsDevice != null) LoadContent();
        }

        protected virtual void LoadContent() { }
        protected virtual void UnloadContent() { }

        protected virtual void Update(GameTime gameTime)
        {
            List<IUpdateable> list = new List<IUpdateable>();
            foreach (IGameComponent component in Components)
            {
                IUpdateable updateable = component as IUpdateable;
                if (updateable != null && updateable.Enabled) list.Add(updateable);
            }
            // A stable sort keeps components of the same order in the order they were added.
            foreach (IUpdateable updateable in SortStable(list, delegate(IUpdateable u) { return u.UpdateOrder; }))
            {
                updateable.Update(gameTime);
            }
        }

        protected virtual void Draw(GameTime gameTime)
        {
            List<IDrawable> list = new List<IDrawable>();
            foreach (IGameComponent component in Components)
            {
                IDrawable drawable = component as IDrawable;
                if (drawable != null && drawable.Visible) list.Add(drawable);
            }
            foreach (IDrawable drawable in SortStable(list, delegate(IDrawable d) { return d.DrawOrder; }))
            {
                drawable.Draw(gameTime);
            }
        }

        private static List<T> SortStable<T>(List<T> list, Func<T, int> order)
        {
            return new List<T>(System.Linq.Enumerable.OrderBy(list, order));
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                UnloadContent();
                IGameComponent[] components = new IGameComponent[Components.Count];
                Components.CopyTo(components, 0);
                foreach (IGameComponent component in components)
                {
                    IDisposable disposable = component as IDisposable;
                    if (disposable != null) disposable.Dispose();
                }
            }
        }
    }

    /// <summary>Makes the stand-in device at the preferred back-buffer size and serves it.</summary>
    public class GraphicsDeviceManager : IGraphicsDeviceService, IGraphicsDeviceManager, IDisposable
    {
        public GraphicsDeviceManager(Game game)
        {
            if (game == null) throw new ArgumentNullException("game");
            PreferredBackBufferWidth = 800;
            PreferredBackBufferHeight = 600;
            game.Services.AddService(typeof(IGraphicsDeviceManager), this);
            game.Services.AddService(typeof(IGraphicsDeviceService), this);
        }

        public int PreferredBackBufferWidth { get; set; }
        public int PreferredBackBufferHeight { get; set; }
        public GraphicsDevice GraphicsDevice { get; private set; }
        public event EventHandler DeviceCreated;
        public event EventHandler DeviceDisposing;

        public void CreateDevice()
        {
            GraphicsDevice = new GraphicsDevice(PreferredBackBufferWidth, PreferredBackBufferHeight);
            if (DeviceCreated != null) DeviceCreated(this, EventArgs.Empty);
        }

        public void Dispose()
        {
            // This stub drops the device without disposing it, so the device's IsDisposed stays
            // false, while XNA's GraphicsDeviceManager disposes its device.
            if (GraphicsDevice != null && DeviceDisposing != null) DeviceDisposing(this, EventArgs.Empty);
            GraphicsDevice = null;
        }
    }
}
