/*
 * Base data for every UI node: a name, a type, a timeline name, navigation targets given by node
 * name, transform values, visibility and a list of child nodes that forms a tree. Clone makes a
 * deep copy of that tree. The virtual InternalClone builds a new object of the right subclass with
 * its own extra fields, and Clone then copies the shared fields and clones each child recursively.
 * Index and Parent are not copied; SceneData and SkinData assign them when they walk the tree in
 * BuildDrawable.
 */
using System;
using System.Collections.Generic;

namespace Hound.UI
{
	/// <summary>
	/// UIのノードデータを管理します。
	/// </summary>
	public class NodeData
	{
		/// <summary>
		/// This node's position in the draw list of the scene or skin that last ran BuildDrawable
		/// over it.
		/// </summary>
		private int index;
		/// <summary>
		/// インデックスを取得、設定します。
		/// </summary>
		public int Index
		{
			get { return index; }
			set { index = value; }
		}

		/// <summary>
		/// Set only by the constructor; every node built from one UIData shares it, and clones
		/// reuse the same reference.
		/// </summary>
		private UIData uidata;
		/// <summary>
		/// UIデータを取得します。
		/// </summary>
		public UIData UIData
		{
			get { return uidata; }
		}

		private NodeData parent;
		/// <summary>
		/// 親ノードを取得、設定します。
		/// </summary>
		public NodeData Parent
		{
			get { return parent; }
			set { parent = value; }
		}

		private string name;
		/// <summary>
		/// ノード名を取得、設定します。
		/// </summary>
		public string Name
		{
			get { return name; }
			set { name = value; }
		}

		private NodeType type;
		/// <summary>
		/// ノードタイプを取得、設定します。
		/// </summary>
		public NodeType Type
		{
			get { return type; }
			set { type = value; }
		}

		private string timeline;
		/// <summary>
		/// TimeLineを取得、設定する。
		/// </summary>
		public string TimeLine
		{
			get { return timeline; }
			set { timeline = value; }
		}

		/// <summary>
		/// Navigation targets are stored as node names, not references, so a clone carries the same
		/// names as its source.
		/// </summary>
		private string navileft;
		/// <summary>
		/// Naviの←ノードを取得、設定します。
		/// </summary>
		public string NaviLeft
		{
			get { return navileft; }
			set { navileft = value; }
		}

		private string naviright;
		/// <summary>
		/// Naviの→ノードを取得、設定します。
		/// </summary>
		public string NaviRight
		{
			get { return naviright; }
			set { naviright = value; }
		}

		private string naviup;
		/// <summary>
		/// Naviの↑ノードを取得、設定します。
		/// </summary>
		public string NaviUP
		{
			get { return naviup; }
			set { naviup = value; }
		}

		private string navidown;
		/// <summary>
		/// Naviの↓ノードを取得、設定します。
		/// </summary>
		public string NaviDown
		{
			get { return navidown; }
			set { navidown = value; }
		}

		private string navitabforward;
		/// <summary>
		/// Naviの前方向のノードを取得、設定します。
		/// </summary>
		public string NaviTabForward
		{
			get { return navitabforward; }
			set { navitabforward = value; }
		}

		private string navitabbackforward;
		/// <summary>
		/// Naviの後ろ方向のノードを取得、設定します。
		/// </summary>
		public string NaviTabBackForward
		{
			get { return navitabbackforward; }
			set { navitabbackforward = value; }
		}

		private float nodevalue;
		/// <summary>
		/// ノードに持つ値を取得、設定する。
		/// </summary>
		public float Value
		{
			get { return nodevalue; }
			set { nodevalue = value; }
		}

		private bool unfocusedinput;
		/// <summary>
		/// フォーカス外でも入力を受けるかどうかの値を取得、設定する。
		/// </summary>
		public bool UnfocusedInput
		{
			get { return unfocusedinput; }
			set { unfocusedinput = value; }
		}

		private string text;
		/// <summary>
		/// テキストを取得、設定する
		/// </summary>
		public string Text
		{
			get { return text; }
			set { text = value; }
		}

		/// <summary>
		/// Each instance starts with its own empty list, which Clone relies on when it adds cloned
		/// children to the new node.
		/// </summary>
		private List<NodeData> nodes = new List<NodeData>();
		/// <summary>
		/// ノードリストを取得、設定する。
		/// </summary>
		public List<NodeData> Nodes
		{
			get { return nodes; }
			set { nodes = value; }
		}

