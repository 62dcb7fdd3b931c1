/*
 * Builds a LocalizedText from the stream by reading a font asset name and then a string-to-string
 * text table.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;



namespace Hound.Text
{
    //===================================================
    // [LocalizedTextTypeReaderクラス]
    //===================================================
    public class LocalizedTextTypeReader:ContentTypeReader<LocalizedText>
    {
		protected override  LocalizedText Read(ContentReader input, LocalizedText existingInstance)
		{
            // Object initializer members are assigned in the order written, so FontAsset is read
            // before TextList, and the stored data must be laid out the same way.
            return new LocalizedText(){
                FontAsset = input.ReadString(),
                TextList = input.ReadObject<Dictionary<string,string>>()
            };
        }


    }
}
