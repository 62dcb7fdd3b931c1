/*
 * Represents one node of a transform tree and runs the recursive update and draw passes over it.
 * Each node holds a local rotation, scale and position, plus a private child list exposed through
 * a read-only view. InternalUpdate lets an optional controller adjust the node, composes the local
 * matrix, multiplies it by the parent's absolute matrix, calls the virtual Update and then
 * recurses, so every child sees its parent's finished transform. InternalDraw walks the same tree
 * in pre-order through the virtual Draw, and CloneNodes copies a whole subtree.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.ObjectModel;
using System.Collections.Generic;

namespace Hound.Graphics.SceneGraph
{
    /// <summary>
    /// シーングラフの1ノード.
    /// </summary>
    public class SceneGraphNode : IDisposable, System.ICloneable
    {
        /// <summary>
        /// SceneGraphManagerを取得
        /// </summary>
        public SceneGraphManager SceneGraphManager { get; private set; }

        /// <summary>
        /// ノードの名前
        /// </summary>
        public string Name { set; get; }

        /// <summary>
        /// ローカル位置
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 Position { set; get; }

        /// <summary>
        /// ローカルスケール
        /// </summary>
        public Microsoft.Xna.Framework.Vector3 Scale { set; get; }

        /// <summary>
        /// ローカル回転
        /// </summary>
        public Microsoft.Xna.Framework.Quaternion Rotation { set; get; }

        /// <summary>
        /// 有効/無効
        /// </summary>
        public bool Enable { set; get; }

        /// <summary>
        /// 描画可否を取得
        /// </summary>
        public bool Visible { set; get; }

        /// <summary>
        /// 実行優先度
        /// </summary>
        public int Priority { set; get; }
        
        // アニメーション
        private IController controller;

        /// <summary>
        /// 関連づけられたコントローラー.
        /// </summary>
        public IController Controller
        {
            set 
            {
                controller = value;
            }
            get
            {
                return controller;
            }
        }

        /// <summary>
        /// 絶対変形行列のゲッター、セッター
        /// </summary>
        public Microsoft.Xna.Framework.Matrix AbsoluteTransform { set; get; }

        /// <summary>
        /// Wraps the same list as nodes, so Nodes shows additions and removals at once without
        /// letting callers change the list. The two fields must be replaced together, as CloneNodes
        /// does.
        /// </summary>
        private ReadOnlyCollection<SceneGraphNode> nodecollection;
        private List<SceneGraphNode>               nodes = new List<SceneGraphNode>();
        /// <summary>
        /// 現在所有している子ノードを取得
        /// </summary>
        public ReadOnlyCollection<SceneGraphNode> Nodes
        {
            get
            {
                return nodecollection;
            }
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="manager">シーングラフのマネージャクラス</param>
        public SceneGraphNode(SceneGraphManager manager)
        {
            this.SceneGraphManager = manager;
            this.Rotation          = Quaternion.Identity;
            this.Enable            = true;
            this.Visible           = true;
            // Scale starts at one on each axis so a fresh node leaves size unchanged, while
            // Position keeps the zero vector as its struct default.
            this.Scale             = new Vector3(1.0f, 1.0f, 1.0f);
            
            nodecollection = new ReadOnlyCollection<SceneGraphNode>(nodes);
        }

        /// <summary>
        /// 後始末を行います.
        /// </summary>
        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// ノードの廃棄処理
        /// </summary>
        /// <param name="disposing">Disposeメソッドの呼び出し有無</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Only the child list is emptied; the children themselves are not disposed.
                nodes.Clear();
            }
        }

        /// <summary>
        /// デストラクタ
        /// </summary>
        ~SceneGraphNode()
        {
            // Passes false, so the finalizer touches no managed state.
            Dispose(false);
        }

        /// <summary>
        /// 内部更新処理
        /// </summary>
        /// <param name="parent">直近の親関連情報</param>
        /// <param name="gametime">経過時間</param>
        internal void InternalUpdate(SceneGraphNode parent, GameTime gametime)
        {
            // A disabled node skips its controller, its transform, its Update and its whole
            // subtree, and its AbsoluteTransform keeps the last value it was given.
            if (!this.Enable)
            {
                return;
            }

            if (controller != null)
            {
                // The controller runs before the local matrix is built, so changes it makes to
                // Position, Rotation or Scale apply in this same update.
                controller.UpdateNode(this, gametime);
            }

            // モデルのローカル変形行列の取得
            Matrix rotation      = Matrix.CreateFromQuaternion(Rotation);
            Matrix scale         = Matrix.CreateScale(Scale);
            Matrix translation   = Matrix.CreateTranslation(Position);
            // XNA multiplies row vectors from the left, so a point is rotated first, then scaled
            // along the parent-space axes, then translated. With a 90 degree turn about Z and
            // Scale (2, 1, 1), the point (1, 0, 0) turns to (0, 1, 0), and the scale then leaves
            // it unchanged.
            this.AbsoluteTransform = rotation * scale * translation;

            // 親ノードからの絶対変形を計算
            if (parent != null)
            {
                // The local matrix comes first, so the child is placed inside the parent's frame.
                // A child at (1, 0, 0) under a parent whose absolute transform is a translation by
                // (5, 0, 0), with identity rotation and scale, ends at (6, 0, 0).
                AbsoluteTransform = AbsoluteTransform * parent.AbsoluteTransform;
            }

            // 更新
            this.Update(parent, gametime);

            // Enumerates the live list, so a child list must not change while this loop runs; List
            // enumeration throws if it does.
            foreach (SceneGraphNode node in this.nodes)
            {
                node.InternalUpdate(this, gametime);
            }
        }

        /// <summary>
        /// 内部描画処理
        /// </summary>
        /// <param name="parent">直近の親関連情報</param>
        /// <param name="gametime">経過時間</param>
        /// <param name="drawevent">各ノードの描画イベント</param>
        /// <param name="pass">レンダーパスの種類</param>
        internal void InternalDraw(SceneGraphNode parent, GameTime gametime, IDrawEvent drawevent, int pass)
        {
            // Either flag being off hides the node and every descendant, whatever the descendants'
            // own flags.
            if (!this.Enable || !this.Visible)
            {
                return;
            }

            // Parents draw before their children; gametime, drawevent and pass go down unchanged.
            this.Draw(parent, gametime, drawevent, pass);

            foreach (SceneGraphNode node in this.nodes)
            {
                node.InternalDraw(this, gametime, drawevent, pass);
            }
        }

        /// <summary>
        /// ノード更新処理
        /// </summary>
        /// <param name="parent">直近の親関連情報</param>
        /// <param name="gametime">経過時間</param>
        protected virtual void Update(SceneGraphNode parent, GameTime gametime)
        {
        }

        /// <summary>
        /// ノード描画処理
        /// </summary>
        /// <param name="parent">直近の親関連情報</param>
        /// <param name="gametime">経過時間</param>
        /// <param name="drawevent">各ノードの描画イベント</param>
        /// <param name="pass">レンダーパスの種類</param>
        protected virtual void Draw(SceneGraphNode parent, GameTime gametime, IDrawEvent drawevent, int pass)
        {
        }

        /// <summary>
        /// すべての子ノードを削除する.
        /// </summary>
        public void RemoveAllChild()
        {
            this.nodes.Clear();
        }

        /// <summary>
        /// 子ノードを削除する.
        /// </summary>
        /// <param name="node">子ノード</param>
        public void RemoveChild(SceneGraphNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            // Removing a node that is not a direct child is an error rather than a no-op.
            if (!nodes.Contains(node))
            {
                throw new System.ArgumentException("ノードリストにnodeは登録されていません。");
            }

            this.nodes.Remove(node);
        }

        /// <summary>
        /// 子ノードを追加する.
        /// </summary>
        /// <param name="node">子ノード</param>
        public void AddChild(SceneGraphNode node)
        {
            if (node == null)
            {
                throw new System.ArgumentNullException("node");
            }

            if (nodes.Contains(node))
            {
                throw new System.ArgumentException("nodeが既に登録されています。");
            }

            // Called on the incoming node before it is added, so an override that throws keeps it
            // out of the list; the base version accepts any parent.
            node.CheckParent(this);

            this.nodes.Add(node);
        }

        /// <summary>
        /// 親ノードの型をチェック.
        /// </summary>
        /// <param name="parent">親に子どもを追加しようとしたときのノード</param>
        public virtual void CheckParent(SceneGraphNode parent)
        {
        }

        /// <summary>
        /// 指定のノードが子ノードに存在するか検索
        /// </summary>
        /// <param name="name">ノード名</param>
        /// <returns>見つからなかったときnull.</returns>
        public SceneGraphNode FindNode(string name)
        {
            // Depth-first, pre-order search that returns the first match, this node included. A
            // node whose Name is null never matches, so searching for null returns null.
            if (Name != null && Name == name)
            {
                return this;
            }

            foreach (SceneGraphNode node in this.nodes)
            {
                SceneGraphNode result = node.FindNode(name);
                if (result != null)
                {
                    return result;
                }
            }

            return null;
        }

        /// <summary>
        /// このインスタンスの現在の値から、 System.Object メソッドのコピーを作成.
        /// </summary>
        /// <returns>
        /// このインスタンスのクローンである System.Object
        /// </returns>
        public object Clone()
        {
            // The copy is shallow: it shares the child list, its read-only view, the controller
            // and any reference fields a subclass adds.
            return base.MemberwiseClone();
        }

        /// <summary>
        /// ノードのクローンを作る.
        /// </summary>
        /// <returns>noedのクローン.</returns>
        public SceneGraphNode CloneNodes()
        {
            SceneGraphNode ret = (SceneGraphNode)this.Clone();
            // Gives the copy its own list and view before adding children, otherwise it would add
            // clones into the original's list. The controller stays shared with the original, and
            // for a camera so do the look-at and position nodes.
            ret.nodes = new List<SceneGraphNode>();
            ret.nodecollection = new ReadOnlyCollection<SceneGraphNode>(ret.nodes);
            foreach (SceneGraphNode node in this.nodes)
            {
                // Recurses so each child is copied the same way, and AddChild runs CheckParent for
                // every copied child.
                ret.AddChild(node.CloneNodes());
            }

            return ret;
        }
    }
}
