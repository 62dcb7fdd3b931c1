/*
 * Draws a list of sprite layers, optionally through a post-processing pass. AddLayer initializes
 * each new layer with this manager and flags the list for sorting. Update sorts when flagged and
 * updates enabled layers, and Draw draws enabled, visible layers in that order. When PostEffect
 * has subscribers, Draw renders the layers into an offscreen target and passes its texture to the
 * handlers inside one SpriteBatch Begin/End on the previous target. The manager owns its layers
 * and disposes them on removal and on its own disposal.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
using System.Reflection.Emit;
using System.Collections.ObjectModel;


namespace Hound.Graphics.Sprite
{
/// <summary>
/// スプライトマネージャーです
/// </summary>
public sealed class SpriteManager : DrawableGameComponent
{
    /// <summary>
    /// スプライトの描画をバッチ処理するためのスプライトバッチです
    /// </summary>
    private SpriteBatch spritebatch = null;

    /// <summary>
    /// Layers draw into this target only while PostEffect has at least one subscriber.
    /// </summary>
    private RenderTarget2D rendertarget = null;
    
    /// <summary>
    /// スプライトレイヤーのリスト
    /// </summary>
    private List<Layer> Layerlist = new List<Layer>();

    /// <summary>
    /// ポストエフェクトのハンドル
    /// </summary>
    private PostEffectHandler postEffect;

    public event PostEffectHandler PostEffect
    {
        add
        {
            lock (this)
            {
                this.postEffect += value;
            }
        }
        remove
        {
            lock (this)
            {
                this.postEffect -= value;
            }
        }
    }

    /// <summary>
    /// レイヤーのプライオリティ比較用のデリゲート
    /// </summary>
    private Comparison<Layer> compare = delegate(Layer a, Layer b)
    {
            // Priority is cast to int before subtracting and the list sorts ascending, so lower
            // values are updated and drawn first.
            return (int)a.Priority - (int)b.Priority;
    };

    /// <summary>
    /// Wraps Layerlist itself, so it shows adds, removals and sorting as they happen but cannot be
    /// changed through it.
    /// </summary>
    public ReadOnlyCollection<Layer> Layers
    {
        private set;
        get;
    }
    
    /// <summary>
    /// Update re-sorts the list by priority while this is true; AddLayer sets it.
    /// </summary>
    internal bool NeedSort
    {
        set;
        get;
    }
    
    public SpriteManager(Microsoft.Xna.Framework.Game game)
        : base(game)
    {
        // The graphics device must already exist, because the sprite batch and render target are
        // created from it here.
        if (game == null)
            throw new ArgumentNullException("game");
        if (game.GraphicsDevice == null)
            throw new ArgumentException("game.GraphicsDevice");

        this.Layers = new ReadOnlyCollection<Layer>(Layerlist);
        this.spritebatch = new SpriteBatch(game.GraphicsDevice);

        int w; int h;
        w = game.GraphicsDevice.Viewport.Width;
        h = game.GraphicsDevice.Viewport.Height;
        // Sized from the viewport at construction, with one mip level and Color format; nothing
        // here resizes it later.
        this.rendertarget = new RenderTarget2D(game.GraphicsDevice,
           w, h
            , 1, SurfaceFormat.Color);
    }

    /// <summary>
    /// Fields are set to null after disposal so a repeated managed Dispose skips them; every
    /// remaining layer is disposed and the list emptied.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        if (disposing)
        {
            if (this.spritebatch != null)
            {
                this.spritebatch.Dispose();
                this.spritebatch = null;
            }

            if (this.rendertarget != null)
            {
                this.rendertarget.Dispose();
                this.rendertarget = null;
            }

            foreach (Layer l in Layerlist)
            {
                if (l != null)
                    l.Dispose();
            }
            this.Layerlist.Clear();
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// Sorting comes before the update loop, so newly added layers are updated in priority order on
    /// the same frame.
    /// </summary>
    public override void Update(GameTime gametime)
    {
        if (this.NeedSort)
        {
            this.Layerlist.Sort(this.compare);
        }

        foreach (Layer l in Layerlist)
        {
            if (l.IsEnable)
                l.Update(gametime);
        }
    }
    
    public override void Draw(GameTime gametime)
    {       
		// Saves whatever target is bound now so the post effect can draw onto it afterwards.
		RenderTarget2D newrendertarget = (RenderTarget2D)this.GraphicsDevice.GetRenderTarget(0);
		if (this.postEffect != null && rendertarget != null)
		{
		    this.GraphicsDevice.SetRenderTarget(0, this.rendertarget);
		    this.GraphicsDevice.Clear(Color.Black);
		}

		foreach (Layer l in Layerlist)
		{
		    // A layer must be both enabled and visible to be drawn.
		    if (l.IsEnable && l.IsVisible)
		    {
		        l.Draw(gametime);
		    }
		}
        

        if (this.postEffect != null && rendertarget != null)
        {
            this.GraphicsDevice.SetRenderTarget(0, newrendertarget);
            // SaveStateMode.None means device state changed by the batch is not restored after
            // End.
            this.spritebatch.Begin(SpriteBlendMode.AlphaBlend, SpriteSortMode.Texture, SaveStateMode.None);
            
            // Begin and End are called here, so handlers only draw; every subscribed handler runs
            // inside this one batch with the offscreen texture.
            postEffect(this.spritebatch,this.rendertarget.GetTexture(), gametime);
            
            this.spritebatch.End();
        }
    }


    /// <summary>
    /// レイヤーを追加を行います
    /// </summary>
    /// <param name="layer">追加するレイヤー</param>
    public void AddLayer(Layer layer)
    {
        // Adding a layer that is already present does nothing, so Initialize runs once per layer.
        if (!this.Layerlist.Contains(layer))
        {
            this.Layerlist.Add(layer);
            this.NeedSort = true;
            layer.Initialize(this);
        }
    }

    /// <summary>
    /// レイヤーを削除を行います
    /// </summary>
    /// <param name="layer">削除するレイヤー</param>
    public void RemoveLayer(Layer layer)
    {
        // A layer that is not in the list is ignored; a removed layer is disposed.
        if (this.Layerlist.Contains(layer))
        {
            this.Layerlist.Remove(layer);
            layer.Dispose();
        }
    }
}


}
