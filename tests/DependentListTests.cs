/*
 * Tests how a parent list fills and empties its child, on tab 3 and on a tab built inside the
 * test. Each step posts the previous response back, so options and selections carry forward as
 * they would in a browser. The hidden fields hfLastSelectedIndexChanged and hfCFLastTriggerdByList
 * tell the module which list changed. The tests check that only the named list's change is acted
 * on, and that each child reads its own entry of the trigger list.
 */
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
            // The hidden field names field 120 as the list that changed;
            // ChangeOfAnotherListIsIgnored shows that the child stays empty when it names another
            // field.
            Page page = site.PostBack(site.Get("tabid=3"), "module3$1_120_ddl", "module3$1_120_ddl", "1201", "module3$hfLastSelectedIndexChanged", "120");
            Assert.Equal(new[] { "-1", "1211", "1212" }, page.Options("module3_1_121_ddl").Select(o => o[1]));
            // ASP.NET puts the class aspNetDisabled on disabled controls, so its absence means the
            // child is enabled.
            Assert.DoesNotContain("aspNetDisabled", page.Element("module3_1_121_ddl"));

            // A City is chosen first, so the next check shows that changing Region replaces the
            // child's options instead of keeping the old choice.
            page = site.PostBack(page, "module3$1_121_ddl", "module3$1_121_ddl", "1212");
            page = site.PostBack(page, "module3$1_120_ddl", "module3$1_120_ddl", "1202", "module3$hfLastSelectedIndexChanged", "120");
            Assert.Equal(new[] { "-1", "1213" }, page.Options("module3_1_121_ddl").Select(o => o[1]));

            // Value "0" clears the parent, which leaves only the child's placeholder and disables
            // the child; Page.Form then stops posting it.
            page = site.PostBack(page, "module3$1_120_ddl", "module3$1_120_ddl", "0", "module3$hfLastSelectedIndexChanged", "120");
            Assert.Equal(new[] { "-1" }, page.Options("module3_1_121_ddl").Select(o => o[1]));
            Assert.Contains("aspNetDisabled", page.Element("module3_1_121_ddl"));
        }

        [Fact]
        public void ChildIsFilledFromItsOwnEntryOfThePostedTriggerList()
        {
            // Two dropdown pairs whose ids share digits: Kind (131) and Make (13), Area (135) and Town (14).
            Site site = Site.For("");
            site.AddModule(53, "SearchType", "2");
            // Ids 13 and 131, and 14 and 135, share digits, so matching trigger entries by a
            // partial id would give a child the wrong parent.
            site.Sql("INSERT INTO CustomFields (CustomFieldID, ModuleID, SortOrder, ControlTypeID, IsParent, IsChilde, ParentList, ParentCustomFieldID) VALUES"
                + " (131, 53, 1, 20, 1, 0, '', 0), (13, 53, 2, 20, 0, 1, '131;', 131), (135, 53, 3, 20, 1, 0, '', 0), (14, 53, 4, 20, 0, 1, '135;', 135);"
                + "INSERT INTO CustomFieldElements (FieldElementID, CustomFieldID, Text, ParentElementID) VALUES"
                + " (1311, 131, 'Car', NULL), (1312, 131, 'Bike', NULL), (1301, 13, 'Volvo', 1311), (1302, 13, 'Trek', 1312),"
                + " (1351, 135, 'Coast', NULL), (1401, 14, 'Bergen', 1351)");
            // The trigger list holds entries of the form "1_child_parent~value" separated by ":".
            // Make (13) must take "1_13_131~1312" and so show Trek (1302), not anything from the
            // 14/135 entry. No control is named as the post-back target.
            Page page = site.PostBack(site.Get("tabid=53"), "", "module53$hfCFLastTriggerdByList", "1_14_135~1351:1_13_131~1312:");
            Assert.Equal(new[] { "0", "1302" }, page.Options("module53_1_13_ddl").Select(o => o[1]));
        }

        [Fact]
        public void ChangeOfAnotherListIsIgnored()
        {
            Site site = Site.For("");
            // The changed-list field names 122, so the change to 120 is ignored and the child
            // keeps only its "0" option.
            Page page = site.PostBack(site.Get("tabid=3"), "module3$1_120_ddl", "module3$1_120_ddl", "1201", "module3$hfLastSelectedIndexChanged", "122");
            Assert.Equal(new[] { "0" }, page.Options("module3_1_121_ddl").Select(o => o[1]));
        }

        [Fact]
        public void ParentCheckBoxListFillsAndEmptiesItsChild()
        {
            Site site = Site.For("");
            // Ticking the first box of list 122 (value 1221) loads into the child only the
            // elements whose parent is 1221; 1233 belongs elsewhere.
            Page page = site.PostBack(site.Get("tabid=3"), "module3$11_122_0$0", "module3$11_122_0$0", "1221");
            string child = page.Element("module3_cfDiv_123_3");
            Assert.Contains("value=\"1231\"", child);
            Assert.Contains("value=\"1232\"", child);
            Assert.DoesNotContain("value=\"1233\"", child);
            // The child's container turns visible once it has items.
            Assert.Contains("display:inline-block", child);

            // A null value leaves the box out of the post, as an unticked box would be, and the
            // child ends up with no check boxes.
            page = site.PostBack(page, "module3$11_122_0$0", "module3$11_122_0$0", null);
            Assert.DoesNotContain("type=\"checkbox\"", page.Element("module3_cfDiv_123_3"));
        }
    }
}
