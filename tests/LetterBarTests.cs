/*
 * Tests the letter bar of the search module: per-letter article counts, which letters are linked,
 * caching of counts for visitors, social-group filtering, marking of the current letter, and
 * friendly URLs. Link finds a letter's span inside the module's upSearch element, and Count reads
 * the number in parentheses from its sup. Tests that change settings add their own tab and module,
 * so tab 2 keeps its seeded state. Articles inserted during a test are deleted again in that test.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The letter bar (tab 2, module 2).</summary>
    public class LetterBarTests
    {
        /// <summary>
        /// A settings JSON that turns counts on, for modules added by the tests.
        /// </summary>
        private const string Counted = "{\"SearchByLetter\": {\"ShowCountByLetter\": true}}";

        /// <summary>The link of a letter in a module's bar.</summary>
        private static string Link(Page page, int module, string letter)
        {
            // The letter is escaped because string-table markers contain braces, which a regex
            // would read as a quantifier. The lazy ".*?" stops at the first "</a></span>", so only
            // this letter's link is taken.
            Match link = Regex.Match(page.Element("module" + module + "_upSearch"), "<span class=\"Normal\" [^>]*><a [^>]*><span>" + Regex.Escape(letter) + "</span>.*?</a></span>");
            Assert.True(link.Success, "No link " + letter);
            return link.Value;
        }

        private static int Count(Page page, int module, string letter)
        {
            // int.Parse throws when the link has no sup, so letters shown without counts cannot be
            // read with Count.
            return int.Parse(Regex.Match(Link(page, module, letter), "<sup[^>]*>\\((\\d+)\\)</sup>").Groups[1].Value);
        }

        [Fact]
        public void CountsArticlesByFirstLetter()
        {
            Page page = Site.For("").Get("tabid=2");
            Assert.Equal(2, Count(page, 2, "A"));
            Assert.Equal(2, Count(page, 2, "B"));
            Assert.Equal(1, Count(page, 2, "Z"));
            Assert.Equal(0, Count(page, 2, "Q"));
            Assert.Equal(1, Count(page, 2, "{8474}"));
            Assert.Equal(1, Count(page, 2, "{8518}"));
            Assert.Equal(7, Count(page, 2, "{8414}"));
            // The link calls display with the letter and the target URL; ampersands appear as
            // &amp; because the URL sits inside an attribute.
            Assert.Contains("onclick=\"display('A','/Default.aspx?tabid=2&amp;Letter=0&amp;mid=2&amp;page=A')\"", Link(page, 2, "A"));
            // display only navigates to the URL it is given.
            Assert.Contains("function display(letter, url) { window.location.href = url; }", page.Html);

            // Editors of the module also count the article that is not approved yet.
            page = Site.For("editor").Get("tabid=2");
            // The editor's site also counts the unapproved Q article, which raises the total entry
            // from 7 to 8.
            Assert.Equal(1, Count(page, 2, "Q"));
            Assert.Equal(8, Count(page, 2, "{8414}"));
        }

        [Fact]
        public void LettersWithoutArticlesAreInactiveOnlyWhenTheSettingSaysSo()
        {
            Site site = Site.For("");
            // Module 20 links letters even when they have no articles, and hides the counts.
            site.AddModule(20, "SearchType, SettingsJson", "1, '{\"SearchByLetter\": {\"DisableLetterWithNoContent\": false, \"ShowCountByLetter\": false}}'");

            // Tab 2 keeps its default setting, so C, which has no articles, is left without an
            // onclick.
            Assert.DoesNotContain("onclick", Link(site.Get("tabid=2"), 2, "C"));
            string link = Link(site.Get("tabid=20"), 20, "C");
            Assert.Contains("onclick=\"display('C'", link);
            Assert.DoesNotContain("<sup", link);
        }

        [Fact]
        public void VisitorsGetTheCachedCountsAndSignedInUsersFreshOnes()
        {
            // Each user has its own site and database, so module 21 is added once to each.
            foreach (string user in new[] { "", "editor" })
            {
                Site site = Site.For(user);
                site.AddModule(21, "SearchType, SettingsJson", "1, '" + Counted + "'");
                // The first request fills the visitor's cached counts.
                Assert.Equal(0, Count(site.Get("tabid=21"), 21, "C"));
                site.Sql("INSERT INTO Articles (PortalID, Title) VALUES (0, 'Cherry blossom')");
                // The visitor still gets 0 from the cache after the insert, while the signed-in
                // editor gets a fresh count of 1.
                Assert.Equal(user == "" ? 0 : 1, Count(site.Get("tabid=21"), 21, "C"));
                // The row is deleted so that later tests see the seeded counts.
                site.Sql("DELETE FROM Articles WHERE Title = 'Cherry blossom'");
            }
        }

        [Fact]
        public void SocialGroupLimitsTheCountsAndRidesAlongInTheLinks()
        {
            // A signed-in user, whose counts are not cached.
            Site site = Site.For("editor");
            // IsSocialInstance set to 1 makes the module filter by the groupid in the query.
            site.AddModule(22, "SearchType, IsSocialInstance, SettingsJson", "1, 1, '" + Counted + "'");
            Page page = site.Get("tabid=22&groupid=5");
            // With groupid=5, only that group's articles are counted.
            Assert.Equal(1, Count(page, 22, "{8414}"));
            Assert.Equal(1, Count(page, 22, "B"));
            // The group id appears twice in the link as it is rendered now.
            Assert.Contains("Letter=0&amp;groupid=5&amp;mid=22&amp;groupid=5&amp;page=B", Link(page, 22, "B"));

            // Without groupid, the same module counts every article of the portal again.
            Assert.Equal(7, Count(site.Get("tabid=22"), 22, "{8414}"));
        }

        [Fact]
        public void LetterOfTheUrlIsMarkedForThisModuleOnly()
        {
            Site site = Site.For("");
            // The letter is marked only when the module key in the query equals this module's id
            // exactly; "x2" does not count as 2.
            Assert.Contains("background-color:yellow", Link(site.Get("tabid=2&{2896}=B&{8270}=2"), 2, "B"));
            Assert.DoesNotContain("background-color:yellow", site.Get("tabid=2&{2896}=B&{8270}=3").Html);
            Assert.DoesNotContain("background-color:yellow", site.Get("tabid=2&{2896}=B&{8270}=x2").Html);
        }

        [Fact]
        public void FriendlyUrlsGoThroughTheProvider()
        {
            Site site = Site.For("");
            // The host setting is shared by every later request on this site, so the finally block
            // turns it off again.
            site.Sql("UPDATE HostSettings SET SettingValue = 'Y' WHERE SettingName = 'UseFriendlyUrls'");
            try
            {
                // With friendly URLs, the link starts from the tab's friendly path plus
                // ctl/Search/mid/2, followed by the letter parameters.
                Assert.Contains("'/Letters/ctl/Search/mid/2&amp;Letter=0&amp;mid=2&amp;page=A'", Link(site.Get("tabid=2"), 2, "A"));
                // A module whose id is not its tab's.
                site.AddModule(51, "SearchType, SettingsJson", "1, '{}'");
                // Moving module 51 onto tab 2 gives a link whose mid (51) differs from the tab's
                // id.
                site.Sql("UPDATE Modules SET TabID = 2 WHERE ModuleID = 51");
                Assert.Contains("'/Letters/ctl/Search/mid/51&amp;Letter=0&amp;mid=51&amp;page=A'", Link(site.Get("tabid=2"), 51, "A"));
            }
            finally
            {
                site.Sql("UPDATE HostSettings SET SettingValue = 'N' WHERE SettingName = 'UseFriendlyUrls'");
            }
        }
    }
}
