/*
 * Loads a sprite scene from compiled content and animates image nodes from it. The readers form a
 * tree: a scene reads its node list, and each node reader reads its own fields and then its child
 * nodes through ReadObject<Node>. Texture parts and controllers are shared resources, so they are
 * attached through callbacks rather than read in place. ImageNode then turns its parts, flip flags
 * and the base node's computed state into the source and destination rectangles that Draw passes
 * to SpriteBatch.
 */
#region Image
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Hound.Utility;

namespace Hound.Graphics.Sprite
{
	#region TypeReader

	public class SpriteSceneTypeReader : ContentTypeReader<SpriteSceneData>
	{
		protected override SpriteSceneData Read( ContentReader input, SpriteSceneData existingInstance )
		{
			// existingInstance is ignored; the node list is read into the new instance's own
			// NodeList.
			SpriteSceneData ss = new SpriteSceneData();
			input.ReadObject( ss.NodeList );

			return ss;
		}
	}


	public class PartsTypeReader : ContentTypeReader<SpriteParts>
	{
		protected override SpriteParts Read( ContentReader input, SpriteParts existingInstance )
		{
			SpriteParts p = existingInstance;
			if( p == null )
			{
				p = new SpriteParts();
			}

			// The texture is an external reference, so it is loaded from its own compiled asset
			// rather than from this stream.
			p.Texture = input.ReadExternalReference<Texture2D>();
			p.Rectangle = input.ReadObject<Rectangle>();

			return p;
		}
	}

	/// <summary>
	/// スプライトが継承するクラス
	/// </summary>
	/// <typeparam name="T">スプライト</typeparam>
	public abstract class NodeTypeReader<T> : ContentTypeReader<T> where T : Node, new()
	{
		protected override T Read( ContentReader input, T existingInstance )
		{
			T node = existingInstance;
			if( node == null )
			{
				node = new T();
			}

			// The fields are read in a fixed order, so the writer must emit them in exactly this
			// order; one field out of place shifts every value after it.
			node.Name = input.ReadString();
			node.Position = input.ReadVector2();
			node.Alpha = input.ReadSingle();
			// The angle is stored in degrees and turned into radians here, so 90 in the file
			// becomes about 1.5708.
			node.Angle = MathHelper.ToRadians( input.ReadSingle() );
			node.Color = input.ReadColor();
			node.Enable = input.ReadBoolean();
			node.Visible = input.ReadBoolean();
			node.Time = input.ReadInt32();
			node.Scale = input.ReadVector2();
			node.Priority = input.ReadSingle();
			node.Origin = input.ReadVector2();
			node.IsPlay = input.ReadBoolean();

			// Shared resources are resolved after the main object has been read, so Controller is
			// assigned by this callback later and is still unset when Read returns.
			input.ReadSharedResource<IController>( p =>
			{
				node.Controller = p;
			} );

			int count = input.ReadInt32();
			for( int i = 0 ; i < count ; i++ )
			{
				// Each child goes through the reader for its own runtime type, so ImageNode
				// children keep their parts; null entries are skipped without adding anything to
				// the tree.
				Node subnode = input.ReadObject<Node>();
				if( subnode != null )
				{
					node.AddNode( subnode );
				}
			}


			return node;
		}
	}

	/// <summary>
	/// スプライトが継承するクラス
	/// </summary>
	public class NodeTypeReader : NodeTypeReader<Node>
	{
		protected override Node Read( ContentReader input, Node existingInstance )
		{
			Node node = existingInstance;
			if( node == null )
			{
				node = new Node();
			}

			// Passing the new node in means the base reader fills it rather than creating another
			// one.
			return base.Read( input, node );
		}
	}

	/// <summary>
	/// スプライトが継承するクラス
	/// </summary>
	public class ImageNodeTypeReader : NodeTypeReader<ImageNode>
	{
		protected override ImageNode Read( ContentReader input, ImageNode existingInstance )
		{
			ImageNode node = existingInstance;
			if( node == null )
			{
				node = new ImageNode();
			}

			// The shared-resource id for the parts comes before the common node fields in the
			// stream; Parts is set by the callback only after the whole asset has been read.
			input.ReadSharedResource<SpriteParts>( p =>
			{
				node.Parts = p;
			} );


			return base.Read( input, node );
		}
	}
	#endregion
	/// <summary>
	/// タイムラインの読み込みを行います。
	/// </summary>
	public class TimeLineTypeReader : ContentTypeReader<TimeLineController>
	{
		protected override TimeLineController Read( ContentReader input, TimeLineController existingInstance )
		{
			TimeLineController timeline = existingInstance;
			if( timeline == null )
			{
				timeline = new TimeLineController();
			}
			timeline.IsLoop = input.ReadBoolean();

			// Keyframes are appended, so a reused instance keeps any keyframes it already held.
			int keyframecount = input.ReadInt32();
			for( int i = 0 ; i < keyframecount ; i++ )
			{
				timeline.KeyFrames.Add( input.ReadObject<KeyFrame>() );
			}

			return timeline;
		}
	}

	/// <summary>
	/// キーフレームの読み込みを行います。
	/// </summary>
	public class KeyFrameTypeReader : ContentTypeReader<KeyFrame>
	{
		protected override KeyFrame Read( ContentReader input, KeyFrame existingInstance )
		{
			KeyFrame key = existingInstance;
			if( key == null )
			{
				key = new KeyFrame();
			}
			key.Time = input.ReadInt32();
			// The interpolation kind is stored as a single byte and cast straight to the enum.
			key.InterpolationType = (InterpolationType)input.ReadByte();
			int commandcount = input.ReadInt32();
			for( int i = 0 ; i < commandcount ; i++ )
			{
				key.Commands.Add( input.ReadObject<KeyFrameCommand>() );
			}
			return key;
		}
	}

