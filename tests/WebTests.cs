/*
 * Integration tests that seed the database from demo.sql, start the example web host as a separate
 * mono process and drive it over HTTP. xUnit builds one Site per test class, and every test reuses
 * its HttpClient and host. Site finds the solution folder, runs the SQL, launches the host and
 * polls until it answers, and Dispose kills the host. The tests also check results directly
 * through MultiAttach and the files under the site root.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using RENRELOR.Base.DB;
using Xunit;

// Serves the example site (RENRELOR.Base/example) on a port of this machine for the tests.
public class Site : IDisposable
{
    public readonly string Root;
    /// <summary>
    /// Redirects are not followed, so a test can see a 302 response and its Location header.
    /// </summary>
    public readonly HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
    private readonly Process host;

    public Site()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Family.Base.slnx"))) dir = Path.GetDirectoryName(dir);
        Root = Path.Combine(dir, "RENRELOR.Base", "example");
        // The seed script runs before the host starts, so the first request already sees the demo
        // rows.
        new RENRELOR.Base.DB.Common().ExecuteNonQuery(File.ReadAllText(Path.Combine(Root, "demo.sql")));
        // Maps the process id into 18000–18999, so pid 4321 gives port 18321, keeping concurrent
        // test processes apart unless their ids differ by a multiple of 1000.
        int port = 18000 + Process.GetCurrentProcess().Id % 1000;
        host = Process.Start(new ProcessStartInfo("mono", "bin/WebHost.exe . " + port) { WorkingDirectory = Root, UseShellExecute = false });
        Client.BaseAddress = new Uri("http://127.0.0.1:" + port + "/");
        // Waits at most 120 × 500 ms, about a minute. A refused connection surfaces from .Result
        // as an AggregateException. If the host never answers, the loop ends anyway and the tests
        // fail on their own requests.
        for (int i = 0; i < 120; i++)
        {
            try { Client.GetAsync("Plugin/no_right.html").Result.Dispose(); return; }
            catch (AggregateException) { System.Threading.Thread.Sleep(500); }
        }
    }

    public string Get(string url)
    {
        // GetStringAsync throws on a non-success status.
        return Client.GetStringAsync(url).Result;
    }

    public string Post(string url, HttpContent content)
    {
        // Unlike Get, this returns the body whatever the status code.
        return Client.PostAsync(url, content).Result.Content.ReadAsStringAsync().Result;
    }

    public void Dispose()
    {
        host.Kill();
    }
}

public class WebTests : IClassFixture<Site>
{
    private readonly Site site;

    public WebTests(Site site)
    {
        this.site = site;
    }

    [Fact]
    public void PageBehindTheLicenceRedirectsToNoRight()
    {
        HttpResponseMessage response = site.Client.GetAsync("Default.aspx").Result;
        Assert.Equal(HttpStatusCode.Found, response.StatusCode);
        Assert.EndsWith("/Plugin/no_right.html", response.Headers.Location.ToString());
        // Follows the redirect by hand and expects the page to be the static file byte for byte.
        Assert.Equal(File.ReadAllText(Path.Combine(site.Root, "Plugin", "no_right.html")), site.Get(response.Headers.Location.ToString()));
    }

    static int[] Ids(string html)
    {
        // Collects the number in every bare <td> cell, in page order, which is how the tests read
        // the record ids.
        return Regex.Matches(html, @"<td>(\d+)</td>").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void PagingShowsPagesConditionsAndNoRecords()
    {
        // Thirty seeded records, ten per page in descending id order: page 1 shows 30..21 and page
        // 3 shows 10..1.
        Assert.Equal(Enumerable.Range(21, 10).Reverse(), Ids(site.Get("Paging.aspx")));
        string page3 = site.Get("Paging.aspx?page=3");
        Assert.Equal(Enumerable.Range(1, 10).Reverse(), Ids(page3));
        Assert.Contains("共<font color='red'>30</font>条记录", page3);
        Assert.Contains("当前第<font color='red'>3</font>页", page3);
        Assert.Contains("<a href=\"?page=2\">2</a>", page3);

        // max=12 leaves 12 records, so page 2 holds only ids 2 and 1. The pager links keep the max
        // parameter, written as &amp; in the HTML.
        string filtered = site.Get("Paging.aspx?max=12&page=2");
        Assert.Equal(new[] { 2, 1 }, Ids(filtered));
        Assert.Contains("共<font color='red'>12</font>条记录", filtered);
        Assert.Contains("<a href=\"?max=12&amp;page=1\">1</a>", filtered);

        string none = site.Get("Paging.aspx?max=0");
        Assert.Empty(Ids(none));
        Assert.Contains("暂无记录", none);

        // A page past the last one (9 > 3) falls back to page 1.
        string past = site.Get("Paging.aspx?page=9");
        Assert.Equal(Enumerable.Range(21, 10).Reverse(), Ids(past));
        Assert.Contains("当前第<font color='red'>1</font>页", past);
    }

    string ViewState(string url)
    {
        // Gives an empty string when the page has no hidden __VIEWSTATE field.
        return Regex.Match(site.Get(url), "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
    }

    string Upload(string url, string viewState, string name, byte[] content)
    {
        MultipartFormDataContent form = new MultipartFormDataContent();
        form.Add(new StringContent(viewState), "__VIEWSTATE");
        // The part name "Files" targets the page's upload control, and name becomes the uploaded
        // file name.
        form.Add(new ByteArrayContent(content), "Files", name);
        return site.Post(url, form);
    }

    [Fact]
    public void AttachmentsAreUploadedListedAndDeleted()
    {
        // A fresh group id keeps earlier runs' attachments out of the counts.
        string group = Guid.NewGuid().ToString("N"), url = "Attachments.aspx?group=" + group;
        string viewState = ViewState(url), page = "";
        foreach (string name in new[] { "README", "one.txt", "two 2.txt" })
        {
            page = Upload(url, viewState, name, System.Text.Encoding.UTF8.GetBytes("text of " + name));
            Assert.Contains(">" + name + "</a>", page);
        }
        Assert.Equal("text of two 2.txt", site.Get(Regex.Match(page, "href=\"([^\"]*)\">two 2.txt<").Groups[1].Value));
        MultiAttach attach = new MultiAttach();
        System.Data.DataView rows = attach.SelectbyGroupGuid(group, "Demo");
        Assert.Equal(3, rows.Count);
        // Rows come back newest first, so rows[2] is README, whose FileType is empty because it
        // has no extension.
        Assert.Equal("", rows[2]["FileType"]);
        string[] paths = rows.Cast<System.Data.DataRowView>().Select(r => Path.Combine(site.Root, (string)r["VirtualPath"])).ToArray();
        Assert.Equal("text of two 2.txt", File.ReadAllText(paths[0]));
        // Stored path is Files/Demo/<AttGuid>/<original name>, keeping the space.
        Assert.Equal(new[] { "Files", "Demo", (string)rows[0]["AttGuid"], "two 2.txt" }, ((string)rows[0]["VirtualPath"]).Split('/'));

        // Posting Files$del with an AttGuid deletes that attachment.
        string deleted = site.Post(url, new FormUrlEncodedContent(new Dictionary<string, string> { { "__VIEWSTATE", viewState }, { "Files$del", (string)rows[0]["AttGuid"] } }));
        Assert.DoesNotContain(">two 2.txt</a>", deleted);
        Assert.Contains(">one.txt</a>", deleted);
        Assert.False(File.Exists(paths[0]));
        Assert.True(File.Exists(paths[1]));
        Assert.Equal(2, attach.upLoadedFileCount(group));
    }

    [Fact]
    public void LimitedGroupRefusesFilesPastItsLimits()
    {
        string url = "Attachments.aspx?group=limited", marker = Guid.NewGuid().ToString("N");
        MultiAttach attach = new MultiAttach();
        // The "limited" group is shared across runs, so its rows are cleared first and the count
        // limit starts from zero.
        foreach (System.Data.DataRowView row in attach.SelectbyGroupGuid("limited", "Demo")) attach.Delete((string)row["AttGuid"]);
        string viewState = ViewState(url);
        // 1 MiB + 1 byte is one byte over the 1M limit.
        Assert.Contains("文件超过大小限制: 1M", Upload(url, viewState, marker + "big.txt", new byte[1024 * 1024 + 1]));
        Assert.Contains("文件类型不允许: .txt,.csv", Upload(url, viewState, marker + ".exe", new byte[1]));
        // The extension check ignores case, so .TXT passes.
        Assert.DoesNotContain("<p class=\"error\">", Upload(url, viewState, marker + "1.TXT", new byte[1]));
        Assert.DoesNotContain("<p class=\"error\">", Upload(url, viewState, marker + "2.csv", new byte[1]));
        // The third acceptable file is refused because the group already holds two.
        Assert.Contains("文件数量超过限制: 2", Upload(url, viewState, marker + "3.txt", new byte[1]));
        Assert.Equal(new[] { marker + "1.TXT", marker + "2.csv" }, attach.SelectbyGroupGuid("limited", "Demo").Cast<System.Data.DataRowView>().Select(r => (string)r["FileName"]).OrderBy(n => n));
        // The marker prefix isolates this run's files, and only the two accepted ones reach disk.
        Assert.Equal(2, Directory.GetFiles(Path.Combine(site.Root, "Files"), marker + "*", SearchOption.AllDirectories).Length);
    }

    [Fact]
    public void LogsLandUnderTheSite()
    {
        string marker = Guid.NewGuid().ToString("N");
        Assert.StartsWith("logged", site.Get("Logs.aspx?text=" + marker));
        Assert.Contains(marker, File.ReadAllText(Path.Combine(site.Root, "Plugin", "logs", "demo.log")));
        // The error log name joins a page name with today's local date as yyyyMMdd.
        string errors = File.ReadAllText(Path.Combine(site.Root, "Log", "Default.aspx-" + DateTime.Now.ToString("yyyyMMdd") + ".log"));
        Assert.Contains("System.InvalidOperationException: inner " + marker, errors);
        Assert.Contains("Query_String\"] = text=" + marker, errors);
        Assert.Contains("Logs.aspx - " + marker, File.ReadAllText(Path.Combine(site.Root, "Log", "site.log")));
    }
}
