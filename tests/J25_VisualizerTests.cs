/*
 * Exercises the visualizer's debug-console support and helpers. A fake command host is placed in
 * the game's services, and a console subclass registers a debug-mode command and typed setting
 * commands with it. The test drives these through text lines and reads results from the console's
 * fields and the host's echoes. Disposing the console must unregister everything, and constructing
 * it with no host must register nothing; sample averaging and parameter lookup are also checked.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Abi_2_Library.Visualizer;
using Hound.Debug;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Xunit;

namespace Tests
{
    public class J25_VisualizerTests
    {
        /// <summary>The game's command console: runs "command arg arg" lines and keeps what is echoed.</summary>
        private class Host : IDebugCommandHost
        {
            public readonly Dictionary<string, DebugCommandExecute> Commands = new Dictionary<string, DebugCommandExecute>();
            public readonly List<string> Echoes = new List<string>();
            public void RegisterCommand(string command, string description, DebugCommandExecute callback) { Commands.Add(command, callback); }
            public void UnregisterCommand(string command) { Commands.Remove(command); }
            public void ExecuteCommand(string command)
            {
                // Words are split on single spaces; the first picks the callback, so an unknown
                // command throws from the dictionary lookup, and the rest become the argument
                // list.
                string[] words = command.Split(' ');
                Commands[words[0]](this, words[0], words.Skip(1).ToList());
            }
            public void Echo(string text) { Echoes.Add(text); }
            /// <summary>
            /// Warnings and errors land in the same list, so tests read the latest output whatever
            /// its kind.
            /// </summary>
            public void EchoWarning(string text) { Echoes.Add(text); }
            public void EchoError(string text) { Echoes.Add(text); }
            public void Echo(DebugCommandMessage messageType, string text) { Echoes.Add(text); }
            public void RegisterEchoListner(IDebugEchoListner listner) { }
            public void UnregisterEchoListner(IDebugEchoListner listner) { }
        }

        private class Console : VisualizerDebugConsoleBase
        {
            public bool Flag;
            public int Number;
            public float Scale;
            public readonly List<string> Ran = new List<string>();

            public Console(Game game) : base(game, 0)
            {
                // Each mode gets an index, the name a bare dm echoes and the name dm accepts; its
                // action records the mode in Ran when it runs.
                AddDebugMode(0, "Normal", "n", () => Ran.Add("n"));
                AddDebugMode(1, "Wave", "w", () => Ran.Add("w"));
                string[] help = { "usage" };
                RegisterCommand("dm", "debug mode", CommandExecute_DebugMode);
                // The lambdas pass the field by ref so the shared helpers can write this console's
                // own settings.
                RegisterCommand("flag", "flag", (h, c, a) => CommandExecute_ToBool(h, c, a, "flag", help, ref Flag));
                RegisterCommand("num", "number", (h, c, a) => CommandExecute_ToInt(h, c, a, "num", help, ref Number));
                RegisterCommand("scale", "scale", (h, c, a) => CommandExecute_ToFloat(h, c, a, "scale", help, ref Scale));
            }
        }

        [Fact]
        public void J25_VisualizerSupport()
        {
            using (TestGame game = new TestGame())
            {
                Host host = new Host();
                game.Services.AddService(typeof(IDebugCommandHost), host);
                Console console = new Console(game);
                // The host must see the commands in the order the constructor registered them.
                Assert.Equal(new[] { "dm", "flag", "num", "scale" }, host.Commands.Keys);

                // W matches mode 1's short name w despite the case, and selecting the mode runs
                // its action.
                host.ExecuteCommand("dm W");
                Assert.Equal(1, console.DebugMode);
                Assert.Equal(new[] { "w" }, console.Ran);
                host.ExecuteCommand("dm");
                Assert.Equal("dm : Wave", host.Echoes.Last());
                // A bare flag command switches the setting on, and off switches it off.
                host.ExecuteCommand("flag");
                Assert.True(console.Flag);
                host.ExecuteCommand("flag off");
                Assert.False(console.Flag);
                host.ExecuteCommand("num 42");
                Assert.Equal(42, console.Number);
                host.ExecuteCommand("scale 1.5");
                Assert.Equal(1.5f, console.Scale);
                host.ExecuteCommand("num --help");
                Assert.Equal("usage", host.Echoes.Last());
                // Text that does not parse as an int throws out to the caller rather than being
                // echoed.
                Assert.Throws<FormatException>(() => host.ExecuteCommand("num many"));

                console.Dispose();
                Assert.Empty(host.Commands);

                ReadOnlyCollection<float> samples = new ReadOnlyCollection<float>(new[] { 1f, -3f, 5f, -7f });
                // Worked: (1 − 3 + 5 − 7) / 4 = −1, and by absolute value 16 / 4 = 4.
                Assert.Equal(-1f, VisualizationDataAnalyzer.Average(samples));
                Assert.Equal(4f, VisualizationDataAnalyzer.AverageByAbs(samples));
                // The extra arguments are a start index and a count: samples 1 and 2 give (−3 + 5)
                // / 2 = 1, and a count of zero gives 0.
                Assert.Equal(1f, VisualizationDataAnalyzer.Average(samples, 1, 2));
                Assert.Equal(0f, VisualizationDataAnalyzer.AverageByAbs(samples, 2, 0));

                VisualizerParam param = new VisualizerParam { Params = new List<VisualizerParamRecord>
                {
                    new VisualizerParamRecord { group = "bar", argument = "count", int_value = 32 },
                    new VisualizerParamRecord { group = "bar", argument = "color", color_value = Color.White },
                } };
                Assert.Equal(32, param.GetIntParam("bar", "count"));
                Assert.Equal(Color.White, param.GetColorParam("bar", "color"));
                // A group with no record gives 0, and asking the int record for a string gives
                // null.
                Assert.Equal(0, param.GetIntParam("wave", "count"));
                Assert.Null(param.GetStringParam("bar", "count"));
            }
        }

        [Fact]
        public void WithoutAHostNothingRegisters()
        {
            using (TestGame game = new TestGame())
            {
                Console console = new Console(game);
                console.Dispose();
                Host host = new Host();
                game.Services.AddService(typeof(IDebugCommandHost), host);
                // A second Dispose, now with a host present, must leave that host untouched.
                console.Dispose();
                Assert.Empty(host.Commands);
            }
        }
    }
}
