/*
 * Tests the client-side parts of the custom-field search on tab 3: the script text inside the
 * module's upSearch element, the hidden trigger field, label markup, and the styling class and
 * stylesheet. Expected text holds {id} markers because LocalizedStringTable.GetString returns its
 * id in braces. These tests therefore fix which entries and values are joined, and in what order,
 * rather than the wording. The last test adds a module with a theme that cannot be applied and
 * checks that the failure is logged while the page still renders.
 */
using Xunit;

namespace Tests
{
    /// <summary>The scripts, hidden fields, labels and style of the custom-field search (tab 3).</summary>
    public class FilterScriptTests
    {
        [Fact]
        public void ScriptBlocksNameTheInputsAndTheirBounds()
        {
            Site site = Site.For("");
            Page page = site.Get("tabid=3");
            string block = page.Element("module3_upSearch");
            // The sliders of the ranges: text box, offset, maximum, start and step; the money
            // range's currency symbol by its culture.
            Assert.Contains("{20796}module3_1tbSearchCF103_{20808}0{20886}12{146}{20928}0{20944}1{146}{20992}Rooms{146}{21112}", block);
            // Field 105's block matches field 103's shape with maximum 1000 and step 50, and adds
            // "$", the currency symbol of its culture.
            Assert.Contains("{20796}module3_1tbSearchCF105_{20808}0{20886}1000{146}{20928}0{20944}50{146}{20992}Price{146}{21082}${21074}{21112}", block);
            // The dependency block of the parent dropdown and the reset block of the parent check box list.
            Assert.Contains("{13970}3{14040}module3_hfParenSelectedValue{14174}", block);
            Assert.Contains("{16360}3{14040}module3_hfParenSelectedValue{16430}", block);
            // The date picker of the date-time field.
            Assert.Contains("{13520}{12300}{12396}1tbSearchCFD111_{12422}", block);
            // The date picker script is only checked for on the page, not for its position.
            Assert.Contains("<script src=\"/DesktopModules/LanraVexNews/js/bootstrap-datetimepicker.js\"", page.Html);
        }

        [Fact]
        public void ParentChoiceOfTheQueryFillsTheChildAndIsRecordedAsTrigger()
        {
            // The query key cff_120 preselects Region, which fills City on a plain GET with no
            // post-back.
            Page page = Site.For("").Get("tabid=3&cff_120=1201");
            Assert.Equal(new[] { new[] { "City", "0" }, new[] { "Oslo", "1211" }, new[] { "Bergen", "1212" } }, page.Options("module3_1_121_ddl"));
            // The trigger field records that child 121 was filled by parent 120 with value 1201,
            // in the format the post-back code reads.
            Assert.Equal("1{14}121{21582}120{1094}1201{1088}", page.Value("module3_hfCFLastTriggerdByList"));
        }

        [Fact]
        public void RegisteredLabelsGetTheirInputsId()
        {
            Page page = Site.For("").Get("tabid=3");
            // The label wraps its caption and refers to its input's client id, module3_11_122_0.
            Assert.Equal("<span id=\"module3_11_122\">{23846}module3_11_122_0{2000}<span class=\"SearchCFElementCaption\">Topic</span>{23874}</span>", page.Element("module3_11_122"));
            Assert.Contains("RelatedValidator=\"module3_11_122\"", page.Element("module3_11_122_0"));
            // choosedValue reports the list's current choice, "0" when nothing is picked.
            Assert.Contains("choosedValue=\"0\"", page.Element("module3_11_122_0"));
            Assert.Contains("{23846}module3_1_125_radioButtonList{2000}{152}Format{168}{23874}", page.Element("module3_1_125_label"));
        }

        [Fact]
        public void MainDivClassCarriesTheModuleAndItsStyle()
        {
            Page page = Site.For("").Get("tabid=3");
            // The class joins the template name, the module id and the style name Blue.
            Assert.Contains("<div class=\"{7858}Default{7880}{7934}3{8002}{8048}Blue\">", page.Html);
            Assert.Contains("href=\"/DesktopModules/LanraVexNews/Templates/Default/style/Blue.css\"", page.Html);
        }

        [Fact]
        public void ThemeThatFailsIsLoggedAndThePageRenders()
        {
            Site site = Site.For("");
            site.AddModule(30, "SearchType, SearchTemplate", "0, 'Missing'");
            Page page = site.Get("tabid=30");
            // The class is empty when the theme fails, yet the search box still renders.
            Assert.Contains("<div class=\"\">", page.Html);
            Assert.Contains("id=\"module30_tbSearchText\"", page.Html);
            // One log row for user -1 in portal 0 shows that the failure was logged once for the
            // anonymous visitor.
            Assert.Equal("1", site.Scalar("SELECT COUNT(*) FROM EventLog WHERE Message = 'Unable to apply custom style or theme.' AND UserID = -1 AND PortalID = 0"));
        }
    }
}