	/// <summary>
	/// キーフレームコマンドの読み込みを行います。
	/// </summary>
	public class KeyFrameCommandTypeReader : ContentTypeReader<KeyFrameCommand>
	{
		protected override KeyFrameCommand Read( ContentReader input, KeyFrameCommand existingInstance )
		{
			KeyFrameCommand command = existingInstance;
			// The type byte decides the one payload that follows; a type without a case reads
			// nothing more and keeps the command's existing values.
			command.Type = (KeyFrameCommandType)input.ReadByte();
			switch( command.Type )
			{
				case KeyFrameCommandType.Alpha:
					command.Alpha = input.ReadSingle();
					break;
				case KeyFrameCommandType.Angle:
					// As with the node angle, the file stores degrees.
					command.Angle = MathHelper.ToRadians( input.ReadSingle() );
					break;
				case KeyFrameCommandType.Color:
					command.Color = input.ReadColor();
					break;
				case KeyFrameCommandType.Enable:
					command.Enable = input.ReadBoolean();
					break;
				case KeyFrameCommandType.Origin:
					command.Origin = input.ReadVector2();
					break;
				case KeyFrameCommandType.Position:
					command.Position = input.ReadVector2();
					break;
				case KeyFrameCommandType.Priority:
					command.Priority = input.ReadSingle();
					break;
				case KeyFrameCommandType.Rectangle:
					command.Rectangle = input.ReadObject<Rectangle>();
					break;
				case KeyFrameCommandType.Scale:
					command.Scale = input.ReadVector2();
					break;
				case KeyFrameCommandType.Visible:
					command.Visible = input.ReadBoolean();
					break;
			}

			return command;
		}
	}
	/// <summary>
	/// 画像アニメノードです。
	/// </summary>
	public class ImageNode : Node
	{
		private Texture2D texture;
		/// <summary>
		/// ノードが使用するテクスチャを取得または設定します。
		/// </summary>
		public Texture2D Texture
		{
			get
			{
				return texture;
			}
			set
			{
				texture = value;
			}
		}
		private Rectangle sourcerectangle = Rectangle.Empty;
		private Rectangle viewrectangle = Rectangle.Empty;
		private bool fliph = false;
		private bool flipv = false;

		/// <summary>
		/// ノードが使用するテクスチャの範囲を取得または設定します。
		/// </summary>
		public Rectangle SourceRectangle
		{
			get
			{
				return sourcerectangle;
			}
			set
			{
				sourcerectangle = value;
			}
		}

		/// <summary>
		/// ソース矩形などが設定された部品。
		/// </summary>
		public SpriteParts Parts { get; set; }

		/// <summary>
		/// A non-empty value present after base.Update replaces the source rectangle for that
		/// frame.
		/// </summary>
		internal Rectangle ViewRectangle
		{
			get
			{
				return viewrectangle;
			}
			set
			{
				viewrectangle = value;
			}
		}
		/// <summary>
		/// 水平軸を反転して描画を行います。
		/// </summary>
		public bool FlipHorizontally
		{
			get
			{
				return fliph;
			}
			set
			{
				fliph = value;
			}
		}

		/// <summary>
		/// 垂直軸を反転して描画を行います。
		/// </summary>
		public bool FlipVertically
		{
			get
			{
				return flipv;
			}
			set
			{
				flipv = value;
			}
		}

		protected override void Update( GameTime gametime )
		{
			if( Parts != null )
			{
				// When Parts is set, it overrides any texture or source rectangle that was
				// assigned directly, every frame.
				Texture = Parts.Texture;
				SourceRectangle = Parts.Rectangle;
			}
			AbsoluteCommand.SourceRectangle = sourcerectangle;
			// Cleared before base.Update so that a view rectangle from an earlier frame does not
			// carry over.
			ViewRectangle = Rectangle.Empty;

			// When both flags are set, only the horizontal flip is applied.
			if( FlipHorizontally )
			{
				AbsoluteCommand.Effects = SpriteEffects.FlipHorizontally;
			}
			else if( FlipVertically )
			{
				AbsoluteCommand.Effects = SpriteEffects.FlipVertically;
			}
			else
			{
				AbsoluteCommand.Effects = SpriteEffects.None;
			}

			base.Update( gametime );

			if( ViewRectangle != Rectangle.Empty )
			{
				AbsoluteCommand.SourceRectangle = ViewRectangle;
			}

			// Position is truncated and size is the source size times scale: a 32x16 source at
			// scale (2, 1.5) drawn at (10.7, 4.2) gives X 10, Y 4, width 64, height 24.
			Rectangle temp = new Rectangle();
			temp.X = (int)AbsoluteCommand.Position.X;
			temp.Y = (int)AbsoluteCommand.Position.Y;
			temp.Width = (int)(AbsoluteCommand.SourceRectangle.Width * AbsoluteCommand.Scale.X);
			temp.Height = (int)(AbsoluteCommand.SourceRectangle.Height * AbsoluteCommand.Scale.Y);
			AbsoluteCommand.DestinationRectangle = temp;
		}

		protected override void Draw( SpriteBatch sprite, GameTime gametime )
		{
			// A node with no texture draws nothing itself, but its children are still drawn
			// through base.Draw.
			if( Texture != null )
			{
				sprite.Draw(
					Texture,
					AbsoluteCommand.DestinationRectangle,
					AbsoluteCommand.SourceRectangle,
					AbsoluteCommand.Color,
					AbsoluteCommand.Rotation,
					AbsoluteCommand.Origin,
					AbsoluteCommand.Effects,
					AbsoluteCommand.LayerDepth );
			}
			base.Draw( sprite, gametime );
		}
	}
}
#endregion
