using Xunit;

namespace Tests
{
    /// <summary>The text search box (tab 1, module 1).</summary>
    public class TextSearchTests
    {
        [Fact]
        public void SearchRedirectsToTheResultsTabWithTheWords()
        {
            Site site = Site.For("");
            Page page = site.Get("tabid=1");
            Page result = site.PostBack(page, "module1$btnSearch", "module1$tbSearchText", "apple pie");
            Assert.Equal(302, result.Status);
            Assert.StartsWith("/Default.aspx?tabid=1&", result.Location);
            Assert.EndsWith("&v=apple+pie", result.Location);
        }
    }
}
