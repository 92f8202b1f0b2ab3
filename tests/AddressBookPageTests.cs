/*
 * Drives the address-book page over HTTP through Site, covering markup, the filtered and paged
 * listing with counts, detail, insert, update, delete, Excel export and Excel import. Each test
 * creates its own rows under Site.Unique names or companies and filters on them, so other data in
 * the table doesn't change the results. Replies use lowercase kinds such as success, and an empty
 * listing answers {l10n_Common.noDataFound}, braces included.
 */
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;
using NPOI.SS.UserModel;
using Xunit;

// Tools_mnt_02：通訊錄，含 Excel 匯出與匯入
public class AddressBookPageTests
{
    /// <summary>
    /// Column order of an import sheet and of the export header; the import error sheet puts 錯誤訊息
    /// before these, shifting each column right by one.
    /// </summary>
    private static readonly string[] ImportHeader = { "序號", "姓名", "公司名稱", "職稱", "E-mail", "電話", "手機", "地址", "備註", "類別" };

    private readonly Site m_Site = new Site();

    /// <summary>
    /// Posts doInsert with a fixed mail and title, asserts success and returns the new key, which
    /// qryDetail takes as value and doUpdate and doDelete take as hidKEY.
    /// </summary>
    private string Insert(string name, string company, string category)
    {
        JsonNode msg = Site.Json(m_Site.Post(Site.Page2, "doInsert",
            "txtAB_NAME", name, "txtAB_COMPANY", company, "divAB_CATEGORY", category, "txtAB_MAIL", "a@b.tw", "txtAB_TITLE", "科長"));
        Assert.Equal("success", (string)msg["kind"]);
        return (string)msg["key"];
    }

    private JsonNode Detail(string key)
    {
        return Site.Json(m_Site.Get(Site.Page2, "action", "qryDetail", "value", key))[0];
    }

    /// <summary>
    /// Serial comes first, and an empty serial means a new entry; the mobile column at index 6
    /// always holds 0912.
    /// </summary>
    private static string[] Row(string sn, string name, string mail, string category)
    {
        return new[] { sn, name, "公司", "職稱", mail, "02-1234", "0912", "地址", "備註", category };
    }

    [Fact]
    public void OpenPage_GeneratedViewCarriesGridAttributesAndCategorySources()
    {
        string html = m_Site.Get(Site.Page2);

        Assert.Contains("<div id=\"Tools_mnt_02\" class=\"hidden main\" url=\"" + Site.Page2 + "\"", html);
        Assert.Contains("column=\"名字,公司,類別,編輯\"", html);
        // The grid's params JSON is HTML-encoded and its column value starts with %5b, so the
        // column list reaches the browser already URL-encoded.
        Assert.Contains("params=\"{&quot;column&quot;: &quot;%5b", html);
        string source = "source=\"{&quot;主管機關&quot;:&quot;主管機關&quot;,&quot;醫療院所&quot;:&quot;醫療院所&quot;";
        Assert.Contains("<div id=\"qryAB_CATEGORY\" class=\"buildControl inlineblock param\" custom=\"select\" " + source, html);
        Assert.Contains("<div id=\"divAB_CATEGORY\" class=\"buildControl inlineblock param\" custom=\"radio\" needed=\"\" " + source, html);
        Assert.Contains("Категория карт", html);
    }

    [Fact]
    public void LoadJSon_FiltersByNameCompanyAndCategory_AndPagesInOrder()
    {
        string company = Site.Unique("C");
        Insert("王c", company, "媒體");
        Insert("王b", company, "其他");
        string key = Insert("王a", company, "其他");

        // index is a zero-based page number, not a row offset: with size 2, index 0 gives 王a and
        // 王b in name order, and index 1 gives the one remaining row, 王c.
        JsonArray rows = Site.Json(m_Site.Get(Site.Page2, "action", "loadJSon", "size", "2", "index", "0", "qryAB_COMPANY", company)).AsArray();
        Assert.Equal(new[] { "王a", "王b" }, rows.Select(r => (string)r["名字"]));
        Assert.Equal("編輯|||" + key, (string)rows[0]["編輯"]);
        JsonArray next = Site.Json(m_Site.Get(Site.Page2, "action", "loadJSon", "size", "2", "index", "1", "qryAB_COMPANY", company)).AsArray();
        Assert.Equal("媒體", (string)Assert.Single(next)["類別"]);

        // Counts answer a bare number: 3 for the company, 2 once category 其他 is added, and 1 for
        // name c, so the name filter matches part of a name.
        Assert.Equal("3", m_Site.Get(Site.Page2, "action", "countJSon", "qryAB_COMPANY", company));
        Assert.Equal("2", m_Site.Get(Site.Page2, "action", "countJSon", "qryAB_COMPANY", company, "qryAB_CATEGORY", "其他"));
        Assert.Equal("1", m_Site.Get(Site.Page2, "action", "countJSon", "qryAB_COMPANY", company, "qryAB_NAME", "c"));
        Assert.Equal("{l10n_Common.noDataFound}", m_Site.Get(Site.Page2, "action", "loadJSon", "size", "2", "index", "0", "qryAB_COMPANY", company + "x"));
    }

