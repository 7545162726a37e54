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

// Serves the example site (003_RENRELORBase/example) on a port of this machine for the tests.
public class Site : IDisposable
{
    public readonly string Root;
    public readonly HttpClient Client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false });
    private readonly Process host;

    public Site()
    {
        string dir = AppDomain.CurrentDomain.BaseDirectory;
        while (!File.Exists(Path.Combine(dir, "Family.Base.slnx"))) dir = Path.GetDirectoryName(dir);
        Root = Path.Combine(dir, "003_RENRELORBase", "example");
        new RENRELOR.Base.DB.Common().ExecuteNonQuery(File.ReadAllText(Path.Combine(Root, "demo.sql")));
        int port = 18000 + Process.GetCurrentProcess().Id % 1000;
        host = Process.Start(new ProcessStartInfo("mono", "bin/WebHost.exe . " + port) { WorkingDirectory = Root, UseShellExecute = false });
        Client.BaseAddress = new Uri("http://127.0.0.1:" + port + "/");
        for (int i = 0; i < 120; i++)
        {
            try { Client.GetAsync("Plugin/no_right.html").Result.Dispose(); return; }
            catch (AggregateException) { System.Threading.Thread.Sleep(500); }
        }
    }

    public string Get(string url)
    {
        return Client.GetStringAsync(url).Result;
    }

    public string Post(string url, HttpContent content)
    {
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
    }

    static int[] Ids(string html)
    {
        return Regex.Matches(html, @"<td>(\d+)</td>").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)).ToArray();
    }

    [Fact]
    public void PagingShowsPagesConditionsAndNoRecords()
    {
        Assert.Equal(Enumerable.Range(21, 10).Reverse(), Ids(site.Get("Paging.aspx")));
        string page3 = site.Get("Paging.aspx?page=3");
        Assert.Equal(Enumerable.Range(1, 10).Reverse(), Ids(page3));
        Assert.Contains("共<font color='red'>30</font>条记录", page3);
        Assert.Contains("当前第<font color='red'>3</font>页", page3);
        Assert.Contains("<a href=\"?page=2\">2</a>", page3);

        string filtered = site.Get("Paging.aspx?max=12&page=2");
        Assert.Equal(new[] { 2, 1 }, Ids(filtered));
        Assert.Contains("共<font color='red'>12</font>条记录", filtered);

        string none = site.Get("Paging.aspx?max=0");
        Assert.Empty(Ids(none));
        Assert.Contains("暂无记录", none);

        string past = site.Get("Paging.aspx?page=9");
        Assert.Equal(Enumerable.Range(21, 10).Reverse(), Ids(past));
        Assert.Contains("当前第<font color='red'>1</font>页", past);
    }

    [Fact]
    public void AttachmentsAreUploadedListedAndDeleted()
    {
        string group = Guid.NewGuid().ToString("N"), url = "Attachments.aspx?group=" + group;
        string viewState = Regex.Match(site.Get(url), "id=\"__VIEWSTATE\" value=\"([^\"]*)\"").Groups[1].Value;
        foreach (string name in new[] { "one.txt", "two.txt" })
        {
            MultipartFormDataContent form = new MultipartFormDataContent();
            form.Add(new StringContent(viewState), "__VIEWSTATE");
            form.Add(new ByteArrayContent(System.Text.Encoding.UTF8.GetBytes("text of " + name)), "Files", name);
            Assert.Contains(">" + name + "</a>", site.Post(url, form));
        }
        MultiAttach attach = new MultiAttach();
        System.Data.DataView rows = attach.SelectbyGroupGuid(group, "Demo");
        Assert.Equal(2, rows.Count);
        string[] paths = rows.Cast<System.Data.DataRowView>().Select(r => Path.Combine(site.Root, (string)r["VirtualPath"])).ToArray();
        Assert.Equal("text of two.txt", File.ReadAllText(paths[0]));
        Assert.Equal(new[] { "Files", "Demo", (string)rows[0]["AttGuid"], "two.txt" }, ((string)rows[0]["VirtualPath"]).Split('/'));

        string deleted = site.Post(url, new FormUrlEncodedContent(new Dictionary<string, string> { { "__VIEWSTATE", viewState }, { "Files$del", (string)rows[0]["AttGuid"] } }));
        Assert.DoesNotContain(">two.txt</a>", deleted);
        Assert.Contains(">one.txt</a>", deleted);
        Assert.False(File.Exists(paths[0]));
        Assert.True(File.Exists(paths[1]));
        Assert.Equal(1, attach.upLoadedFileCount(group));
    }

    [Fact]
    public void LogsLandUnderTheSite()
    {
        string marker = Guid.NewGuid().ToString("N");
        Assert.StartsWith("logged", site.Get("Logs.aspx?text=" + marker));
        Assert.Contains(marker, File.ReadAllText(Path.Combine(site.Root, "Plugin", "logs", "demo.log")));
        string errors = File.ReadAllText(Path.Combine(site.Root, "Log", "Default.aspx-" + DateTime.Now.ToString("yyyyMMdd") + ".log"));
        Assert.Contains("System.InvalidOperationException: inner " + marker, errors);
        Assert.Contains("Query_String\"] = text=" + marker, errors);
        Assert.Contains("Logs.aspx - " + marker, File.ReadAllText(Path.Combine(site.Root, "Log", "site.log")));
    }
}
