/*
 * Builds and serves per-user copies of the example site for the tests. Site.For makes at most one
 * Site per user key in a process. Its constructor runs build-site.sh into a temp folder, sets the
 * ExampleUser appSetting that CDefault reads, and starts an ASP.NET application domain whose Host
 * serves requests. Get and PostBack pass a query and an optional form body to Host.Process, which
 * runs Default.aspx and returns status, Location and markup wrapped in a Page. Page pulls
 * elements, values, options and postable fields out of the markup with regular expressions.
 * Parallel execution is off because every test shares these cached sites and databases.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;
using System.Web.Hosting;
using Mono.Data.Sqlite;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// A copy of the example site with its own database, for one user of the Users table (or
    /// an anonymous visitor), served by the in-process ASP.NET host. One site per user is made
    /// per test run.
    /// </summary>
    public class Site
    {
        /// <summary>
        /// The cache is keyed by user name and never cleared, so database and file changes carry
        /// over between tests in one run.
        /// </summary>
        private static readonly Dictionary<string, Site> sites = new Dictionary<string, Site>();
        private readonly string directory;

        /// <summary>The site's folder.</summary>
        public string Directory
        {
            get { return directory; }
        }
        private readonly Host host;

        private Site(string user)
        {
            string bin = Path.GetDirectoryName(typeof(Site).Assembly.Location);
            // The repository root lies four levels above the test assembly's folder; the build
            // script is found there.
            string root = Path.GetFullPath(Path.Combine(bin, "../../../.."));
            // The process id keeps folders of separate runs apart, and the empty user maps to
            // "visitor".
            directory = Path.Combine(Path.GetTempPath(), "lanravexnews-tests-" + Process.GetCurrentProcess().Id + "-" + (user == "" ? "visitor" : user));
            Process build = Process.Start(new ProcessStartInfo("bash", "\"" + root + "/example/build-site.sh\" \"" + directory + "\" \"" + bin + "\"") { UseShellExecute = false });
            build.WaitForExit();
            // A non-zero exit from the build script fails the test that first asked for this site.
            Assert.Equal(0, build.ExitCode);
            string config = Path.Combine(directory, "web.config");
            // The replacement only takes effect when the built web.config holds an empty
            // ExampleUser entry in exactly this form.
            File.WriteAllText(config, File.ReadAllText(config).Replace("key=\"ExampleUser\" value=\"\"", "key=\"ExampleUser\" value=\"" + user + "\""));
            // CreateApplicationHost starts a new application domain rooted at the site folder and
            // returns a remoting proxy to a Host created inside it.
            host = (Host)ApplicationHost.CreateApplicationHost(typeof(Host), "/", directory);
        }

        /// <summary>The site of a user ("" for an anonymous visitor).</summary>
        public static Site For(string user)
        {
            if (!sites.ContainsKey(user))
            {
                sites[user] = new Site(user);
            }
            return sites[user];
        }

        /// <summary>Runs SQL against the site's database.</summary>
        public void Sql(string sql)
        {
            // ExecuteScalar runs every statement of a multi-statement string; the first value is
            // discarded.
            Scalar(sql);
        }

        /// <summary>Runs SQL against the site's database and returns the first value as text.</summary>
        public string Scalar(string sql)
        {
            // A fresh connection is opened and closed on each call, so no connection stays open
            // between requests.
            using (SqliteConnection connection = new SqliteConnection("Data Source=" + Path.Combine(directory, "App_Data/news.db")))
            {
                connection.Open();
                SqliteCommand command = connection.CreateCommand();
                command.CommandText = sql;
                // Convert.ToString turns a null or DBNull result into an empty string.
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        /// <summary>
        /// Adds a tab with one search module, both with that id, and the module's search
        /// settings when columns are given.
        /// </summary>
        public void AddModule(int id, string columns, string values)
        {
            // Columns and values are spliced into the SQL as fragments, for example "SearchType,
            // SettingsJson" and "1, '{...}'". Tab and module share the id, so tabid=<id> loads
            // just this module. EditRoles 'Editors' gives editors IsEditable.
            Sql("INSERT INTO Tabs (TabID, PortalID, TabName) VALUES (" + id + ", 0, 'Tab" + id + "');"
                + "INSERT INTO Modules (ModuleID, TabID, PortalID, ControlSrc, EditRoles) VALUES (" + id + ", " + id + ", 0, '~/DesktopModules/LanraVexNews/Search/ViewLanraVexNewsSearch.ascx', 'Editors');"
                + (columns == null ? "" : "INSERT INTO SearchSettings (ModuleID, PortalID, " + columns + ") VALUES (" + id + ", 0, " + values + ");"));
        }

        public Page Get(string query)
        {
            return new Page(query, host.Process("GET", query, null));
        }

        /// <summary>
        /// Posts the page's form back as a browser would, with the given fields changed (a null
        /// value leaves a field out, as an unticked box), naming the control that posts back.
        /// </summary>
        public Page PostBack(Page page, string eventTarget, params string[] fields)
        {
            // The page's current form is the base, so every unlisted field is posted back with its
            // rendered value.
            Dictionary<string, string> form = page.Form();
            form["__EVENTTARGET"] = eventTarget;
            for (int i = 0; i < fields.Length; i += 2)
            {
                // The field is removed first, so a null value leaves it out instead of keeping its
                // old value.
                form.Remove(fields[i]);
                if (fields[i + 1] != null)
                {
                    form[fields[i]] = fields[i + 1];
                }
            }
            // Keys and values are URL-encoded because Host sends the body as
            // application/x-www-form-urlencoded.
            string body = string.Join("&", form.Select(f => HttpUtility.UrlEncode(f.Key) + "=" + HttpUtility.UrlEncode(f.Value)));
            // The post goes to the query of the page it came from, as a form without an action URL
            // would.
            return new Page(page.Query, host.Process("POST", page.Query, body));
        }
    }

    /// <summary>A response: its status, redirect address and markup.</summary>
    public class Page
    {
        public Page(string query, string[] response)
        {
            Query = query;
            // The array order is status, Location, markup, as Host.Process returns it.
            Status = int.Parse(response[0]);
            Location = response[1];
            Html = response[2];
        }

        public string Query { get; private set; }
        public int Status { get; private set; }
        public string Location { get; private set; }
        public string Html { get; private set; }

        /// <summary>The element with that id, from its start tag to its end.</summary>
        public string Element(string id)
        {
            // The id must follow a space inside the start tag, which rules out attributes that
            // only end in "id".
            Match start = Regex.Match(Html, "<(\\w+)[^>]* id=\"" + Regex.Escape(id) + "\"");
            Assert.True(start.Success, "No element " + id);
            string tag = start.Groups[1].Value;
            int depth = 0;
            // Only tags of the same name are counted from the start tag onward; "\b" stops "a"
            // from also matching "abbr".
            foreach (Match m in new Regex("<(/?)" + tag + "\\b[^>]*?(/?)>").Matches(Html, start.Index))
            {
                // An opening tag adds 1, a closing tag subtracts 1 and a self-closing tag adds 0.
                // For <span id=x><span></span></span> the depth goes 1, 2, 1, 0, and the text up
                // to the last tag is returned.
                depth += m.Groups[1].Value == "/" ? -1 : m.Groups[2].Value == "/" ? 0 : 1;
                if (depth == 0)
                {
                    return Html.Substring(start.Index, m.Index + m.Length - start.Index);
                }
            }
            // An element that never closes runs to the end of the markup.
            return Html.Substring(start.Index);
        }

        /// <summary>The value of the input with that id.</summary>
        public string Value(string id)
        {
            Match input = Regex.Match(Html, "<input[^>]* id=\"" + Regex.Escape(id) + "\"[^>]*>");
            Assert.True(input.Success, "No input " + id);
            Match value = Regex.Match(input.Value, "value=\"([^\"]*)\"");
            // An input without a value attribute reads as "".
            return value.Success ? WebUtility.HtmlDecode(value.Groups[1].Value) : "";
        }

        /// <summary>The (text, value) of the options of the select with that id.</summary>
        public List<string[]> Options(string id)
        {
            // Options without a value attribute are skipped; each pair is returned as (text,
            // value), the reverse of the regex groups.
            return Regex.Matches(Element(id), "<option[^>]*value=\"([^\"]*)\"[^>]*>([^<]*)</option>").Cast<Match>()
                .Select(m => new[] { WebUtility.HtmlDecode(m.Groups[2].Value), WebUtility.HtmlDecode(m.Groups[1].Value) }).ToList();
        }

        /// <summary>What the form posts as it is: its inputs, checked boxes and selected options.</summary>
        public Dictionary<string, string> Form()
        {
            Dictionary<string, string> form = new Dictionary<string, string>();
            foreach (Match input in Regex.Matches(Html, "<input[^>]*>"))
            {
                string name = Attribute(input.Value, "name");
                string type = Attribute(input.Value, "type");
                // Submit inputs are left out because PostBack names the trigger through
                // __EVENTTARGET. Check boxes and radios count only when "checked" appears in their
                // tag.
                if (name != null && type != "submit" && ((type != "checkbox" && type != "radio") || input.Value.Contains("checked")))
                {
                    // A checked box without a value posts "on", as browsers do.
                    form[name] = Attribute(input.Value, "value") ?? (type == "checkbox" ? "on" : "");
                }
            }
            foreach (Match select in Regex.Matches(Html, "<select[^>]*>(.*?)</select>", RegexOptions.Singleline))
            {
                Match selected = Regex.Match(select.Groups[1].Value, "<option[^>]*selected[^>]*value=\"([^\"]*)\"");
                Match first = Regex.Match(select.Groups[1].Value, "<option[^>]*value=\"([^\"]*)\"");
                // A select posts its selected option, or else its first, unless "disabled" appears
                // in its markup; this mirrors browsers, which post nothing for disabled controls.
                if ((selected.Success || first.Success) && !select.Value.Contains("disabled"))
                {
                    form[Attribute(select.Value, "name")] = WebUtility.HtmlDecode((selected.Success ? selected : first).Groups[1].Value);
                }
            }
            return form;
        }

        private static string Attribute(string tag, string name)
        {
            // The leading whitespace keeps "name" from matching attributes such as "data-name".
            Match m = Regex.Match(tag, "\\s" + name + "=\"([^\"]*)\"");
            return m.Success ? WebUtility.HtmlDecode(m.Groups[1].Value) : null;
        }
    }

    /// <summary>The ASP.NET host of a site, in the site's application domain.</summary>
    public class Host : MarshalByRefObject
    {
        public override object InitializeLifetimeService()
        {
            // A null lease never expires, so the proxy from CreateApplicationHost stays usable
            // across the whole run.
            return null;
        }

        /// <summary>Serves Default.aspx: returns the status, the redirect address and the markup.</summary>
        public string[] Process(string verb, string query, string body)
        {
            StringWriter output = new StringWriter();
            Worker worker = new Worker(query, output, verb, body == null ? null : Encoding.UTF8.GetBytes(body));
            // ProcessRequest can return before the response is complete, so the wait below is
            // needed.
            HttpRuntime.ProcessRequest(worker);
            // EndOfRequest sets Done; after 60 seconds Process returns whatever has been written
            // so far.
            worker.Done.WaitOne(60000);
            return new[] { worker.Status.ToString(), worker.Location, output.ToString() };
        }

        private class Worker : SimpleWorkerRequest
        {
            private readonly string verb;
            private readonly byte[] body;

            public Worker(string query, TextWriter output, string verb, byte[] body)
                : base("Default.aspx", query, output)
            {
                this.verb = verb;
                this.body = body;
                // 200 stays as the status when ASP.NET never calls SendStatus.
                Status = 200;
                Done = new ManualResetEvent(false);
            }

            public int Status { get; private set; }
            public string Location { get; private set; }
            public ManualResetEvent Done { get; private set; }

            public override string GetHttpVerbName()
            {
                return verb;
            }

            public override string GetKnownRequestHeader(int index)
            {
                // Content type and length are sent only with a body, which lets ASP.NET parse a
                // post's form fields.
                if (body != null && index == HeaderContentType)
                    return "application/x-www-form-urlencoded";
                if (body != null && index == HeaderContentLength)
                    return body.Length.ToString();
                if (index == HeaderUserAgent)
                    return "Mozilla/5.0 (X11; Linux x86_64) AppleWebKit/537.36 (KHTML, like Gecko) Chrome/120.0 Safari/537.36";
                return base.GetKnownRequestHeader(index);
            }

            public override byte[] GetPreloadedEntityBody()
            {
                return body;
            }

            public override int GetPreloadedEntityBodyLength()
            {
                return body == null ? 0 : body.Length;
            }

            public override bool IsEntireEntityBodyIsPreloaded()
            {
                // The whole body is handed over up front, so ASP.NET never needs to read more from
                // the request.
                return true;
            }

            public override void SendStatus(int statusCode, string statusDescription)
            {
                Status = statusCode;
            }

            public override void SendKnownResponseHeader(int index, string value)
            {
                // A redirect's Location can come through as a known or as an unknown header, so
                // both paths record it.
                if (index == HeaderLocation)
                    Location = value;
            }

            public override void SendUnknownResponseHeader(string name, string value)
            {
                if (name == "Location")
                    Location = value;
            }

            public override void EndOfRequest()
            {
                // This releases the wait in Process.
                Done.Set();
            }
        }
    }
}
