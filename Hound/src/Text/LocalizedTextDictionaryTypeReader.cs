/*
 * Reads a default language and a table that maps languages to assets. It picks the asset for the
 * current culture's two-letter code, or the default's asset if that code is missing, then returns
 * the asset's text list together with its loaded SpriteFontEx.
 */
using System.Collections.Generic;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Microsoft.Xna.Framework.Input;
using Microsoft.Xna.Framework.Content;
using Microsoft.Xna.Framework.Media;

using System.Globalization;
using Hound.Graphics;

namespace Hound.Text
{
    //===================================================
    // [LocalizedTextDictionaryTypeReaderクラス]
    //===================================================
    public class LocalizedTextDictionaryTypeReader:ContentTypeReader<LocalizedTextDictionary>
    {
		protected override  LocalizedTextDictionary Read(ContentReader input, LocalizedTextDictionary existingInstance)
		{
            CultureInfo info = System.Globalization.CultureInfo.CurrentCulture;
            string checklang = info.TwoLetterISOLanguageName;
            // Stream order matters here: the default language comes first, then the table.
            string defaultlanguage = input.ReadString();
            var lang_tbl  = input.ReadObject<Dictionary<string,string>>();

            string target = "";

            // Under ja-JP, checklang is "ja". Without a "ja" key the default's entry is used, and
            // a missing default key throws KeyNotFoundException.
            if (lang_tbl.ContainsKey(checklang))
            {
                target = lang_tbl[checklang];
            }else{
                target = lang_tbl[defaultlanguage];
            }


            LocalizedText data = input.ContentManager.Load<LocalizedText>(target);
            SpriteFontEx font = input.ContentManager.Load<SpriteFontEx>(data.FontAsset);
			return new LocalizedTextDictionary(data.TextList){ Font = font};
        }


    }
}
