/*
 * Test client for both page classes. Queries go as GET query strings, changes as form posts with
 * the action in the query string, and imports as a multipart upload, while .xlsx files are built
 * and read with NPOI. xUnit makes a new test class instance per test, so each test gets a fresh
 * Site and session.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.Json.Nodes;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

// 以頁面腳本的方式呼叫站台：查詢用 QueryString，異動用 Form post；每個實例一個 Session
public class Site
{
    public const string Page1 = "/FeedBack3/Modules_Tools/mnt_Tools/Tools_mnt_01.aspx";
    public const string Page2 = "/Modules/Tools/mnt/Tools_mnt_02.aspx";

    /// <summary>
    /// The cookie container keeps the session cookie between calls; SITE_URL overrides the base
    /// address.
    /// </summary>
    private readonly HttpClient m_Client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer() })
    {
        BaseAddress = new Uri(Environment.GetEnvironmentVariable("SITE_URL") ?? "http://127.0.0.1:8080")
    };

    public static string Unique(string prefix)
    {
        // Prefix plus the first 6 hex digits of a new GUID, e.g. N3f9a1c, which is 7 characters.
        return prefix + Guid.NewGuid().ToString("N").Substring(0, 6);
    }

    // nameValues：名稱、值交替
    public string Get(string page, params string[] nameValues)
    {
        return Read(m_Client.GetAsync(page + "?" + Query(nameValues)));
    }

    public byte[] GetBytes(string page, params string[] nameValues)
    {
        return m_Client.GetByteArrayAsync(page + "?" + Query(nameValues)).Result;
    }

    public string Post(string page, string action, params string[] nameValues)
    {
        FormUrlEncodedContent form = new FormUrlEncodedContent(Pairs(nameValues));
        // The action rides in the URL; GetQueryString checks QueryString before Form, so it is
        // read from there.
        return Read(m_Client.PostAsync(page + "?action=" + action, form));
    }

    public string Upload(string page, string fileName, byte[] data)
    {
        // 與瀏覽器相同的 Content-Disposition（Mono 不讀 .NET 預設的 name= 無引號與 filename*=）
        ByteArrayContent file = new ByteArrayContent(data);
        file.Headers.Add("Content-Disposition", "form-data; name=\"fileSingleUpload\"; filename=\"" + fileName + "\"");
        MultipartFormDataContent content = new MultipartFormDataContent();
        content.Add(file);
        return Read(m_Client.PostAsync(page + "?action=doImport", content));
    }

    public static JsonNode Json(string text)
    {
        return JsonNode.Parse(text);
    }

    // 第一個工作表：每列一個字串陣列
    public static byte[] Xlsx(params string[][] rows)
    {
        IWorkbook workbook = new XSSFWorkbook();
        // The sheet is always named 通訊錄, and every cell is a string cell.
        ISheet sheet = workbook.CreateSheet("通訊錄");
        for (int i = 0; i < rows.Length; i++)
        {
            IRow row = sheet.CreateRow(i);
            for (int j = 0; j < rows[i].Length; j++)
            {
                row.CreateCell(j).SetCellValue(rows[i][j]);
            }
        }
        MemoryStream ms = new MemoryStream();
        workbook.Write(ms);
        return ms.ToArray();
    }

    // 下載的檔案須止於 zip 結尾記錄，其後不得接上頁面的 HTML
    public static ISheet ReadXlsx(byte[] data)
    {
        // The end record's signature must begin 22 bytes before the end, which holds only when it
        // is the last thing written and has no archive comment.
        Xunit.Assert.Equal(new byte[] { 0x50, 0x4b, 5, 6 }, data[^22..^18]);
        return new XSSFWorkbook(new MemoryStream(data)).GetSheetAt(0);
    }

    public static string[] Cells(IRow row)
    {
        return row.Cells.Select(c => c.StringCellValue).ToArray();
    }

    private static string Read(System.Threading.Tasks.Task<HttpResponseMessage> response)
    {
        // The status code isn't checked, so error bodies come back as text too.
        return response.Result.Content.ReadAsStringAsync().Result;
    }

    private static string Query(string[] nameValues)
    {
        // Only values are escaped, so a value a test already URL-encoded is escaped twice; the
        // server strips one layer, and GetQueryString's isDecode option can strip the other.
        return string.Join("&", Pairs(nameValues).Select(p => p.Key + "=" + Uri.EscapeDataString(p.Value)));
    }

    private static IEnumerable<KeyValuePair<string, string>> Pairs(string[] nameValues)
    {
        // Names and values alternate, and an odd count throws on the last name.
        for (int i = 0; i < nameValues.Length; i += 2)
        {
            yield return new KeyValuePair<string, string>(nameValues[i], nameValues[i + 1]);
        }
    }
}