    [Fact]
    public void LoadJSon_ColumnAndOrderOutsideThePattern_FallBackToDefault()
    {
        string company = Site.Unique("C");
        Insert("甲", company, "其他");
        Insert("乙", company, "媒體");

        // Both values are sent URL-encoded, as the page script sends them. Once accepted, they cut
        // the row to ROWNUM and 名字 and sort 名字 by binary value descending, which puts 甲 before 乙.
        JsonArray chosen = Site.Json(m_Site.Get(Site.Page2, "action", "loadJSon", "size", "9", "index", "0", "qryAB_COMPANY", company,
            "column", WebUtility.UrlEncode("[名字]"), "order", WebUtility.UrlEncode("order by convert([名字] using binary) desc"))).AsArray();
        Assert.Equal(new[] { "ROWNUM", "名字" }, chosen[0].AsObject().Select(p => p.Key));
        Assert.Equal(new[] { "甲", "乙" }, chosen.Select(r => (string)r["名字"]));

        // Text outside the accepted pattern is ignored rather than refused: the default column set
        // comes back and the listing still succeeds.
        JsonArray fallback = Site.Json(m_Site.Get(Site.Page2, "action", "loadJSon", "size", "9", "index", "0", "qryAB_COMPANY", company,
            "column", "(select AB_UPDUSER)", "order", "order by sleep(1)")).AsArray();
        Assert.Equal(new[] { "ROWNUM", "名字", "公司", "類別", "編輯" }, fallback[0].AsObject().Select(p => p.Key));
        Assert.Equal(new[] { "其他", "媒體" }, fallback.Select(r => (string)r["類別"]));
    }

    [Fact]
    public void QryDetail_ReturnsEntry()
    {
        string name = Site.Unique("D");
        string key = Insert(name, "衛生局", "媒體");

        JsonNode detail = Detail(key);
        Assert.Equal(name, (string)detail["AB_NAME"]);
        Assert.Equal("科長", (string)detail["AB_TITLE"]);
        Assert.Equal("a@b.tw", (string)detail["AB_MAIL"]);
        Assert.Equal("{l10n_Common.noDataFound}", m_Site.Get(Site.Page2, "action", "qryDetail", "value", "987654321"));
    }

    [Fact]
    public void DoInsert_AddsEntry()
    {
        string name = Site.Unique("I");
        string key = Insert(name, "醫院", "其他");

        Assert.Equal("1", m_Site.Get(Site.Page2, "action", "countJSon", "qryAB_NAME", name));
        Assert.Equal("醫院", (string)Detail(key)["AB_COMPANY"]);
    }

    [Fact]
    public void DoUpdate_ChangesEntry()
    {
        string key = Insert(Site.Unique("U"), "醫院", "其他");

        JsonNode msg = Site.Json(m_Site.Post(Site.Page2, "doUpdate", "hidKEY", key, "txtAB_NAME", "李大同", "txtAB_COMPANY", "學會", "divAB_CATEGORY", "學術單位"));
        Assert.Equal("success", (string)msg["kind"]);
        JsonNode detail = Detail(key);
        Assert.Equal("李大同", (string)detail["AB_NAME"]);
        Assert.Equal("學術單位", (string)detail["AB_CATEGORY"]);
    }

    [Fact]
    public void DoDelete_RemovesEntry()
    {
        string key = Insert(Site.Unique("X"), "醫院", "其他");

        Assert.Equal("success", (string)Site.Json(m_Site.Post(Site.Page2, "doDelete", "hidKEY", key))["kind"]);
        Assert.Equal("{l10n_Common.noDataFound}", m_Site.Get(Site.Page2, "action", "qryDetail", "value", key));
    }

    [Fact]
    public void DoExport_DownloadsTheFilteredListAsXlsx()
    {
        string company = Site.Unique("E");
        string key = Insert("匯出甲", company, "媒體");
        Insert("匯出乙", company, "其他");
        Insert("匯出丙", Site.Unique("E"), "其他");

        // doPreExport takes the filter, and doExport is a plain GET without one that still returns
        // only this company's rows, so the filter is kept between the two requests of this Site's
        // session.
        Assert.Equal("success", (string)Site.Json(m_Site.Post(Site.Page2, "doPreExport", "qryAB_COMPANY", company))["kind"]);
        ISheet sheet = Site.ReadXlsx(m_Site.GetBytes(Site.Page2, "action", "doExport"));

        Assert.Equal("通訊錄", sheet.SheetName);
        Assert.Equal(ImportHeader, Site.Cells(sheet.GetRow(0)));
        // LastRowNum 2 is the header at 0 plus two rows; 匯出丙 belongs to another company.
        Assert.Equal(2, sheet.LastRowNum);
        // The 序號 column carries the entry's key; phone, mobile, address and remarks were never set
        // and export as empty strings.
        Assert.Equal(new[] { key, "匯出甲", company, "科長", "a@b.tw", "", "", "", "", "媒體" }, Site.Cells(sheet.GetRow(1)));
    }

