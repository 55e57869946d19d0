/*
 * Tests the module as the host page presents it. It covers visibility driven by the article id in
 * the query, the message editors get when a module has no settings, the warning administrators get
 * when settings do not parse, the title taken from the resource file, and the settings action
 * shown to editors. CDefault gives each module the container id ctr<ModuleId> and the control
 * prefix module<ModuleId>. So an absent container, or a present search box, shows whether the
 * module was shown.
 */
using System.IO;
using Xunit;

namespace Tests
{
    /// <summary>Visibility, the editor and administrator messages, the module title and actions.</summary>
    public class ModuleTests
    {
        [Fact]
        public void DetailsOnlyAndHideOnDetailsFollowTheArticleIdForVisitors()
        {
            Site visitor = Site.For("");
            // Visibility 1 makes module 40 appear only on detail views; Visibility 2 makes module
            // 41 hide on them.
            visitor.AddModule(40, "Visibility", "1");
            visitor.AddModule(41, "Visibility", "2");
            Assert.DoesNotContain("id=\"ctr40\"", visitor.Get("tabid=40").Html);
            // A non-numeric article id counts as no article id, so module 40 stays hidden.
            Assert.DoesNotContain("id=\"ctr40\"", visitor.Get("tabid=40&{2352}=x").Html);
            Assert.Contains("id=\"module40_tbSearchText\"", visitor.Get("tabid=40&{2352}=12").Html);
            Assert.Contains("id=\"module41_tbSearchText\"", visitor.Get("tabid=41").Html);
            Assert.DoesNotContain("id=\"ctr41\"", visitor.Get("tabid=41&{2352}=12").Html);

            Site editor = Site.For("editor");
            editor.AddModule(40, "Visibility", "1");
            // Editors see module 40 even without an article id.
            Assert.Contains("id=\"module40_tbSearchText\"", editor.Get("tabid=40").Html);
        }

        [Fact]
        public void ModuleWithoutSettingsShowsItsMessageToEditorsOnly()
        {
            Site visitor = Site.For("");
            // Null columns add the tab and module but no SearchSettings row.
            visitor.AddModule(42, null, null);
            Assert.DoesNotContain("id=\"ctr42\"", visitor.Get("tabid=42").Html);

            Site editor = Site.For("editor");
            editor.AddModule(42, null, null);
            Assert.Contains("This search module has no settings yet.", editor.Get("tabid=42").Element("module42_lblMessage"));
        }

        [Fact]
        public void AdministratorsAreWarnedOfSettingsThatDoNotParse()
        {
            Site admin = Site.For("admin");
            // The seeded settings of module 1 fail to parse, so the administrator sees the warning
            // markers inside the module.
            Assert.Contains("{2416}{2512}", admin.Get("tabid=1").Element("module1_upSearch"));
            // COUNT(*) > 0 yields 1 in SQLite when at least one row matches; the logged exception
            // text starts with the exception's type name.
            Assert.Equal("1", admin.Scalar("SELECT COUNT(*) > 0 FROM EventLog WHERE Message = '{2638}' AND UserID = 2 AND PortalID = 0 AND Exception LIKE 'System.ArgumentOutOfRangeException%'"));

            // Imported settings are not parsed: the warning alone.
            admin.AddModule(43, "Imported", "1");
            // The count before the request is compared with the count after it, to show that
            // imported settings are not parsed and so nothing is logged.
            string logged = admin.Scalar("SELECT COUNT(*) FROM EventLog");
            Assert.Contains("{2416}{2512}", admin.Get("tabid=43").Element("module43_upSearch"));
            Assert.Equal(logged, admin.Scalar("SELECT COUNT(*) FROM EventLog"));

            // The warning is for administrators only, not editors.
            Assert.DoesNotContain("{2416}", Site.For("editor").Get("tabid=1").Html);
        }

        [Fact]
        public void ModuleTitleComesFromTheResourcesWhenFound()
        {
            Site visitor = Site.For("");
            visitor.AddModule(44, "SearchType", "0");
            // With no resource entry, the title renders empty.
            Assert.Contains("<h2 class=\"title\"></h2>", visitor.Get("tabid=44").Element("ctr44"));
            string resources = Path.Combine(visitor.Directory, "DesktopModules/LanraVexNews/Search/App_LocalResources/ViewLanraVexNewsSearch.ascx.resx");
            // This rewrites the site's own resource file and adds an entry whose key is built from
            // string-table markers and the module id; the edit stays in place for the rest of the
            // run.
            File.WriteAllText(resources, File.ReadAllText(resources).Replace("</root>", "<data name=\"{2374}44{2402}.Text\"><value>Latest news</value></data></root>"));
            Assert.Contains("<h2 class=\"title\">Latest news</h2>", visitor.Get("tabid=44").Element("ctr44"));
        }

        [Fact]
        public void EditorsGetTheSettingsActionWithTheSocialQuery()
        {
            Site editor = Site.For("editor");
            Assert.Contains("href=\"/Default.aspx?tabid=1&amp;ctl={23664}&amp;mid=1\"", editor.Get("tabid=1").Element("ctr1"));
            // The settings action keeps the groupid of the current query.
            Assert.Contains("href=\"/Default.aspx?tabid=1&amp;ctl={23664}&amp;mid=1&amp;groupid=5\"", editor.Get("tabid=1&groupid=5").Element("ctr1"));
            Assert.DoesNotContain("class=\"action\"", Site.For("").Get("tabid=1").Html);
        }
    }
}
