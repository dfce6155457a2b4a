using System.Collections.Generic;
using Xunit;

namespace ValvoVia.Tests
{
    /// <summary>
    /// StringUtil.GetTextLines: the line splitting that ChMessagePane shows every message with.
    /// </summary>
    public class StringUtilTests
    {
        private static List<string> GetLines(string strSource, int iStopAfter = int.MaxValue)
        {
            var LIST_Lines = new List<string>();
            StringUtil.GetTextLines(strSource, (strLine, bHasLineEnd, objParam) =>
            {
                // The suffix records whether the line ended with a break, so "a\r\n" gives one
                // line and no empty last one.
                LIST_Lines.Add(strLine + (bHasLineEnd ? "|end" : "|last"));
                // Returning false stops the scan once iStopAfter lines are taken; the default
                // int.MaxValue never stops it.
                return LIST_Lines.Count < iStopAfter;
            });
            return LIST_Lines;
        }

        /// <summary>
        /// Only "\r\n" is one break; "\n\r" is two, giving an empty line. Empty input raises no
        /// callback.
        /// </summary>
        [Theory]
        [InlineData("a\rb\nc\r\nd", new[] { "a|end", "b|end", "c|end", "d|last" })]
        [InlineData("a\r\n\r\nb\n\nc", new[] { "a|end", "|end", "b|end", "|end", "c|last" })]
        [InlineData("a\r\n", new[] { "a|end" })]
        [InlineData("a\n\r", new[] { "a|end", "|end" })]
        [InlineData("", new string[0])]
        public void GetTextLines_EachBreakEndsOneLine(string strSource, string[] ARR_strExpected)
        {
            Assert.Equal(ARR_strExpected, GetLines(strSource));
        }

        [Fact]
        public void GetTextLines_CallbackReturningFalseStopsTheScan()
        {
            Assert.Equal(new[] { "a|end", "b|end" }, GetLines("a\nb\nc", 2));
        }
    }
}
