/*
 * Root node of a scene that adds focus and input flags and named frames to NodeData. BuildDrawable
 * flattens the child tree into DrawNodes and NodeDic. Both stay null until it runs and must be
 * rebuilt after the tree changes.
 */
using System;
using System.Collections.Generic;

namespace Hound.UI
{
	/// <summary>
	/// UIのシーンノードを管理します。
	/// </summary>
	public class SceneData : NodeData
	{
		private List<NodeData> drawnodes;
		/// <summary>
		/// 描画順にソートしたノードリストを取得します
		/// </summary>
		public List<NodeData> DrawNodes
		{
			get { return drawnodes; }
		}
		private Dictionary<string, NodeData> nodedic;
		/// <summary>
		/// 名前検索用のノードリストを取得します。
		/// </summary>
		public Dictionary<string, NodeData> NodeDic
		{
			get { return nodedic; }
		}

		private string defaultfocus;
		/// <summary>
		/// デフォルトのフォーカスノード名を取得、設定する。
		/// </summary>
		public string DefaultFocus
		{
			get { return defaultfocus; }
			set { defaultfocus = value; }
		}

		private bool interrupttransitions;
		/// <summary>
		/// 遷移を中断するフラグを取得、設定する。
		/// </summary>
		public bool InterruptTransitions
		{
			get { return interrupttransitions; }
			set { interrupttransitions = value; }
		}

		private bool ignorepresses;
		/// <summary>
		/// 決定ボタンの判定を無視するかを取得、設定する。
		/// </summary>
		public bool IgnorePresses
		{
			get { return ignorepresses; }
			set { ignorepresses = value; }
		}

		private List<NamedFrameData> namedframe = new List<NamedFrameData>();
		/// <summary>
		/// NamedFrameを取得します。
		/// </summary>
		public List<NamedFrameData> NamedFrame
		{
			get { return namedframe; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">UIデータ</param>
		public SceneData(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 描画に必要なデータ生成をする。
		/// </summary>
		public void BuildDrawable()
		{
			this.nodedic = new Dictionary<string, NodeData>();
			this.drawnodes = new List<NodeData>();
			// The walk starts from the scene itself, which is not added; only its descendants are
			// listed.
			this.BuildDrawableNode(this);
		}

		private void BuildDrawableNode(NodeData parent)
		{
			foreach (NodeData node in parent.Nodes)
			{
				// A pre-order depth-first walk: for children A (which holds A1) and B, the indexes
				// are A=0, A1=1, B=2. Every Name must be non-null for the dictionary, and when a
				// name repeats only the later node is kept.
				node.Index = this.drawnodes.Count;
				node.Parent = parent;
				this.nodedic[node.Name] = node;
				this.drawnodes.Add(node);
				this.BuildDrawableNode(node);
			}
		}

		/// <summary>
		/// 複製内部処理
		/// </summary>
		/// <returns></returns>
		protected override NodeData InternalClone()
		{
			// The clone starts with an empty NamedFrame list and no draw lists; call BuildDrawable
			// on it before drawing.
			return new SceneData(this.UIData) { IgnorePresses = this.IgnorePresses, InterruptTransitions = this.InterruptTransitions, DefaultFocus = this.DefaultFocus };
		}
	}
}