    [Fact]
    public void DoImport_AddsRowsWithoutSerialAndUpdatesRowsWithOne()
    {
        string key = Insert(Site.Unique("M"), "醫院", "其他");
        string added = Site.Unique("N");
        string updated = Site.Unique("V");

        // One sheet adds a row with no serial and updates the row whose serial is key; both are
        // stored, so the answer is success.
        Assert.Equal("success", m_Site.Upload(Site.Page2, "book.xlsx",
            Site.Xlsx(ImportHeader, Row("", added, "", "媒體"), Row(key, updated, "x@y.com", "其他"))));

        Assert.Equal("1", m_Site.Get(Site.Page2, "action", "countJSon", "qryAB_NAME", added));
        JsonNode detail = Detail(key);
        Assert.Equal(updated, (string)detail["AB_NAME"]);
        Assert.Equal("x@y.com", (string)detail["AB_MAIL"]);
        // 0912 comes from the sheet's mobile column, which the insert never set, so the update
        // takes that column too.
        Assert.Equal("0912", (string)detail["AB_MOBILE"]);
    }

    [Fact]
    public void DoImport_BadRowsAnswerPartialSuccess_AndDoResponseImportErrorListsThem()
    {
        string name = Site.Unique("P");
        string[] tooLong = Row("", name + "長", "", "其他");
        tooLong[6] = "09123456789";
        // 每欄都過長：錯誤訊息超過錯誤訊息欄的 100 字
        string[] allTooLong = Enumerable.Repeat(new string('長', 101), ImportHeader.Length).ToArray();
        allTooLong[0] = "";

        // Of the six rows only the first is valid; the others fail on a blank name, an empty
        // category, mail a@, an 11-digit mobile and overlong columns, so the answer is
        // partialSuccess.
        Assert.Equal("partialSuccess", m_Site.Upload(Site.Page2, "book.xlsx", Site.Xlsx(ImportHeader,
            Row("", name, "", "其他"), Row("", " ", "", "其他"), Row("", name + "類", "", ""), Row("", name + "信", "a@", "其他"), tooLong, allTooLong)));
        // The rejected rows all start with name and the filter matches part of a name, so a count
        // of 1 shows none of them was stored.
        Assert.Equal("1", m_Site.Get(Site.Page2, "action", "countJSon", "qryAB_NAME", name));

        ISheet sheet = Site.ReadXlsx(m_Site.GetBytes(Site.Page2, "action", "doResponseImportError"));
        Assert.Equal(new[] { "錯誤訊息" }.Concat(ImportHeader), Site.Cells(sheet.GetRow(0)));
        // Bad rows keep their upload order, one message each, starting below the header row.
        Assert.Equal(new[] { "姓名不得為空", "類別不得為空", "E-mail格式不正確", "手機長度不得超過10" },
            Enumerable.Range(1, 4).Select(i => sheet.GetRow(i).GetCell(0).StringCellValue));
        // Cell 2 is 姓名 because the message column shifts the uploaded columns right by one.
        Assert.Equal(name + "信", sheet.GetRow(3).GetCell(2).StringCellValue);
        // The all-overlong row reports every failing length in one message, starting with the name
        // limit of 20 and including the address limit of 40.
        Assert.StartsWith("姓名長度不得超過20", sheet.GetRow(5).GetCell(0).StringCellValue);
        Assert.Contains("地址長度不得超過40", sheet.GetRow(5).GetCell(0).StringCellValue);
    }

    [Fact]
    public void DoImport_OnlyBadRowsAnswerError()
    {
        // A 21-character name breaks the limit of 20; with no row stored the answer is error
        // instead of partialSuccess.
        Assert.Equal("error", m_Site.Upload(Site.Page2, "book.xlsx", Site.Xlsx(ImportHeader, Row("", new string('長', 21), "", "其他"))));
    }

    [Fact]
    public void DoImport_OtherFileTypeAnswersWrongType()
    {
        // Both a .csv name and a name without an extension answer wrong type.
        Assert.Equal("wrong type", m_Site.Upload(Site.Page2, "book.csv", new byte[] { 0x41, 0x2c, 0x42 }));
        Assert.Equal("wrong type", m_Site.Upload(Site.Page2, "book", new byte[] { 0x41, 0x2c, 0x42 }));
    }
}
