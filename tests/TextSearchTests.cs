/*
 * Xunit tests drive a simulated site to check the text search box. Site.For builds the site, Get
 * renders a tab, and PostBack submits the search button with the box's text. The assertions then
 * check either the redirect status and Location, or the rendered HTML. Settings added with
 * AddModule or Sql before a Get change what a module renders. Each test builds its own site, so no
 * state carries over between tests.
 */
using Xunit;

namespace Tests
{
    /// <summary>The text search box (tab 1, module 1; the autocomplete box of tab 4).</summary>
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
            // The words come last in the query and are URL-encoded, with a space written as +.
            Assert.EndsWith("&v=apple+pie", result.Location);
        }

        [Fact]
        public void SearchWayAndFlagsShapeTheQuery()
        {
            Site site = Site.For("");
            site.AddModule(10, "SearchType, SearchWay, AutoAddChildCategories, DisplayAllAuthors, SearchArticles, SearchEvents", "0, 'EndsWith', 0, 0, 0, 1");
            site.AddModule(11, "SearchType, SearchWay, AutoAddChildCategories, ShowAllCategories", "0, 'Other', 1, 0");

            // Leading and trailing spaces are dropped, & becomes %26 and the inner space becomes
            // +, which gives v=a%26b+c on the next line.
            Page result = site.PostBack(site.Get("tabid=10"), "module10$btnSearch", "module10$tbSearchText", " a&b c ");
            Assert.Equal("/Default.aspx?tabid=10&?value=0&cf=adv&searchModId=10&searchShowOnlyFromUsers=1{2852}&searchWay=ValueEndsWith&v=a%26b+c", result.Location);

            result = site.PostBack(site.Get("tabid=11"), "module11$btnSearch", "module11$tbSearchText", "x");
            Assert.Equal("/Default.aspx?tabid=11&?value=0&cf=adv&searchModId=11&childCat=1{2814}&searchWay=ValueContains&v=x", result.Location);

            // A social instance carries its group as aid, and no category as section.
            site.AddModule(52, "SearchType, IsSocialInstance", "0, 1");
            result = site.PostBack(site.Get("tabid=52&groupid=5"), "module52$btnSearch", "module52$tbSearchText", "x");
            // aid carries the whole groupid=5 pair taken from the page's query.
            Assert.Equal("/Default.aspx?tabid=52&?value=0&aid=groupid=5&cf=adv&searchModId=52{2814}&searchWay=ValueContains&v=x", result.Location);
        }

        [Fact]
        public void EmptyBoxGoesToTheBareTabAndTheValidatorCarriesItsMessage()
        {
            Site site = Site.For("");
            Page page = site.Get("tabid=1");
            Assert.Contains("Enter the words to search for.", page.Element("module1_rfvtbSearchText"));
            Assert.Contains("module1_rfvtbSearchText.validationGroup = \"{408}1\";", page.Html);

            // Text made only of spaces counts as empty, so the redirect keeps nothing but tabid.
            Page result = site.PostBack(page, "module1$btnSearch", "module1$tbSearchText", "   ");
            Assert.Equal("/Default.aspx?tabid=1", result.Location);
        }

        [Fact]
        public void AutocompleteBlockCarriesThisModuleAndTheBoxIsFilledAgain()
        {
            Site site = Site.For("");
            Page page = site.Get("tabid=4&{2896}=old%20news&{8270}=4");
            string block = page.Element("module4_upSearch");
            Assert.Contains("{21658}module4_tbSearchText{10734}/DesktopModules/LanraVexNews/Search/{10772}", block);
            Assert.Contains("{11420}4{11454}4{11492}0{11538}", block);
            Assert.Contains("<script src=\"/{8598}\"", page.Html);
            Assert.Contains("<script src=\"/{10388}\"", page.Html);
            // The encoded query value old%20news is decoded back into the box.
            Assert.Equal("old news", page.Value("module4_tbSearchText"));
            // The search key in the query turns the required-text check off.
            Assert.Contains("module4_rfvtbSearchText.enabled = \"False\";", page.Html);

            // Linked from the news details, results open where the results module's settings say.
            site.AddModule(12, "SearchType, AutoComplete, AutocompleteLinkFromNewsDetails", "0, 1, 1");
            // This row sets where module 12's results open, and its block then carries 9 and 8.
            site.Sql("INSERT INTO ModuleSettings (ModuleID, WhereToOpenModuleId, WhereToOpenTabId) VALUES (12, 9, 8)");
            Assert.Contains("{11648}9{11704}8{11764}", site.Get("tabid=12").Element("module12_upSearch"));

            page = site.Get("tabid=4&{2896}=old%20news&{8270}=1");
            // When the second query key is 1 rather than this module's 4, the box is left empty.
            Assert.Equal("", page.Value("module4_tbSearchText"));
            // Without the search key, the page writes no enabled flag for the validator.
            Assert.DoesNotContain("module4_rfvtbSearchText.enabled", site.Get("tabid=4").Html);
        }
    }
}
