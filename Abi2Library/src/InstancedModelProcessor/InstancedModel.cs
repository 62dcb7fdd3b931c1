/*
 * Model loaded from content whose parts can be drawn with a chosen instancing technique. The
 * internal constructor gets the graphics device from the content manager's services. It then reads
 * a part count, that many InstancedModelPart records and finally a Tag object, in that order.
 * SetInstancingTechnique checks that the device supports the technique, and only then stores it
 * and initializes each part with the extra per-instance vertex elements.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Graphics;
using System.Xml.Serialization;

namespace Abi_2_Library.InstancedModelProcessor
{
    public class InstancedModel
    {
        GraphicsDevice graphicsDevice;

        public InstancingTechnique InstancingTechnique { get; private set; }
        public object Tag { get; set; }
        public List<InstancedModelPart> ModelParts { get { return modelParts; } }

        List<InstancedModelPart> modelParts = new List<InstancedModelPart>();


        internal InstancedModel(ContentReader input)
        {
            this.graphicsDevice = RenderHelper.GetGraphicsDevice(input);

            int modelPartsLength = input.ReadInt32();
            for (int i = 0; i < modelPartsLength; i++)
            {
                // Each part gets this model as its owner and reads its own data from the same
                // stream, so the stream position moves forward part by part before Tag is read.
                modelParts.Add(new InstancedModelPart(this, input, graphicsDevice));
            }

            Tag = input.ReadObject<object>();
        }

        public bool SetInstancingTechnique(InstancingTechnique technique, VertexElement[] instanceVertexElements)
        {
            if (!IsTechniqueSupported(technique))
            {
                // When the technique is unsupported nothing changes: the stored technique and the
                // parts stay as they were.
                return false;
            }

            this.InstancingTechnique = technique;

            foreach (InstancedModelPart modelPart in modelParts)
            {
                modelPart.Initialize(technique, instanceVertexElements);
            }
            return true;
        }

        public bool IsTechniqueSupported(InstancingTechnique technique)
        {
            // Only HardwareInstancing is checked against the device, and it needs pixel shader model 3 or
            // higher. Every other technique is reported as supported.
            if (technique == InstancingTechnique.HardwareInstancing)
            {
                GraphicsDeviceCapabilities capabilities = graphicsDevice.GraphicsDeviceCapabilities;
                return capabilities.PixelShaderVersion.Major >= 3;
            }
            else
            {
                return true;
            }
        }
    }
}
