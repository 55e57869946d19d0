/*
 * Tests the custom-field search on tab 3 by requesting and posting the page through Site, then
 * reading the markup with Page's helpers. The first test checks the rendered form: its inputs,
 * validators, dropdown contents, and a choice taken from the query. The other tests check the
 * redirect address that a search post builds from the filled fields, covering ranges, dates, check
 * boxes, numeric user-property fields, a reversed range and the and/or choice. Site.For keeps one
 * site per user for the whole run, so modules and rows added here stay in that database for later
 * tests.
 */
using System.Text.RegularExpressions;
using Xunit;

namespace Tests
{
    /// <summary>The custom-field search (tab 3, module 3, whose fields are 101 to 125).</summary>
    public class CustomFieldSearchTests
    {
        [Fact]
        public void FormHasAnInputForEachFieldKind()
        {
            // Ids carry the prefix "module3_" because CDefault gives each module control the ID
            // "module" plus its ModuleID, and rendered ids join that to the inner id with an
            // underscore.
            Page page = Site.For("").Get("tabid=3");
            foreach (string id in new[]
            {
                "1tbSearchCF101_", "1tbSearchCFM102_", "1tbSearchCF103_", "1tbSearchCF104_", "1tbSearchCF105_", "1tbSearchCFE106_",
                "1tbSearchCFU107_", "1tbSearchCF108_", "1tbSearchCF109_", "1tbSearchCFT110_", "1tbSearchCFD111_", "1tbSearchCFD2111_",
                "1cbSearchBck112_", "1ddSearchCFF113_", "1rbSearchCFM114_", "1cblSearchCFM115_", "1ddAuthor116_", "1ddMember117_",
                "1tbSearchCFU118_", "1tbSearchCFU2118_", "1ddSearchCFCY119_", "1_120_ddl", "1_121_ddl", "11_122_0", "cfDiv_123_3",
                "1{14}124{50}", "1_125_radioButtonList", "rbCFLRarop3", "btnSearchCF3"
            })
            {
                // The closing quote is part of the match, so an input whose id merely starts with
                // this one does not satisfy the check.
                Assert.Contains("id=\"module3_" + id + "\"", page.Html);
            }
            // The one-number box is checked by a validator; the range boxes are not.
            Assert.Contains("module3_cvCF104.controltovalidate = \"module3_1tbSearchCF104_\";", page.Html);
            // Field 103 takes a range such as "2-5", so it has no single-number validator.
            Assert.DoesNotContain("cvCF103", page.Html);
            // Authors of a group are left out, the others ordered by name.
            Assert.Equal(new[] { new[] { "-- any --", "0" }, new[] { "Ada Admin", "2" }, new[] { "Eddie Editor", "3" } }, page.Options("module3_1ddAuthor116_"));
            // xUnit compares the two arrays element by element, so the (text, value) pair must
            // match exactly.
            Assert.Contains(new[] { "Norway", "NO" }, page.Options("module3_1ddSearchCFCY119_"));

            // A choice in the query replaces the default one of the radio list.
            string format = Site.For("").Get("tabid=3&cff_125=1251").Element("module3_1_125_radioButtonList");
            // A single "checked=" shows that the query choice replaced the default one rather than
            // being added beside it.
            Assert.Single(Regex.Matches(format, "checked="));
            Assert.Contains("value=\"1251\" checked", format);
        }

        [Fact]
        public void SearchBuildsTheQueryOfTheFilledFields()
        {
            Site site = Site.For("");
            // The search button is named in __EVENTTARGET; fields not listed keep the values
            // Page.Form read from the rendered form.
            Page result = site.PostBack(site.Get("tabid=3"), "module3$btnSearchCF3",
                "module3$1tbSearchCF101_", " red & blue ",
                "module3$1tbSearchCF103_", "2-5",
                "module3$1tbSearchCF104_", "1.5",
                "module3$1tbSearchCF105_", "300-100",
                "module3$1tbSearchCFD111_", "2026-01-01",
                "module3$1tbSearchCFD2111_", "not a date",
                "module3$1cbSearchBck112_", "on",
                "module3$1ddSearchCFF113_", "0",
                "module3$1rbSearchCFM114_", "1142",
                "module3$1cblSearchCFM115_$1", "1152",
                "module3$1ddAuthor116_", "3",
                "module3$1ddSearchCFCY119_", "NO",
                "module3$rbCFLRarop3", "or");
            // The search answers with a redirect, so the filter is read from Location rather than
            // from the markup.
            Assert.Equal(302, result.Status);
            // Traced from the post: " red & blue " is trimmed and URL-encoded to red+%26+blue;
            // "2-5" splits into cfg_103=2 and cfl_103=5; "300-100" on field 105 adds nothing; "not
            // a date" adds nothing for 2111; "on" gives cfc_112=1; list item 1152 gives
            // cff_115_1152=1152; "or" gives ored=1. The date value is formatted with
            // DateTime.ToString on both sides so that the server culture cannot break the
            // comparison.
            Assert.Equal("/Default.aspx?tabid=3&?value=0&cf=adv&searchModId=3&searchSortBy=NewsArticleID&cf_101_=red+%26+blue&cfg_103=2&cfl_103=5"
                + "&cede_104=1.5&cfdf_111=" + System.Web.HttpUtility.UrlEncode(new System.DateTime(2026, 1, 1).ToString())
                + "&cfc_112=1&cff_113=0&cff_114=1142&cff_115_1152=1152&cff_116=3&cf_119_=NO&ored=1", result.Location);

            // User properties read as numbers: the lower bound goes to cfufref_, the upper to cfuref_.
            site.AddModule(50, "SearchType", "2");
            // Module 50 gets two fields whose options name the data sources Number and Float.
            site.Sql("INSERT INTO CustomFields (CustomFieldID, ModuleID, ControlTypeID, Options) VALUES"
                + " (501, 50, 18, '<options><datasource>Number</datasource></options>'), (502, 50, 18, '<options><datasource>Float</datasource></options>')");
            result = site.PostBack(site.Get("tabid=50"), "module50$btnSearchCF50",
                "module50$1tbSearchCFU501_", "3", "module50$1tbSearchCFU2501_", "12", "module50$1tbSearchCFU502_", "1.5");
            // Field 501 has both boxes filled, so both parameters appear; field 502 has only its
            // lower box, so only cfufref_502 appears.
            Assert.Equal("/Default.aspx?tabid=50&?value=0&cf=adv&searchModId=50&searchSortBy=NewsArticleID&cfufref_501=3&cfuref_501=12&cfufref_502=1.5", result.Location);
        }

        [Fact]
        public void ReversedRangeAddsNothingAndAndChoiceAddsAnded()
        {
            Site site = Site.For("");
            // "10-3" has its bounds reversed, so no cfg_/cfl_ pair is added; "and" gives anded=1
            // where "or" would give ored=1.
            Page result = site.PostBack(site.Get("tabid=3"), "module3$btnSearchCF3", "module3$1tbSearchCF103_", "10-3", "module3$rbCFLRarop3", "and");
            Assert.Equal("/Default.aspx?tabid=3&?value=0&cf=adv&searchModId=3&searchSortBy=NewsArticleID&anded=1", result.Location);
        }

        [Fact]
        public void ResetLinkPointsAtTheBareTab()
        {
            // The reset link drops every filter parameter and keeps only the tab id.
            Assert.Contains("href=\"/Default.aspx?tabid=3\"", Site.For("").Get("tabid=3").Element("module3_btnReset3"));
        }
    }
}
