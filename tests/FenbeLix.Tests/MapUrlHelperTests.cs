/*
 * Exercises Map as a keyed store in which Add overwrites and missing keys read as the default
 * value, and UrlHelper as a query-string parser, editor and printer.
 */
using FenbeLix;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FenbeLix.Tests
{
    public class MapUrlHelperTests
    {
        [Fact]
        public void MapAddsOverwritesRemovesListsAndClears()
        {
            Map<string, int> map = new Map<string, int>();
            map.Add("a", 1);
            map.Add("a", 2);
            Assert.True(map.SetValue("b", 3));
            Assert.Equal(2, map.GetValue("a"));
            Assert.Equal(2, map.count);
            Assert.True(map.Remove("a"));
            Assert.False(map.Remove("a"));
            Assert.Equal(0, map.GetValue("a"));
            Assert.Equal("b", Assert.Single(map.ToList()).Key);
            map.Clear();
            Assert.Empty(map.keys);
            Assert.True(new Map<string, string>().SetValue("a", null));
        }

        [Fact]
        public void UrlHelperParsesEditsSortsAndPrints()
        {
            // Each pair splits at its first '=', so a=1=2 keeps "1=2". "=x" has an empty name and
            // "c" has no '=', so both are dropped, leaving two entries.
            UrlHelper url = new UrlHelper("b=2&a=1=2&=x&c");
            Assert.Equal("1=2", url.GetValue("a"));
            Assert.Equal(2, url.infos.count);
            url.SetValue("b", null);
            url.Add("d", "%E4%B8%AD%20x");
            Assert.True(url.Remove("a"));
            // Sort prints the pairs in key order, each preceded by '&', with null shown as empty
            // and values left encoded; ToJson decodes them.
            Assert.Equal("&b=&d=%E4%B8%AD%20x", url.Sort());
            Assert.Equal("中 x", (string)url.ToJson()["d"]);
            Assert.Equal("&b=", new UrlHelper(new JObject { ["b"] = "" }).ToString());
        }
    }
}
