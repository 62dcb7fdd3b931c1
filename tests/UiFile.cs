/*
 * Builds UI .xnb content for tests by writing fields in the exact order UITypeReader reads them.
 * UiFile.Write emits textures, assets, parts, timelines, skins and scenes, in that order.
 * Timelines hand each keyframe to UiKey.Write, and skins and scenes write their frames and state,
 * then their children through the depth-first UiNode.WriteNodes. A field added, dropped or moved
 * here shifts everything read after it.
 */
using System;
using System.Collections.Generic;
using Hound.UI;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;

namespace Tests
{
    /// <summary>A node of a UI file: its state as UITypeReader reads it, its type's own fields and its children.</summary>
    public class UiNode
    {
        public string Name;
        public NodeType Type;
        /// <summary>
        /// Writes the fields of the node's own type between its type and its common state; the
        /// default writes nothing.
        /// </summary>
        public Action<Xnb> Fields = x => { };
        public float Value;
        public string Text;
        public bool UnfocusedInput;
        public Vector2 Position;
        public Vector2 Scale = Vector2.One;
        public float Angle, Priority;
        public bool Visible = true, Enable = true;
        public float Alpha = 1f;
        public string Left, Right, Up, Down, TimeLine;
        public UiNode[] Children = new UiNode[0];
        /// <summary>Skins and scenes: their named frames (name, frame, command, jump).</summary>
        public object[][] Frames = new object[0][];
        public string DefaultFocus;

        public void WriteFrames(Xnb x)
        {
            x.Int(Frames.Length);
            // Each frame array must hold a string, an int, a NamedFrameType and a string, in that
            // order, or the casts throw InvalidCastException.
            foreach (object[] f in Frames) x.Str((string)f[0]).Int((int)f[1]).Enum((NamedFrameType)f[2]).Str((string)f[3]);
        }

        public void WriteState(Xnb x)
        {
            // The zero Vec2 after Scale and the two Null calls after the neighbour names are fixed
            // slots, written the same for every node.
            x.Float(Value).Str(Text).Bool(UnfocusedInput).Vec2(Position.X, Position.Y).Float(Angle).Vec2(Scale.X, Scale.Y)
                .Vec2(0, 0).Float(Priority).Bool(Visible).Bool(Enable).Float(Alpha)
                .Str(Left).Str(Right).Str(Up).Str(Down).Null().Null().Str(TimeLine);
        }

        /// <summary>
        /// Writes the count, then for each node its name, type, type fields, state and its own
        /// children, so a tree is laid out depth first.
        /// </summary>
        public static void WriteNodes(Xnb x, UiNode[] nodes)
        {
            x.Int(nodes.Length);
            foreach (UiNode n in nodes)
            {
                x.Str(n.Name).Enum(n.Type);
                n.Fields(x);
                n.WriteState(x);
                WriteNodes(x, n.Children);
            }
        }
    }

    /// <summary>A keyframe: each value given is written with its flag set.</summary>
    public class UiKey
    {
        public int Time;
        public Hound.UI.InterpolationType Interpolation = Hound.UI.InterpolationType.Liner;
        public Vector2? Position, Scale;
        public Rectangle? Rectangle;
        public float? Alpha;
        public Color? Color;

        public void Write(Xnb x)
        {
            x.Int(Time).Enum(Interpolation);
            // These four flags are written false, so their fields never follow; each later value
            // is written as a flag followed, only when set, by the value.
            x.Bool(false).Bool(false).Bool(false).Bool(false);
            x.Bool(Position.HasValue); if (Position.HasValue) x.Vec2(Position.Value.X, Position.Value.Y);
            x.Bool(Rectangle.HasValue); if (Rectangle.HasValue) x.Rect(Rectangle.Value.X, Rectangle.Value.Y, Rectangle.Value.Width, Rectangle.Value.Height);
            // A further slot, between rectangle and scale, is always written as absent.
            x.Bool(false);
            x.Bool(Scale.HasValue); if (Scale.HasValue) x.Vec2(Scale.Value.X, Scale.Value.Y);
            x.Bool(Alpha.HasValue); if (Alpha.HasValue) x.Float(Alpha.Value);
            x.Bool(Color.HasValue); if (Color.HasValue) x.Col(Color.Value);
        }
    }

    /// <summary>Writes a UI .xnb in the order UITypeReader reads it.</summary>
    public class UiFile
    {
        public Dictionary<string, Point> Textures = new Dictionary<string, Point>();
        public List<string> Assets = new List<string>();
        /// <summary>Each part: name, file and cut rectangle.</summary>
        public List<Tuple<string, string, Rectangle>> Parts = new List<Tuple<string, string, Rectangle>>();
        /// <summary>Each timeline: name, loop and keys.</summary>
        public List<Tuple<string, bool, UiKey[]>> TimeLines = new List<Tuple<string, bool, UiKey[]>>();
        public List<UiNode> Skins = new List<UiNode>();
        public List<UiNode> Scenes = new List<UiNode>();

        public void Write(string root, string asset)
        {
            // The body goes inside Obj<UITypeReader>, and each section below begins with its
            // element count.
            Xnb.Write(root, asset, x => x.Obj<UITypeReader>(y =>
            {
                y.Int(Textures.Count);
                // Textures are written in the dictionary's enumeration order, each name followed
                // by the Point's X and Y.
                foreach (KeyValuePair<string, Point> t in Textures) y.Str(t.Key).Texture(t.Value.X, t.Value.Y);
                y.Int(Assets.Count);
                foreach (string a in Assets) y.Str(a);
                y.Int(Parts.Count);
                foreach (var p in Parts) y.Str(p.Item1).Str(p.Item2).Rect(p.Item3.X, p.Item3.Y, p.Item3.Width, p.Item3.Height);
                y.Int(TimeLines.Count);
                foreach (var t in TimeLines)
                {
                    y.Str(t.Item1).Bool(t.Item2).Int(t.Item3.Length);
                    foreach (UiKey k in t.Item3) k.Write(y);
                }
                y.Int(Skins.Count);
                foreach (UiNode s in Skins)
                {
                    // Skins write only a name before their frames, with no type or type fields,
                    // unlike child nodes.
                    y.Str(s.Name);
                    s.WriteFrames(y);
                    s.WriteState(y);
                    UiNode.WriteNodes(y, s.Children);
                }
                y.Int(Scenes.Count);
                foreach (UiNode s in Scenes)
                {
                    // Scenes add their default-focus name and two false flags before the same
                    // frames, state and children that skins write.
                    y.Str(s.Name).Str(s.DefaultFocus).Bool(false).Bool(false);
                    s.WriteFrames(y);
                    s.WriteState(y);
                    UiNode.WriteNodes(y, s.Children);
                }
            }));
        }
    }
}
