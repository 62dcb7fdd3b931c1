using System.Collections.Generic;

namespace Hound.UI
{
	/// <summary>
	/// TimeLineのデータを管理します。
	/// </summary>
	public class TimeLineData
	{
		private string name;
		/// <summary>
		/// Nameを取得、設定する。
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private bool isloop;
		/// <summary>
		/// ループするかを取得、設定する。
		/// </summary>
		public bool IsLoop
		{
			get { return isloop; }
			set { isloop = value; }
		}

		/// <summary>
		/// Keyframes stay in the order they were added. Nothing here sorts them by Time.
		/// </summary>
		private List<KeyFrameData> keyframes = new List<KeyFrameData>();
		/// <summary>
		/// キーフレームリストを取得します。
		/// </summary>
		public List<KeyFrameData> KeyFrames
		{
			get { return keyframes; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		public TimeLineData()
		{
		}
	}
}
