/*
 * A song read from a compiled content asset. The reader yields, in order, the name, the length in
 * milliseconds, and the asset, bank and sound names that MediaPlayer uses to play it.
 */
using Microsoft.Xna.Framework.Content;
using System;

namespace Abi_2_Library.Media
{
    /// <summary>
    /// 曲のデータ
    /// </summary>
    public sealed class Song_local:ISong
    {
        public TimeSpan Duration { get; private set; }

        public string Name { get; private set; }

        //再生用
        internal string SongData { get; private set; }
        internal string BankName { get; private set; }
        internal string SoundName { get; private set; }

        public Song_local(ContentReader reader)
        {
            Name = reader.ReadString();
            // Given in milliseconds; for example, 90500 becomes 1:30.5.
            int duration = reader.ReadInt32();
            Duration = new TimeSpan(0, 0, 0, 0, duration);
            SongData = reader.ReadString();
            BankName = reader.ReadString();
            SoundName = reader.ReadString();
        }
    }
}
