/*
 * Holds the root scene graph nodes and a list of draw events, and runs them as a drawable game
 * component. Each Update walks every root node with a null parent. Each Draw can first push the
 * current camera's view and projection into every draw event, then runs Prepare on all events
 * before Draw on any of them. Draw events receive this manager, whose pass-drawing overload walks
 * all root nodes with a given event and pass. Adding a node or event twice, or removing one that
 * is not present, throws.
 */
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using System.Collections.ObjectModel;

namespace Hound.Graphics.SceneGraph
{
    public sealed class SceneGraphManager : DrawableGameComponent
    {
        /// <summary>
        /// Root nodes in insertion order; update and draw visit them in this order.
        /// </summary>
        List<SceneGraphNode> ChildNodeList = new List<SceneGraphNode>();
        List<IDrawEvent> DrawEventList = new List<IDrawEvent>();
        /// <summary>
        /// Read-only view over ChildNodeList, built once in the constructor, so it reflects later
        /// adds and removes without being rebuilt.
        /// </summary>
        ReadOnlyCollection<SceneGraphNode> childnodecollection;

        /// <summary>
        /// 現在選択されているカメラを取得または設定します。
        /// </summary>
        /// <remarks>
        /// このプロパティがnullの場合は描画時にIDrawEvent内にある
        /// ViewとProjectionを適用して描画します。
        /// </remarks>
        public SceneGraphCamera CurrentCamera { get; set; }

        /// <summary>
        /// ノードのコレクションを取得します。
        /// </summary>
        public ReadOnlyCollection<SceneGraphNode> Nodes
        { get { return childnodecollection; } }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="game">Gameインスタンス</param>
        public SceneGraphManager(Game game)
            :base(game)
        {
            childnodecollection = new ReadOnlyCollection<SceneGraphNode>(ChildNodeList);
        }

        /// <summary>
        /// Dispose処理
        /// </summary>
        /// <param name="disposing">Dispose処理かどうか</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Disposal only drops references: the camera is released and both lists are
                // emptied, but no node or draw event is disposed here.
                CurrentCamera = null;
                //ツリー情報を破壊
                ChildNodeList.Clear();
                DrawEventList.Clear();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// 更新処理
        /// </summary>
        /// <param name="gameTime">GameTimeインスタンス</param>
        public override void Update(GameTime gameTime)
        {
            foreach (SceneGraphNode leaf in ChildNodeList)
            {
                // Root nodes are updated with a null parent; each node is expected to recurse into
                // its own children.
                leaf.InternalUpdate(null, gameTime);
            }
        }

        /// <summary>
        /// 描画処理
        /// </summary>
        /// <param name="gameTime">GameTimeインスタンス</param>
        public override void Draw(GameTime gameTime)
        {
            //カメラが設定されている場合ビューとプロジェクションは
            //カメラから指定される。カメラが指定されていない場合は
            //自分でビューとプロジェクションを設定する。
            if (CurrentCamera != null)
            {
                // The camera's matrices overwrite whatever View and Projection each event held, on
                // every frame, so per-event values only last while CurrentCamera is null.
                foreach (IDrawEvent draw in DrawEventList)
                {
                    draw.View = CurrentCamera.View;
                    draw.Projection = CurrentCamera.Projection;
                }
            }

            //描画
            foreach (IDrawEvent draw in DrawEventList)
            {
                // Every event is prepared in a first pass before any is drawn, so no Draw runs
                // while a later event is still unprepared.
                draw.Prepare(this, gameTime);
            }
            
            foreach (IDrawEvent draw in DrawEventList)
            {
                draw.Draw(this, gameTime);
            }
        }

        /// <summary>
        /// 指定したIDrawEventで描画処理を行います。
        /// </summary>
        /// <param name="gametime">GameTimeインスタンス</param>
        /// <param name="drawevent">IDrawEventインスタンス</param>
        /// <param name="pass">描画に使用するパス番号</param>
        public void Draw(GameTime gametime, IDrawEvent drawevent, int pass)
        {
            // Draws the whole node forest once with the given event and pass, each root starting
            // from a null parent.
            foreach (SceneGraphNode leaf in ChildNodeList)
            {
                leaf.InternalDraw(null, gametime, drawevent, pass);
            }
        }

        /// <summary>
        /// 描画イベントを追加します。
        /// </summary>
        /// <param name="drawevent">追加対象</param>
        public void AddDrawEvent(IDrawEvent drawevent)
        {
            if (drawevent == null)
            {
                throw new ArgumentNullException("drawevent");
            }

            // Duplicates are rejected, so Draw never prepares or draws the same event twice in one
            // frame.
            if (DrawEventList.Contains(drawevent))
            {
                throw new ArgumentException("draweventがすでに登録されています。");
            }

            DrawEventList.Add(drawevent);
        }

        /// <summary>
        /// 描画イベントを削除します。
        /// </summary>
        /// <param name="drawevent">削除をイベント</param>
        public void RemoveDrawEvent(IDrawEvent drawevent)
        {
            if (drawevent == null)
            {
                throw new ArgumentNullException("drawevent");
            }

            if (!DrawEventList.Contains(drawevent))
            {
                throw new ArgumentException("draweventは登録されていません。");
            }

            DrawEventList.Remove(drawevent);
        }

        /// <summary>
        /// 描画イベントをすべて削除します。
        /// </summary>
        public void RemoveAllDrawEvent()
        {
            DrawEventList.Clear();
        }

        /// <summary>
        /// シーングラフノードを追加します。
        /// </summary>
        /// <param name="node">追加するノード</param>
        public void AddNode(SceneGraphNode node)
        { 
            if(node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (ChildNodeList.Contains(node))
            {
                throw new ArgumentException("nodeがすでに登録されています。");
            }

            node.CheckParent(null);
            ChildNodeList.Add(node);
        }

        /// <summary>
        /// シーングラフノードを削除します。
        /// </summary>
        /// <param name="node">削除するノード</param>
        public void RemoveNode(SceneGraphNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (!ChildNodeList.Contains(node))
            {
                throw new ArgumentException("nodeは登録されていません。");
            }

            // Removal only detaches the node from the root list; its own children and state are
            // left as they are.
            ChildNodeList.Remove(node);
        }
    }
}
