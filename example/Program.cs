#region Using Statements
using System;
using Abi_2_Library.Graphics;
using Abi_2_Library.Utility;
using Hound.Graphics.Sprite;
using Hound.Scene;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
#endregion

namespace Example
{
    /// <summary>
    /// A node moved along a two-keyframe timeline in a sprite layer; once a second the frame, the
    /// node's position and a colour from HSV are printed. Exits after three seconds of game time.
    /// </summary>
    public class ExampleGame : Game
    {
        SceneManager sceneManager;

        public ExampleGame()
        {
            new GraphicsDeviceManager(this);
            sceneManager = new SceneManager(this);
            Components.Add(sceneManager);
        }

        protected override void Initialize()
        {
            base.Initialize();
            sceneManager.ChangeScene(new MovingNodeScene(sceneManager));
        }

        static void Main()
        {
            using (ExampleGame game = new ExampleGame())
            {
                game.Run();
            }
        }
    }

    /// <summary>
    /// The scene that the game changes to.
    /// </summary>
    public class MovingNodeScene : Scene
    {
        SpriteManager sprites;
        Node node;
        Timer timer = new Timer(1000);
        int frame;
        int seconds;

        public MovingNodeScene(SceneManager manager) : base(manager)
        {
        }

        protected override void Initialize()
        {
            // From (0,0) at 0 ms to (300,150) at 3000 ms, in a straight line.
            TimeLineController timeline = new TimeLineController();
            timeline.KeyFrames.Add(PositionKey(0, new Vector2(0, 0)));
            timeline.KeyFrames.Add(PositionKey(3000, new Vector2(300, 150)));
            timeline.Reset();

            node = new Node();
            node.Name = "mover";
            node.Controller = timeline;

            sprites = new SpriteManager(Game);
            sprites.Initialize();
            Layer layer = new Layer();
            layer.Sprite = node;
            sprites.AddLayer(layer);
            timer.Start();
        }

        static KeyFrame PositionKey(int time, Vector2 position)
        {
            KeyFrame key = new KeyFrame();
            key.Time = time;
            key.InterpolationType = InterpolationType.Liner;
            KeyFrameCommand command = new KeyFrameCommand();
            command.Type = KeyFrameCommandType.Position;
            command.Position = position;
            key.Commands.Add(command);
            return key;
        }

        protected override void Update(GameTime gametime)
        {
            frame++;
            sprites.Update(gametime);
            if (timer.Tick(gametime))
            {
                timer.ResetOver();
                seconds++;
                // The hue turns a third of the way round each second.
                Color rgb = new HSVColor(seconds / 3f % 1f, 1f, 1f, 1f).ToRgba();
                Console.WriteLine("frame {0}: node at {1}, colour {2}", frame, node.AbsoluteCommand.Position, rgb);
                if (seconds == 3)
                {
                    Game.Exit();
                }
            }
        }

        protected override void Draw(GameTime gametime)
        {
            sprites.Draw(gametime);
        }

        protected override void Dispose()
        {
            sprites.Dispose();
        }
    }
}
