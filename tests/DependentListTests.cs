using System.Linq;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The dependent lists of tab 3: dropdowns Region (120) and City (121), check box lists
    /// Topic (122) and Subtopic (123).
    /// </summary>
    public class DependentListTests
    {
        [Fact]
        public void ParentDropdownFillsAndEmptiesItsChild()
        {
            Site site = Site.For("");
            Page page = site.PostBack(site.Get("tabid=3"), "module3$1_120_ddl", "module3$1_120_ddl", "1201", "module3$hfLastSelectedIndexChanged", "120");
            Assert.Equal(new[] { "-1", "1211", "1212" }, page.Options("module3_1_121_ddl").Select(o => o[1]));
            Assert.DoesNotContain("aspNetDisabled", page.Element("module3_1_121_ddl"));

            page = site.PostBack(page, "module3$1_121_ddl", "module3$1_121_ddl", "1212");
            page = site.PostBack(page, "module3$1_120_ddl", "module3$1_120_ddl", "1202", "module3$hfLastSelectedIndexChanged", "120");
            Assert.Equal(new[] { "-1", "1213" }, page.Options("module3_1_121_ddl").Select(o => o[1]));

            page = site.PostBack(page, "module3$1_120_ddl", "module3$1_120_ddl", "0", "module3$hfLastSelectedIndexChanged", "120");
            Assert.Equal(new[] { "-1" }, page.Options("module3_1_121_ddl").Select(o => o[1]));
            Assert.Contains("aspNetDisabled", page.Element("module3_1_121_ddl"));
        }

        [Fact]
        public void ChangeOfAnotherListIsIgnored()
        {
            Site site = Site.For("");
            Page page = site.PostBack(site.Get("tabid=3"), "module3$1_120_ddl", "module3$1_120_ddl", "1201", "module3$hfLastSelectedIndexChanged", "122");
            Assert.Equal(new[] { "0" }, page.Options("module3_1_121_ddl").Select(o => o[1]));
        }

        [Fact]
        public void ParentCheckBoxListFillsAndEmptiesItsChild()
        {
            Site site = Site.For("");
            Page page = site.PostBack(site.Get("tabid=3"), "module3$11_122_0$0", "module3$11_122_0$0", "1221");
            string child = page.Element("module3_cfDiv_123_3");
            Assert.Contains("value=\"1231\"", child);
            Assert.Contains("value=\"1232\"", child);
            Assert.DoesNotContain("value=\"1233\"", child);
            Assert.Contains("display:inline-block", child);

            page = site.PostBack(page, "module3$11_122_0$0", "module3$11_122_0$0", null);
            Assert.DoesNotContain("type=\"checkbox\"", page.Element("module3_cfDiv_123_3"));
        }
    }
}
