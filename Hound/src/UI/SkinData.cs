/*
 * Root node of a skin, built the same way as a scene. BuildDrawable walks the child tree
 * depth-first, numbers each node by its position in DrawNodes, sets Parent and fills NodeDic by
 * name.
 */
using System;
using System.Collections.Generic;

namespace Hound.UI
{
	/// <summary>
	/// UIのスキンデータを管理します。
	/// </summary>
	public class SkinData : NodeData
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
		public SkinData(UIData data) : base(data)
		{
		}

		/// <summary>
		/// 描画に必要なデータ生成をする。
		/// </summary>
		public void BuildDrawable()
		{
			this.nodedic = new Dictionary<string, NodeData>();
			this.drawnodes = new List<NodeData>();
			// DrawNodes and NodeDic are null until this runs, and they reflect the tree only as it
			// stood at this call.
			this.BuildDrawableNode(this);
		}

		private void BuildDrawableNode(NodeData parent)
		{
			foreach (NodeData node in parent.Nodes)
			{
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
			// Adds no fields of its own; NamedFrame and the draw lists start empty on the clone.
			return new SkinData(this.UIData);
		}
	}
}
