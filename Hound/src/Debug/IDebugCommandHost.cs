using System.Collections.Generic;

namespace Hound.Debug
{
    /// <summary>
    /// 開発時のホスト
    /// </summary>
    public interface IDebugCommandHost : IDebugEchoListner
    {
        /// <summary>コマンドの登録</summary>
        void RegisterCommand(string command, string description, DebugCommandExecute callback);

        /// <summary>コマンドの登録解除</summary>
        void UnregisterCommand(string command);

        /// <summary>コマンドの実行</summary>
        void ExecuteCommand(string command);

        /// <summary>メッセージの表示</summary>
        void Echo(string text);
        /// <summary>警告メッセージの表示</summary>
        void EchoWarning(string text);
        /// <summary>エラーメッセージの表示</summary>
        void EchoError(string text);
        /// <summary>メッセージ受信者の登録</summary>
        void RegisterEchoListner(IDebugEchoListner listner);
        /// <summary>メッセージ受信者の登録解除</summary>
        void UnregisterEchoListner(IDebugEchoListner listner);
    }

    /// <summary>開発時のホストに登録するコマンド</summary>
    public delegate void DebugCommandExecute(IDebugCommandHost host, string command, IList<string> arguments);

    /// <summary>表示するメッセージの種類</summary>
    public enum DebugCommandMessage
    {
        /// <summary>標準メッセージ</summary>
        Standard = 1,

        /// <summary>エラーメッセージ</summary>
        Error = 2,

        /// <summary>警告メッセージ</summary>
        Warning = 3,
    } // enum DebugCommandMessage

	/// <summary>メッセージの受信者</summary>
	public interface IDebugEchoListner
	{
		/// <summary>
		/// メッセージを受け取る関数。
		/// </summary>
		void Echo(DebugCommandMessage messageType, string text);
	}
} // namespace Hound.Debug
