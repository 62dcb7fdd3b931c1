/*
 * Content reader that reuses the existing Song_local when one is supplied and otherwise constructs
 * a new one from the content stream.
 */
using Microsoft.Xna.Framework.Content;

namespace Abi_2_Library.Media
{
    public class Song_localTypeReader : ContentTypeReader<Song_local>
    {
        protected override Song_local Read(ContentReader input, Song_local existingInstance)
        {
            var ret = existingInstance;
            if (ret == null)
            {
                ret = new Song_local(input);
            }
            return ret;
        }
    }
}
