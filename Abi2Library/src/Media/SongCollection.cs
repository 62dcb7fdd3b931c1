/*
 * Read-only list of songs that also supports lookup by name. The name indexer and TryGetValue scan
 * the items in order with an ordinal, case-sensitive comparison and return the first match. The
 * indexer throws KeyNotFoundException when nothing matches, and both throw ArgumentNullException
 * for a null or empty name. GetEnumerator hides the base method with a struct enumerator over the
 * same array, so foreach on a variable typed SongCollection uses that struct.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;

namespace Abi_2_Library.Media
{
    public class SongCollection : ReadOnlyCollection<ISong>
    {	
		ISong[] wrappedArray;

		public ISong this[string name]
		{
			get
			{
				ISong value;
				if (!TryGetValue(name, out value))
				{
                    throw new KeyNotFoundException();
				}
				return value;
			}
		}

		internal SongCollection(ISong[] songs) : base(songs)
		{
			// This is the same array the base list wraps, so indexing and enumeration see the same
			// items.
			wrappedArray = songs;
		}

		public new SongCollection.Enumerator GetEnumerator()
		{
			return new Enumerator(wrappedArray);
		}

		public bool TryGetValue(string name, out ISong value)
		{
			if (String.IsNullOrEmpty(name))
			{
				throw new ArgumentNullException("name");
			}
			int count = Items.Count;
			for (int i = 0; i < count; i++)
			{
				ISong song = Items[i];
				if (String.Compare(song.Name, name, StringComparison.Ordinal) == 0)
				{
					value = song;
					return true;
				}
			}
            value = null;
			return false;
		}

        public struct Enumerator : IEnumerator<ISong>
        {
			ISong[] wrappedArray;

			int position;


            public ISong Current
			{
				get
				{
					// Throws IndexOutOfRangeException before the first MoveNext, where position is
					// -1, and after the end, where position equals Length.
					return wrappedArray[position];
				}
			}

			internal Enumerator(ISong[] wrappedArray)
			{
				this.wrappedArray = wrappedArray;
				position = -1;
			}

			public void Dispose()
			{
				// Nothing to actually Dispose ;)
			}

			public bool MoveNext()
			{
				position++;

				// Return false to stop the foreach loop
				if (position >= wrappedArray.Length)
				{
					// Clamping position keeps repeated MoveNext calls at the end returning false
					// instead of counting upward.
					position = wrappedArray.Length;

					return false;
				}

				return true;
			}

			void System.Collections.IEnumerator.Reset()
			{
				position = -1;
			}


            Object System.Collections.IEnumerator.Current
            {
                get { return Current; }
            }
        }
	}
}
