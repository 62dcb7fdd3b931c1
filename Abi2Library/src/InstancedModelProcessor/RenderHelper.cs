/*
 * Static helpers for content loading and instancing vertex layouts. GetGraphicsDevice looks up
 * IGraphicsDeviceService in the content manager's service provider and returns its device; it
 * throws if no such service is registered. ExtendVertexDeclaration builds a new declaration from
 * the original elements followed by the extra ones. The first overload takes the device and
 * elements from an existing declaration and delegates to the second.
 */
#region Using Statements
using System;
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.GamerServices;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Media;
#endregion

namespace Abi_2_Library.InstancedModelProcessor
{
    public static class RenderHelper
    {
        public static GraphicsDevice GetGraphicsDevice(ContentReader input)
        {
            IServiceProvider services = input.ContentManager.ServiceProvider;
            IGraphicsDeviceService graphicsService =
                                  (IGraphicsDeviceService)services.GetService
                                  (typeof(IGraphicsDeviceService));

            return graphicsService.GraphicsDevice;
        }       
        public static VertexDeclaration ExtendVertexDeclaration(VertexDeclaration vertexDeclaration,
                                                                VertexElement[] extraElements)
        {
            VertexElement[] current = vertexDeclaration.GetVertexElements();
            return ExtendVertexDeclaration(vertexDeclaration.GraphicsDevice, current, extraElements);
        }
        public static VertexDeclaration ExtendVertexDeclaration(GraphicsDevice graphicsDevice,
                                                                VertexElement[] originalElements,
                                                                VertexElement[] extraElements)
        {
            int totalElements = originalElements.Length + extraElements.Length;
            VertexElement[] vertexElements = new VertexElement[totalElements];
            originalElements.CopyTo(vertexElements, 0);
            // The extra elements go after the original ones. For 3 original and 2 extra elements
            // the result has 5, with the extras at indices 3 and 4. Offsets and stream numbers are
            // copied unchanged.
            extraElements.CopyTo(vertexElements, originalElements.Length);

            return new VertexDeclaration(graphicsDevice, vertexElements);
        }
       
    }
}
