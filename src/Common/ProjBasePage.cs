/*
 * Base for the site's pages: it can refuse a request with a 401 before the page initialises. It
 * also gives subclasses helpers to read typed request values, append exceptions to a daily log,
 * send a DataTable as an .xlsx download and read an uploaded workbook's first sheet as strings.
 */
using System;
using System.Data;
using System.IO;
using System.Web;
using System.Web.SessionState;
using System.Web.UI;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;

// 專案頁面共用基底
public class ProjBasePage : Page, IRequiresSessionState
{
    /// <summary>
    /// Static, so every page instance shares it and concurrent requests append whole entries to the
    /// same daily file.
    /// </summary>
    private static object objLogLock = new object();

    #region 登入檢查
    protected virtual bool IsCheckLogin
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Checked before base.OnInit, so a refused request never reaches the page's Init handlers.
    /// </summary>
    protected override void OnInit(EventArgs e)
    {
        if (IsCheckLogin && UserInfo.GetCurrent().login_UserId == "")
        {
            throw new HttpException(401, "尚未登入");
        }
        base.OnInit(e);
    }
    #endregion

    #region Request
    protected T GetQueryString<T>(string name, T defaultValue)
    {
        return GetQueryString<T>(name, defaultValue, false);
    }

    // 取得 QueryString 或 Form 的值並轉為 T，無值或無法轉換時回傳 defaultValue；isDecode 再解一次 UrlEncode
    protected T GetQueryString<T>(string name, T defaultValue, bool isDecode)
    {
        // QueryString wins when both carry the name, so ?action=x on a post URL is read from the
        // URL.
        string sValue = Request.QueryString[name] ?? Request.Form[name];
        if (sValue == null)
        {
            return defaultValue;
        }
        if (isDecode)
        {
            sValue = HttpUtility.UrlDecode(sValue);
        }
        try
        {
            // GetQueryString("size", 10) with size=abc or size= returns 10; for T string the raw
            // text comes back unchanged.
            return (T)System.Convert.ChangeType(sValue, typeof(T));
        }
        catch (Exception)
        {
            return defaultValue;
        }
    }

    protected string GetPageUrl()
    {
        return Request.Path;
    }

    protected string UrlEncode(string sText)
    {
        return HttpUtility.UrlEncode(sText);
    }

    protected DateTime GetSysDateTime()
    {
        return DateTime.Now;
    }
    #endregion

    #region 錯誤紀錄
    // 寫入 ~/App_Data/ErrorLog/yyyyMMdd.log
    protected void WriteErrorLog(Exception ex)
    {
        string sDir = Server.MapPath("~/App_Data/ErrorLog");
        lock (objLogLock)
        {
            Directory.CreateDirectory(sDir);
            // One file per local day; each entry holds the time, the raw URL and ex.ToString()
            // with its stack trace.
            File.AppendAllText(Path.Combine(sDir, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss ") + Request.RawUrl + "\r\n" + ex + "\r\n\r\n");
        }
    }
    #endregion

    #region Excel
    // dt 以 .xlsx 下載：工作表名稱 dt.TableName（未命名時由 NPOI 命名），第一列為欄名
    protected void ExportExcel(string sFileName, DataTable dt)
    {
        IWorkbook workbook = new XSSFWorkbook();
        ISheet sheet = dt.TableName == "" ? workbook.CreateSheet() : workbook.CreateSheet(dt.TableName);
        IRow headerRow = sheet.CreateRow(0);
        foreach (DataColumn dc in dt.Columns)
        {
            headerRow.CreateCell(dc.Ordinal).SetCellValue(dc.ColumnName);
        }
        for (int i = 0; i < dt.Rows.Count; i++)
        {
            IRow row = sheet.CreateRow(i + 1);
            foreach (DataColumn dc in dt.Columns)
            {
                // Every value becomes a text cell via ToString, so DBNull gives an empty string
                // and numbers lose their type.
                row.CreateCell(dc.Ordinal).SetCellValue(dt.Rows[i][dc].ToString());
            }
        }
        MemoryStream ms = new MemoryStream();
        workbook.Write(ms);

        Response.Clear();
        Response.ContentType = "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet";
        Response.AddHeader("Content-Disposition", "attachment; filename=" + UrlEncode(sFileName) + ".xlsx");
        Response.BinaryWrite(ms.ToArray());
        // 不用 Response.End()：呼叫端的 catch 會接到 ThreadAbortException 而清掉檔案
        Response.Flush();
        // Keeps the page's rendered HTML out of the body after the workbook bytes; CompleteRequest
        // then skips the rest of the pipeline.
        Response.SuppressContent = true;
        Context.ApplicationInstance.CompleteRequest();
    }

    // 讀取 .xls/.xlsx 第一個工作表，第一列為欄名，內容皆為字串
    public static DataTable RenderDataTableFromExcel(Stream excelStream)
    {
        DataTable dt = new DataTable();
        ISheet sheet = WorkbookFactory.Create(excelStream).GetSheetAt(0);
        DataFormatter formatter = new DataFormatter();

        IRow headerRow = sheet.GetRow(sheet.FirstRowNum);
        // LastCellNum is one past the last index, so every header cell becomes a column; a
        // repeated header text throws when added.
        for (int j = 0; j < headerRow.LastCellNum; j++)
        {
            dt.Columns.Add(formatter.FormatCellValue(headerRow.GetCell(j)));
        }
        for (int i = sheet.FirstRowNum + 1; i <= sheet.LastRowNum; i++)
        {
            IRow row = sheet.GetRow(i);
            // Rows never written have no row object and add no DataRow.
            if (row == null)
            {
                continue;
            }
            DataRow dr = dt.NewRow();
            for (int j = 0; j < dt.Columns.Count; j++)
            {
                // A missing cell gives an empty string; cells beyond the header width are ignored.
                dr[j] = formatter.FormatCellValue(row.GetCell(j));
            }
            dt.Rows.Add(dr);
        }
        return dt;
    }
    #endregion
}
