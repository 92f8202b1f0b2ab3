/*
 * Drives the news-report record page over HTTP through Site, covering markup, the filtered and
 * paged listing with counts, detail, and insert, update and delete, including a duplicate number
 * and a failed insert. Each test creates numbers with Site.Unique and filters on them. This page
 * answers with capitalised kinds such as Success and DataError, and its empty listing text has no
 * braces.
 */
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

// Tools_mnt_01：新聞報導紀錄
public class FeedbackPageTests
{
    private readonly Site m_Site = new Site();

    /// <summary>
    /// Posts doInsert with layout 2 and page A3, asserts Success and returns the key for qryDetail
    /// and hidKEY.
    /// </summary>
    private string Insert(string num, string date, string newspaper)
    {
        JsonNode msg = Site.Json(m_Site.Post(Site.Page1, "doInsert",
            "txtFB_NUM", num, "dateFB_DATE", date, "divFB_NEWSPAPER", newspaper, "divFB_LAYOUT", "2", "txtFB_PAGE", "A3"));
        Assert.Equal("Success", (string)msg["kind"]);
        return (string)msg["key"];
    }

    private JsonArray List(params string[] nameValues)
    {
        // Puts the listing action, page size 10 and the first page before the caller's filters.
        return Site.Json(m_Site.Get(Site.Page1, new[] { "action", "loadJSon", "size", "10", "index", "0" }.Concat(nameValues).ToArray())).AsArray();
    }

    [Fact]
    public void OpenPage_SetsGridAttributesAndDropDownSources()
    {
        string html = m_Site.Get(Site.Page1);

        Assert.Contains("url=\"" + Site.Page1 + "\"", html);
        Assert.Contains("columnna=\"編號,刊登新聞時間,刊登新聞報紙,刊登新聞版面,版面序號\"", html);
        Assert.Contains("params=\"{&quot;column&quot;: &quot;%5b", html);
        // 24 is the number of divFB_ controls declared for this page, so each one must get a
        // source attribute.
        Assert.Equal(24, Regex.Matches(html, "<div id=\"divFB_[A-Z_]+\"[^>]* source=\"\\{&quot;").Count);
        Assert.Contains("&quot;4&quot;:&quot;蘋果日報&quot;", html);
    }

    [Fact]
    public void LoadJSon_FiltersByNumberAndDates_PagesAndShowsAdDate()
    {
        string num = Site.Unique("N");
        string key = Insert(num + "a", "20240105", "2");
        Insert(num + "b", "20240301", "1");
        Insert(num + "c", "20240415", "1");

        JsonArray rows = List("qryFB_NUM", num);
        Assert.Equal(3, rows.Count);
        Assert.Equal(1, (double)rows[0]["ROWNUM"]);
        Assert.Equal(num + "a|||" + key, (string)rows[0]["編號"]);
        // The date stored as 20240105 is listed as 2024/01/05, under whichever column holds it.
        Assert.Contains(rows[0].AsObject(), p => p.Value.ToString() == "2024/01/05");
        // Newspaper code 2 and layout code 2 are listed as their text.
        Assert.Equal("聯合報", (string)rows[0]["刊登新聞報紙"]);
        Assert.Equal("地方版", (string)rows[0]["刊登新聞版面"]);

        // With size 2, index 1 is the second page, which holds only the third number, c.
        JsonArray nextPage = Site.Json(m_Site.Get(Site.Page1, "action", "loadJSon", "size", "2", "index", "1", "qryFB_NUM", num)).AsArray();
        Assert.StartsWith(num + "c|||", (string)Assert.Single(nextPage)["編號"]);

        // The range 0201 to 0331 keeps only 20240301; with only the start date, 20240301 and
        // 20240415 remain, so a missing end leaves the range open.
        Assert.Equal("1", m_Site.Get(Site.Page1, "action", "countJSon", "qryFB_NUM", num, "qryFB_BDATE", "20240201", "qryFB_EDATE", "20240331"));
        Assert.Equal("2", m_Site.Get(Site.Page1, "action", "countJSon", "qryFB_NUM", num, "qryFB_BDATE", "20240201"));
        // A count with no match answers 0, while the listing answers the no-data text.
        Assert.Equal("0", m_Site.Get(Site.Page1, "action", "countJSon", "qryFB_NUM", num + "x"));
        Assert.Equal("l10n_Common.noDataFound", m_Site.Get(Site.Page1, "action", "loadJSon", "size", "10", "index", "0", "qryFB_NUM", num + "x"));
    }

