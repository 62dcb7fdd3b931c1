/*
 * Content reader that fills a new SkinAttachData with an int index and then an inverse bind-pose
 * matrix, read in that order.
 */
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Content;

namespace Abi_2_Library.Graphics
{
    #region SkinAttachDataReader

    public class SkinAttachDataReader : ContentTypeReader<SkinAttachData>
    {
        protected override SkinAttachData Read(ContentReader input, SkinAttachData existingInstance)
        {
            SkinAttachData data = new SkinAttachData();
            data.index = input.ReadObject<int>();
            data.inverseBindPose = input.ReadObject<Matrix>();
            return data;
        }
    }

    #endregion
}
