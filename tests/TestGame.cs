using System;
using System.IO;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Input;

namespace Tests
{
    /// <summary>
    /// A game on the stand-in, run from a temporary folder that is the current directory, with its content under
    /// Content/. Start creates the device and initializes; Frame runs fixed steps.
    /// </summary>
    public class TestGame : Game
    {
        private readonly string previousDirectory = Environment.CurrentDirectory;

        public TestGame()
        {
            Root = Path.Combine(Path.GetTempPath(), "hound-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(ContentRoot = Path.Combine(Root, "Content"));
            Environment.CurrentDirectory = Root;
            Graphics = new GraphicsDeviceManager(this);
            Content.RootDirectory = "Content";
            for (PlayerIndex i = PlayerIndex.One; i <= PlayerIndex.Four; i++) GamePad.SetState(i, new GamePadState());
        }

        public string Root { get; private set; }
        public string ContentRoot { get; private set; }
        public GraphicsDeviceManager Graphics { get; private set; }

        public TestGame Start()
        {
            Graphics.CreateDevice();
            Initialize();
            return this;
        }

        public void Frame(int count = 1)
        {
            for (int i = 0; i < count; i++) Tick();
        }

        /// <summary>Pad one holds these buttons (none: connected, nothing held) and the game runs a frame.</summary>
        public void Press(params Buttons[] buttons)
        {
            GamePad.SetState(PlayerIndex.One, new GamePadState(Vector2.Zero, Vector2.Zero, 0, 0, buttons));
            Frame();
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            Environment.CurrentDirectory = previousDirectory;
            Directory.Delete(Root, true);
        }
    }
}
