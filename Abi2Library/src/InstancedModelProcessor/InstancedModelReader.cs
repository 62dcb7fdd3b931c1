/*
 * Content reader that builds an InstancedModel by handing the whole content stream to its
 * constructor.
 */
using Microsoft.Xna.Framework.Content;

namespace Abi_2_Library.InstancedModelProcessor
{
    public class InstancedModelReader : ContentTypeReader<InstancedModel>
    {
        protected override InstancedModel Read(ContentReader input, InstancedModel existingInstance)
        {
            return new InstancedModel(input);
        }
    }
}
