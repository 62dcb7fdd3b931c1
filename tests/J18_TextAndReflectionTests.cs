/*
 * Checks searching, cutting, removing from, comparing and parsing a StringBuilderEx, and reading a
 * type's attributes and an enum's names through ReflectionHelper.
 */
using System;
using System.ComponentModel;
using Hound.Text;
using Hound.Utility;
using Xunit;

namespace Tests
{
    public class J18_TextAndReflectionTests
    {
        private enum Sample { First, Second }

        [Description("described")]
        private class Described { }

        [Fact]
        public void J18_TextAndReflectionHelpers()
        {
            StringBuilderEx text = new StringBuilderEx("score=-120;name=abc");
            // IndexOf returns the position where the match starts, or -1 when there is no match.
            Assert.Equal(6, text.IndexOf("-120"));
            Assert.Equal(-1, text.IndexOf("xyz"));
            StringBuilderEx part = new StringBuilderEx(16);
            // The cut writes characters 6 to 9, "-120", into the builder passed by ref, and ToInt
            // parses the sign along with the digits.
            text.Substring(6, 4, ref part);
            Assert.Equal(-120, part.ToInt());
            // "score=-120;" is 11 characters long, so removing 0 to 11 leaves "name=abc".
            text.RemoveThis(0, 11);
            Assert.True(text.Compare("name=abc"));
            Assert.False(text.Compare("name=abd"));

            Assert.Equal("described", ReflectionHelper.GetCustomAttribute<DescriptionAttribute>(typeof(Described)).Description);
            Assert.Null(ReflectionHelper.GetCustomAttribute<ObsoleteAttribute>(typeof(Described)));
            Assert.Equal(new[] { "First", "Second" }, ReflectionHelper.GetEnumNames(typeof(Sample)));
        }

        [Fact]
        public void EdgesOfSearchCutAndParse()
        {
            StringBuilderEx text = new StringBuilderEx("abcab");
            // Starting the search at 1 skips the match at 0 and finds the one at 3.
            Assert.Equal(3, text.IndexOf("ab", 1));
            // A cut past the end stops at the end; into a small builder it grows to fit.
            StringBuilderEx small = new StringBuilderEx(1);
            text.Substring(3, 10, ref small);
            Assert.Equal("ab", small.ToString());
            text.RemoveThis(3, 2);
            Assert.Equal("abc", text.ToString());
            // After the cut, "abc" has only three characters, so removing two from position 2 runs
            // past the end and throws.
            Assert.Throws<ArgumentOutOfRangeException>(() => text.RemoveThis(2, 2));
            // Parsing stops at the first character that is not a digit.
            Assert.Equal(42, new StringBuilderEx("42px").ToInt());
        }
    }
}