    [Fact]
    public void LoadJSon_ColumnAndOrderOutsideThePattern_FallBackToDefault()
    {
        string num = Site.Unique("N");
        Insert(num + "a", "20240105", "1");
        Insert(num + "b", "20240105", "1");

        // 頁面腳本送回 params 中已 UrlEncode 的 column、order
        JsonArray chosen = List("qryFB_NUM", num, "column", WebUtility.UrlEncode("[編號],[刊登新聞時間]"), "order", WebUtility.UrlEncode("order by [編號] desc"));
        // Three keys, ROWNUM plus the two chosen columns, and desc puts b first.
        Assert.Equal(3, chosen[0].AsObject().Count);
        Assert.StartsWith(num + "b|||", (string)chosen[0]["編號"]);

        // Column and order outside the accepted pattern give way to the defaults: a comes first
        // again, 版面序號 is present and both rows are still listed.
        JsonArray fallback = List("qryFB_NUM", num, "column", "FB_UPDUSER from SC_FEEDBACK; --", "order", "order by 1; delete from SC_FEEDBACK");
        Assert.Equal(2, fallback.Count);
        Assert.StartsWith(num + "a|||", (string)fallback[0]["編號"]);
        Assert.Equal("A3", (string)fallback[0]["版面序號"]);
    }

    [Fact]
    public void QryDetail_ReturnsRecord_UnknownKeyAnswersNoData()
    {
        string num = Site.Unique("N");
        string key = Insert(num, "20240105", "3");

        JsonNode detail = Assert.Single(Site.Json(m_Site.Get(Site.Page1, "action", "qryDetail", "value", key)).AsArray());
        Assert.Equal(num, (string)detail["FB_NUM"]);
        // FB_DATE comes back as the number 20240105, not as text.
        Assert.Equal(20240105, (int)detail["FB_DATE"]);
        Assert.Equal("3", (string)detail["FB_NEWSPAPER"]);

        // An unknown key answers the message text itself rather than the l10n key the listing
        // uses.
        Assert.Equal("查無符合條件資料", m_Site.Get(Site.Page1, "action", "qryDetail", "value", "987654321"));
    }

    [Fact]
    public void DoInsert_AddsRecord_SameNumberTwiceIsDataError()
    {
        string num = Site.Unique("N");
        Insert(num, "20240105", "1");

        // A second insert with the same number is refused with DataError, and the count stays 1.
        JsonNode msg = Site.Json(m_Site.Post(Site.Page1, "doInsert", "txtFB_NUM", num, "dateFB_DATE", "20240106"));
        Assert.Equal("DataError", (string)msg["kind"]);
        // The field label is wrapped in HTML-encoded angle brackets before the duplicate marker.
        Assert.Equal("&lt;編號&gt; @l10n_Common.duplicate@", (string)msg["msg"]);
        Assert.Equal("1", m_Site.Get(Site.Page1, "action", "countJSon", "qryFB_NUM", num));
    }

    [Fact]
    public void DoInsert_DatabaseErrorAnswersFailed_AndRollsBack()
    {
        string num = Site.Unique("N");

        // A date of abc fails in the database, and the message names the column FB_DATE.
        JsonNode msg = Site.Json(m_Site.Post(Site.Page1, "doInsert", "txtFB_NUM", num, "dateFB_DATE", "abc"));
        Assert.Equal("Failed", (string)msg["kind"]);
        Assert.StartsWith("@l10n_Common.insertFailed@<br/>", (string)msg["msg"]);
        Assert.Contains("FB_DATE", (string)msg["msg"]);
        // A count of 0 shows the failed insert left no row, and the next insert with the same
        // number succeeds.
        Assert.Equal("0", m_Site.Get(Site.Page1, "action", "countJSon", "qryFB_NUM", num));

        Insert(num, "20240105", "1");
        Assert.Equal("1", m_Site.Get(Site.Page1, "action", "countJSon", "qryFB_NUM", num));
    }

    [Fact]
    public void DoUpdate_ChangesRecord()
    {
        string num = Site.Unique("N");
        string key = Insert(num, "20240105", "1");

        JsonNode msg = Site.Json(m_Site.Post(Site.Page1, "doUpdate", "hidKEY", key, "txtFB_NUM", num + "u", "dateFB_DATE", "20241231", "divFB_NEWSPAPER", "4"));
        Assert.Equal("Success", (string)msg["kind"]);
        Assert.Equal(key, (string)msg["key"]);

        JsonNode detail = Site.Json(m_Site.Get(Site.Page1, "action", "qryDetail", "value", key))[0];
        Assert.Equal(num + "u", (string)detail["FB_NUM"]);
        Assert.Equal(20241231, (int)detail["FB_DATE"]);
        Assert.Equal("4", (string)detail["FB_NEWSPAPER"]);
    }

    [Fact]
    public void DoDelete_RemovesRecord()
    {
        string num = Site.Unique("N");
        string key = Insert(num, "20240105", "1");

        // After the delete, qryDetail for the key gives the no-data text.
        Assert.Equal("Success", (string)Site.Json(m_Site.Post(Site.Page1, "doDelete", "hidKEY", key))["kind"]);
        Assert.Equal("查無符合條件資料", m_Site.Get(Site.Page1, "action", "qryDetail", "value", key));
    }
}
