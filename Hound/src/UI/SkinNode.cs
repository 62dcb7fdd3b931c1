namespace Hound.UI
{
	/// <summary>
	/// スキンのノードデータを管理します。
	/// </summary>
	public class SkinNode : NodeData
	{
		private string skins;
		/// <summary>
		/// Skinsを取得、設定する。
		/// </summary>
		public string Skins
		{
			get { return skins; }
			set
			{
				// The name is stored even when it is unknown or null. SkinsData changes only when
				// UIData.Skins contains the name; otherwise the earlier SkinsData stays.
				skins = value;
				if (skins != null && this.UIData.Skins.ContainsKey(skins))
				{
					this.SkinsData = this.UIData.Skins[skins];
				}
			}
		}

		private string parts;
		/// <summary>
		/// Partsを取得、設定する。
		/// </summary>
		public string Parts
		{
			get { return parts; }
			set { parts = value; }
		}

		private SkinData skinsdata;
		/// <summary>
		/// Skinsデータを取得、設定します。
		/// </summary>
		public SkinData SkinsData
		{
			get { return skinsdata; }
			set { skinsdata = value; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public SkinNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			// Assigning Skins looks SkinsData up again in UIData rather than copying the
			// reference.
			return new SkinNode(this.UIData) { Skins = this.Skins };
		}
	}
}
