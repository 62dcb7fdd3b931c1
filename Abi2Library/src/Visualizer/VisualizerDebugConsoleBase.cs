/*
 * Base class for visualizer debug consoles. It registers commands with the game's
 * IDebugCommandHost service and remembers their names so that Dispose can unregister them all. It
 * also offers handlers that parse console arguments to switch a numbered debug mode or to change a
 * bool, int or float. Modes are added with AddDebugMode, each pairing a number with long and short
 * names and a callback. When no host service is registered, registration is skipped silently and
 * nothing is remembered.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Hound.Debug;


namespace Abi_2_Library.Visualizer
{
    public class VisualizerDebugConsoleBase
    {
        /// <summary>
        /// モードチェンジ関数
        /// </summary>
        public delegate void DebugModeFunc();

        /// <summary>
        /// デバッグモードの構造体
        /// </summary>
        private struct DebugModeInfo
        {
            public int DebugMode;
            public string LongName;
            public string ShortName;
            public DebugModeFunc Func;
        }

        ///////////////////////////////////////////////////////////////////////////
        private Game game;	// ゲーム
        /// <summary>
        /// Holds only the names that were actually passed to a host, so UnregisterCommandAll
        /// touches only those.
        /// </summary>
        private List<string> commands; // コマンド
        /// <summary>
        /// Kept in the order modes were added. The help text lists modes in this order, and the dm
        /// handler takes the first mode whose short name matches.
        /// </summary>
        private List<DebugModeInfo> debugModeInfos;
        private int debugMode;

        /// <summary>
        /// Setting DebugMode directly does not run the mode's callback. Only a matching dm argument
        /// does that.
        /// </summary>
        public int DebugMode { get { return debugMode; } set { debugMode = value; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public VisualizerDebugConsoleBase(Game game, int debugMode)
        {
            this.game = game;
            // The starting mode number is not checked against the added modes. If none has it, dm
            // with no arguments echoes nothing.
            this.debugMode = debugMode;
            debugModeInfos = new List<DebugModeInfo>();
            commands = new List<string>();
        }

        public void Dispose()
        {
            UnregisterCommandAll();
        }

        // コンソールコマンド登録
        protected void RegisterCommand(string command, string description, DebugCommandExecute callback)
        {
            // The host is looked up on every call. When it is missing, the command is not
            // remembered either.
            IDebugCommandHost host = game.Services.GetService(typeof(IDebugCommandHost)) as IDebugCommandHost;
            if (host != null)
            {
                host.RegisterCommand(command, description, callback);
                commands.Add(command);
            }
        }

        // コンソールコマンド解除
        protected void UnregisterCommandAll()
        {
            IDebugCommandHost host = game.Services.GetService(typeof(IDebugCommandHost)) as IDebugCommandHost;
            if (host != null)
            {
                foreach (string cmd in commands) 
                {
                    host.UnregisterCommand(cmd);
                }
            }
            // The list is cleared even when no host is found, so the names are forgotten either
            // way.
            commands.Clear();
        }

        // モード情報を追加
        public void AddDebugMode(int debugMode, string longName, string shortName, DebugModeFunc func)
        {
            // Modes are kept in the order they are added.
            DebugModeInfo info;
            info.DebugMode = debugMode;
            info.LongName = longName;
            info.ShortName = shortName;
            info.Func = func;

            // Duplicate numbers and short names are not rejected. For a repeated short name only
            // the first entry can be selected.
            debugModeInfos.Add(info);
        }

        // コンソールで動作モードを変更する処理
        public void CommandExecute_DebugMode(IDebugCommandHost host, string command, IList<string> arguments)
        {
            // 引数なし
            if (arguments.Count == 0)
            {
                // Echoes the mode whose number is the current one, whatever order modes were
                // added in; nothing when none has it.
                foreach (DebugModeInfo info in debugModeInfos)
                {
                    if (info.DebugMode == debugMode) host.Echo("dm : " + info.LongName);
                }
            }

            // Each argument is lowercased and split on ':', and only the part before the first
            // colon is used, so "Foo:1" is treated as "foo".
            char[] delimiter = { ':' };
            string[] args;
            foreach (string arg in arguments)
            {
                string param = arg.ToLower();
                args = param.Split(delimiter);

                switch (args[0])
                {
                    case "/?":
                    case "--help":
                        {
                            // With short names "a" and "b" the first line echoed is "dm [a/b]",
                            // followed by one indented line per mode.
                            string help = "dm [";
                            for (int i = 0; i < debugModeInfos.Count; i++)
                            {
                                if( i > 0 )
                                    help += "/";
                                help += debugModeInfos[i].ShortName;
                            }
                            help += "]";
                            host.Echo(help);
                            host.Echo("Options:");
                            for (int i = 0; i < debugModeInfos.Count; i++)
                            {
                                help = "        " + debugModeInfos[i].ShortName + "    " + debugModeInfos[i].LongName;
                                host.Echo(help);
                            }
                        }
                        break;
                }
                // This runs for every argument, including help arguments, so one call can print
                // help and switch modes.
                for (int i = 0; i < debugModeInfos.Count; i++)
                {
                    // The argument has been lowercased, so a short name that contains capitals
                    // never matches.
                    if (args[0] == debugModeInfos[i].ShortName)
                    {
                        // The mode is set before the callback runs, so the callback already sees
                        // the new DebugMode.
                        this.debugMode = debugModeInfos[i].DebugMode;
                        debugModeInfos[i].Func();
                        break;
                    }
                }
            }
        }

        // ヘルプ表示
        public void CommandExecute_EchoHelp(IDebugCommandHost host, string[] help)
        {
            for (int i = 0; i < help.Length; i++)
            {
                host.Echo(help[i]);
            }
        }

        // コンソールでbool変更する処理（パラメータ指定なしは反転）
        public void CommandExecute_ToBool(IDebugCommandHost host, string command, IList<string> arguments, 
                                                string cmd, string[] help, ref bool flag)
        {
            // 引数なし
            if (arguments.Count == 0)
            {
                // Only the no-argument form toggles the flag and echoes it. With arguments,
                // nothing is echoed.
                flag = !flag;
                host.Echo(cmd + " : " + flag);
            }

            char[] delimiter = { ':' };
            string[] args;
            foreach (string arg in arguments)
            {
                string param = arg.ToLower();
                args = param.Split(delimiter);
                switch (args[0])
                {
                    // "on" and "off" set the flag, and any other word is ignored. Several
                    // arguments apply in order, so the last one wins.
                    case "on":
                        flag = true;
                        break;
                    case "off":
                        flag = false;
                        break;
                    case "/?":
                    case "--help":
                        CommandExecute_EchoHelp(host, help);
                        break;
                }
            }
        }

        // コンソールで整数変更する処理（パラメータ指定なしはｴｺﾊﾞｯｸ）
        public void CommandExecute_ToInt(IDebugCommandHost host, string command, IList<string> arguments,
                                                string cmd, string[] help, ref int num)
        {
            // 引数なし
            if (arguments.Count == 0)
            {
                // Only the no-argument form echoes the value. With arguments, the value is changed
                // without an echo.
                host.Echo(cmd + " : " + num);
            }

            char[] delimiter = { ':' };
            string[] args;
            foreach (string arg in arguments)
            {
                string param = arg.ToLower();
                args = param.Split(delimiter);
                switch (args[0])
                {
                    case "/?":
                    case "--help":
                        CommandExecute_EchoHelp(host, help);
                        break;
                    default:
                        // Any argument that is not help is parsed as the new value, so "12:34"
                        // sets 12. Convert.ToInt32 throws FormatException for non-numeric text and
                        // OverflowException outside the int range, and nothing here catches
                        // either.
                        num = Convert.ToInt32(args[0]);
                        break;
                }
            }
        }

        // コンソールで小数変更する処理（パラメータ指定なしはｴｺﾊﾞｯｸ）
        public void CommandExecute_ToFloat(IDebugCommandHost host, string command, IList<string> arguments,
                                                string cmd, string[] help, ref float num)
        {
            // 引数なし
            if (arguments.Count == 0)
            {
                host.Echo(cmd + " : " + num);
            }

            char[] delimiter = { ':' };
            string[] args;
            foreach (string arg in arguments)
            {
                string param = arg.ToLower();
                args = param.Split(delimiter);
                switch (args[0])
                {
                    case "/?":
                    case "--help":
                        CommandExecute_EchoHelp(host, help);
                        break;
                    default:
                        // Convert.ToSingle parses with the current culture, so the decimal
                        // separator it accepts depends on that culture. Non-numeric text throws
                        // FormatException.
                        num = Convert.ToSingle(args[0]);
                        break;
                }
            }
        }
    }
}
