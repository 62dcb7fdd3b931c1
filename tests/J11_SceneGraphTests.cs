/*
 * Checks the scene graph. Nodes added to a SceneGraphManager are updated through their IController
 * and drawn once per pass of each registered draw event. Children inherit their parent's
 * transform, and cameras aim from one node at another. The two test node types record draw passes
 * and move on every update, so update and draw can be told apart. The tests also cover cloning,
 * lookup by name, DepthCamera placement, and the errors for re-added nodes and cameras without
 * targets.
 */
using System;
using System.Collections.Generic;
using Hound.Graphics;
using Hound.Graphics.SceneGraph;
using Microsoft.Xna.Framework;
using Xunit;

namespace Tests
{
    public class J11_SceneGraphTests
    {
        /// <summary>A node that keeps each pass it is drawn in.</summary>
        private class DrawnNode : SceneGraphNode
        {
            public readonly List<int> Passes = new List<int>();
            public DrawnNode(SceneGraphManager manager) : base(manager) { }
            protected override void Draw(SceneGraphNode parent, GameTime gametime, IDrawEvent drawevent, int pass) { Passes.Add(pass); }
        }

        /// <summary>Moves its node up by one each update.</summary>
        private class Rise : IController
        {
            /// <summary>
            /// Moving by Vector3.Up on each update makes the number of updates show in the
            /// position.
            /// </summary>
            public void UpdateNode(SceneGraphNode target, GameTime gameTime) { target.Position += Vector3.Up; }
        }

        /// <summary>
        /// Compares to four decimals because the rotation comes from a square root.
        /// </summary>
        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.Equal(expected.X, actual.X, 4);
            Assert.Equal(expected.Y, actual.Y, 4);
            Assert.Equal(expected.Z, actual.Z, 4);
        }

        [Fact]
        public void J11_SceneGraphAndCameras()
        {
            using (TestGame game = new TestGame())
            {
                SceneGraphManager graph = new SceneGraphManager(game);
                game.Components.Add(graph);
                game.Start();

                // A parent turned a quarter about Y carries its child's offset round with it.
                float half = (float)Math.Sqrt(0.5);
                // The quaternion (0, √0.5, 0, √0.5) turns 90 degrees about Y, which takes +X to
                // −Z.
                SceneGraphNode parent = new SceneGraphNode(graph) { Name = "parent", Position = new Vector3(10, 0, 0), Rotation = new Quaternion(0, half, 0, half) };
                DrawnNode child = new DrawnNode(graph) { Name = "child", Position = new Vector3(1, 0, 0), Controller = new Rise() };
                parent.AddChild(child);
                graph.AddNode(parent);
                SceneGraphCamera camera = new SceneGraphCamera(graph) { Position = parent, LookAt = child };
                graph.AddNode(camera);
                graph.CurrentCamera = camera;
                graph.AddDrawEvent(new BasicDrawEvent(game.GraphicsDevice));
                game.Frame();

                // The child's (1, 0, 0) turns to (0, 0, −1), Rise adds (0, 1, 0) on the one
                // update, and the parent's (10, 0, 0) moves the result to (10, 1, −1).
                Near(new Vector3(10, 1, -1), Vector3.Transform(Vector3.Zero, child.AbsoluteTransform));
                // The camera looks from the parent node's world position to the child's.
                Assert.Equal(Matrix.CreateLookAt(new Vector3(10, 0, 0), Vector3.Transform(Vector3.Zero, child.AbsoluteTransform), Vector3.Up), camera.View);
                // The default projection has a 45 degree field of view, a 4:3 aspect, and planes
                // at 1 and 1000000.
                Assert.Equal(Matrix.CreatePerspectiveFieldOfView(MathHelper.ToRadians(45), 4f / 3f, 1, 1000000), camera.Projection);
                // BasicDrawEvent gives a single pass, numbered 0.
                Assert.Equal(new[] { 0 }, child.Passes);

                // CloneNodes copies the children too, so the copy finds its own "child".
                SceneGraphNode copy = parent.CloneNodes();
                Assert.NotSame(child, copy.FindNode("child"));
                Assert.Same(child, parent.FindNode("child"));
                Assert.Null(parent.FindNode("none"));

                DepthCamera depth = new DepthCamera(game) { LookAt = new Vector3(0, 0, 0) };
                depth.Update(new GameTime());
                // With LookAt at the origin, the depth camera sits at (0, 70, 300).
                Assert.Equal(new Vector3(0, 70, 300), depth.Position);
                Assert.Equal(Matrix.CreateLookAt(new Vector3(0, 70, 300), Vector3.Zero, Vector3.Up), depth.View);
            }
        }

        [Fact]
        public void DisabledNodesAndMissingCameraTargets()
        {
            using (TestGame game = new TestGame())
            {
                SceneGraphManager graph = new SceneGraphManager(game);
                game.Components.Add(graph);
                game.Start();
                DrawnNode node = new DrawnNode(graph) { Controller = new Rise(), Visible = false };
                graph.AddNode(node);
                graph.AddDrawEvent(new BasicDrawEvent(game.GraphicsDevice));
                game.Frame();
                // A hidden node is still updated, so it moves up once, but it is never drawn.
                Assert.Equal(Vector3.Up, node.Position);
                Assert.Empty(node.Passes);
                node.Enable = false;
                game.Frame();
                // A disabled node is not updated, so it stays one unit up.
                Assert.Equal(Vector3.Up, node.Position);
                // The node is already in the graph, so adding it again throws.
                Assert.Throws<ArgumentException>(() => graph.AddNode(node));

                graph.AddNode(new SceneGraphCamera(graph));
                // A camera with no Position or LookAt node makes the frame throw.
                Assert.Throws<InvalidOperationException>(() => game.Frame());
            }
        }
    }
}