		private Microsoft.Xna.Framework.Vector2 position = Microsoft.Xna.Framework.Vector2.Zero;
		/// <summary>
		/// UIのスクリーン座標を取得、設定します。
		/// </summary>
		public Microsoft.Xna.Framework.Vector2 Position
		{
			get { return position; }
			set { position = value; }
		}

		private float angle;
		/// <summary>
		/// Angleを取得、設定する。
		/// </summary>
		public float Angle
		{
			get { return angle; }
			set { angle = value; }
		}

		/// <summary>
		/// Scale starts at (1,1), and Visible, Enable and Alpha start at true, true and 1.0,
		/// matching the unset values in KeyFrameData.
		/// </summary>
		private Microsoft.Xna.Framework.Vector2 scale = new Microsoft.Xna.Framework.Vector2(1f, 1f);
		/// <summary>
		/// スケールを取得、設定します。
		/// </summary>
		public Microsoft.Xna.Framework.Vector2 Scale
		{
			get { return scale; }
			set { scale = value; }
		}

		private Microsoft.Xna.Framework.Vector2 origin = Microsoft.Xna.Framework.Vector2.Zero;
		/// <summary>
		/// Originを取得、設定する。
		/// </summary>
		public Microsoft.Xna.Framework.Vector2 Origin
		{
			get { return origin; }
			set { origin = value; }
		}

		private float priority;
		/// <summary>
		/// Priorityを取得、設定する。
		/// </summary>
		public float Priority
		{
			get { return priority; }
			set { priority = value; }
		}

		private bool visible = true;
		/// <summary>
		/// UIの可視状態を取得、設定します。
		/// </summary>
		public bool Visible
		{
			get { return visible; }
			set { visible = value; }
		}

		private bool enable = true;
		/// <summary>
		/// UIの有効状態を取得、設定します。
		/// </summary>
		public bool Enable
		{
			get { return enable; }
			set { enable = value; }
		}

		private float alpha = 1.0f;
		/// <summary>
		/// Alphaを取得、設定する。
		/// </summary>
		public float Alpha
		{
			get { return alpha; }
			set { alpha = value; }
		}

		/// <summary>
		/// コンストラクタです。
		/// </summary>
		/// <param name="data">uidata</param>
		public NodeData(UIData data)
		{
			// The reference cannot be replaced later; the Parts and Skins lookups in subclasses
			// read through it.
			this.uidata = data;
		}

		/// <summary>
		/// オブジェクトのクローンを作って返します。
		/// </summary>
		/// <returns></returns>
		public virtual NodeData Clone()
		{
			// Called first so the copy has the runtime type of this node; subclasses fill in their
			// own fields there, and the shared fields follow below.
			NodeData newdata = this.InternalClone();
			newdata.Type = this.Type;
			newdata.Name = this.Name;
			newdata.TimeLine = this.TimeLine;
			newdata.NaviLeft = this.NaviLeft;
			newdata.NaviRight = this.NaviRight;
			newdata.NaviUP = this.NaviUP;
			newdata.NaviDown = this.NaviDown;
			newdata.NaviTabForward = this.NaviTabForward;
			newdata.NaviTabBackForward = this.NaviTabBackForward;
			newdata.Value = this.Value;
			newdata.UnfocusedInput = this.UnfocusedInput;
			newdata.Text = this.Text;
			newdata.Position = this.Position;
			newdata.Angle = this.Angle;
			newdata.Scale = this.Scale;
			newdata.Origin = this.Origin;
			newdata.Priority = this.Priority;
			newdata.Visible = this.Visible;
			newdata.Enable = this.Enable;
			newdata.Alpha = this.Alpha;
			// Each child is cloned through its own virtual Clone, so the copy keeps every
			// subclass. The recursion assumes Nodes forms a tree, because a node reachable from
			// itself would never finish.
			foreach (NodeData node in this.Nodes)
			{
				NodeData data = node.Clone();
				newdata.Nodes.Add(data);
			}
			return newdata;
		}

		/// <summary>
		/// オブジェクトの複製内部処理です。
		/// </summary>
		/// <returns></returns>
		protected virtual NodeData InternalClone()
		{
			// A plain NodeData copy; subclasses override this to create their own type.
			return new NodeData(this.UIData);
		}
	}
}
