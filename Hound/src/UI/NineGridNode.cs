/*
 * Holds the data for a nine-grid node: a part looked up by name in the shared UIData, four edge
 * offsets that mark where that part is cut into corners, edges and center, and a flag that leaves
 * the center undrawn.
 */
namespace Hound.UI
{
	/// <summary>
	/// 9Gridノードを管理します。
	/// </summary>
	public class NineGridNode : NodeData
	{
		private string parts;
		/// <summary>
		/// Partsを取得、設定する。
		/// </summary>
		public string Parts
		{
			get { return parts; }
			set
			{
				parts = value;
				// The lookup needs UIData to be set; an unknown name is stored anyway and
				// PartsData keeps its old value. Unlike ImageNode, no rectangle is reset here.
				if (value != null && this.UIData.Parts.ContainsKey(parts))
				{
					this.PartsData = this.UIData.Parts[parts];
				}
			}
		}

		private int leftoffset;
		/// <summary>
		/// 左側の切り取りオフセットを取得、設定する。
		/// </summary>
		public int LeftOffset
		{
			get { return leftoffset; }
			set { leftoffset = value; }
		}

		private int topoffset;
		/// <summary>
		/// 上側の切り取りオフセットを取得、設定する。
		/// </summary>
		public int TopOffset
		{
			get { return topoffset; }
			set { topoffset = value; }
		}

		private int rightoffset;
		/// <summary>
		/// 右側の切り取りオフセットを取得、設定する。
		/// </summary>
		public int RightOffset
		{
			get { return rightoffset; }
			set { rightoffset = value; }
		}

		private int bottomoffset;
		/// <summary>
		/// 下側の切り取りオフセットを取得、設定する。
		/// </summary>
		public int BottomOffset
		{
			get { return bottomoffset; }
			set { bottomoffset = value; }
		}

		private bool nocenter;
		/// <summary>
		/// 中心を描画しないかを取得、設定する。
		/// </summary>
		public bool NoCenter
		{
			get { return nocenter; }
			set { nocenter = value; }
		}

		private PartsData partsdata;
		/// <summary>
		/// Partsデータを取得、設定します。
		/// </summary>
		public PartsData PartsData
		{
			get { return partsdata; }
			// A plain setter: assigning PartsData directly does not change the Parts name.
			set { partsdata = value; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public NineGridNode(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			// Parts is set last, so PartsData on the clone comes from a fresh lookup of the name
			// rather than from the source's reference.
			return new NineGridNode(this.UIData) { LeftOffset = this.LeftOffset, RightOffset = this.RightOffset, TopOffset = this.TopOffset, BottomOffset = this.BottomOffset, NoCenter = this.NoCenter, Parts = this.Parts };
		}
	}
}
