/*
 * Runs an address-book maintenance page over the SC_ADDRESSBOOK table. It renders the initial page
 * and answers AJAX requests selected by the action query value. Page_Load first fills the m_
 * fields through GetRequestValue, then sends the request to the listing, count, detail, insert,
 * update, delete, export or Excel import handler. Most handlers write their result and end the
 * response. Export takes two requests: doPreExport stores the filtered table in session, then
 * doExport reads it, clears it and produces the workbook; doImport likewise leaves rejected rows
 * in session for doResponseImportError. New keys are max(AB_SN)+1, taken under a static lock that
 * doInsert and doImport share.
 */
using System;
using System.Data;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Collections.Generic;
using System.Text;
using System.Text.RegularExpressions;
using System.IO;

using BaseClass;
using BaseClass.Data;

public partial class Modules_Tools_mnt_Tools_mnt_02 : ProjBasePage
{
    /// <summary>
    /// Shared by every request in this process, so the read of max(AB_SN) and the insert that uses
    /// it run one request at a time; it covers only requests handled by this process.
    /// </summary>
    private static object objLock = new object();

    #region 變數宣告
    /// <summary>
    /// Chooses the handler in Page_Load; it is empty on a normal page request, so only the
    /// initial-render block runs.
    /// </summary>
    private string m_Action;
    private string m_Size;
    private string m_Index;
    private string m_AB_NAME;
    private string m_AB_COMPANY;
    private string m_AB_CATEGORY;
    private string m_Value;
    /// <summary>
    /// m_KeyORDER and m_KeyCOLUMN are pasted as text into the SQL built by listJSon.
    /// GetRequestValue therefore resets each one to its default unless it passes IsSafeOrderBy or
    /// IsSafeColumnList.
    /// </summary>
    private string m_KeyORDER;
    private string m_KeyCOLUMN;
    /// <summary>
    /// The column list lowercased with brackets and "_l"/"_r" removed; it is handed to the client
    /// grid as the column attribute.
    /// </summary>
    private string m_KeyGridColumn;

    /// <summary>
    /// Matches one column name: either a bracketed name with none of [ ] ' " ` ; ( ) , inside, or a
    /// run of word characters. "[名字]" and "AB_NAME" match, "[a;b]" does not, and because \w
    /// includes Unicode letters an unbracketed 名字 matches too.
    /// </summary>
    private const string SqlNamePattern = @"(\[[^\[\]'""`;(),]+\]|\w+)";
    #endregion

    #region Profile屬性設定
    protected new System.Web.Profile.DefaultProfile Profile
    {
        get
        {
            return (System.Web.Profile.DefaultProfile)this.Context.Profile;
        }
    }
    #endregion

     #region ApplicationInstance屬性設定
    protected new ASP.global_asax ApplicationInstance
    {
        get
        {
            return (ASP.global_asax)this.Context.ApplicationInstance;
        }
    }
    #endregion

    #region 取得由gridview網址過來的頁面資訊
    private void GetRequestValue()
    {
        //gridview網址要帶的參數
        m_AB_NAME = GetQueryString<string>("qryAB_NAME", "");
        m_AB_COMPANY = GetQueryString<string>("qryAB_COMPANY", "");
        m_AB_CATEGORY = GetQueryString<string>("qryAB_CATEGORY", "");
        // Default sort is by 類別, then 名字, each converted with MySQL's "using binary", so the
        // comparison is byte-wise.
        m_KeyORDER = GetQueryString<string>("order", " order by convert([類別] using binary) ,convert([名字] using binary) ", true);
        m_KeyCOLUMN = GetQueryString<string>("column", "[名字],[公司],[類別],[編輯]", true);
        // For example "[名字], [公司]" passes, but "[名字];x" fails and the default four-column list is
        // used instead.
        if (!IsSafeColumnList(m_KeyCOLUMN))
        {
            m_KeyCOLUMN = "[名字],[公司],[類別],[編輯]";
        }
        // An empty or whitespace-only order also passes, and then the list query has no ORDER BY.
        if (!IsSafeOrderBy(m_KeyORDER))
        {
            m_KeyORDER = " order by convert([類別] using binary) ,convert([名字] using binary) ";
        }
        // Example: "[名字],[公司]" becomes "名字,公司", and "[AB_NAME_L]" becomes "ab_name" (lowercased to
        // "[ab_name_l]", "_l" dropped, brackets removed).
        m_KeyGridColumn = m_KeyCOLUMN.ToLower().Replace("_l", "").Replace("_r", "").Replace("[", "").Replace("]", "");

        //非畫面上使用的參數
        m_Action = GetQueryString<string>("action", "");
        m_Size = GetQueryString<string>("size", "");
        m_Index = GetQueryString<string>("index", "");
        m_Value = GetQueryString<string>("value", "");

    }

    private static bool IsSafeColumnList(string sValue)
    {
        // Anchored to the whole string: one name, then any number of comma-separated names with
        // optional spaces. Null is treated as "", which fails because at least one name is
        // required.
        return Regex.IsMatch(sValue ?? "", @"^\s*" + SqlNamePattern + @"(\s*,\s*" + SqlNamePattern + @")*\s*$");
    }

    private static bool IsSafeOrderBy(string sValue)
    {
        // Each sort item is either convert(name using binary) or a bare name, optionally followed
        // by asc or desc.
        string item = @"(convert\(\s*" + SqlNamePattern + @"\s+using\s+binary\s*\)|" + SqlNamePattern + @")(\s+(asc|desc))?";
        // The whole "order by ..." group is optional and case is ignored, so "", "ORDER BY [名字]
        // DESC" and " order by convert([類別] using binary), [名字]" all pass.
        return Regex.IsMatch(sValue ?? "", @"^\s*(order\s+by\s+" + item + @"(\s*,\s*" + item + @")*)?\s*$", RegexOptions.IgnoreCase);
    }

    protected override bool IsCheckLogin
    {
        get
        {
            return false;//不需要驗證登入檢查
        }
    }
    #endregion

    #region 事件
    protected void Page_Load(object sender, EventArgs e)
    {
        GetRequestValue();

        // Every case except doExport, doResponseImportError and default ends with Response.End. In
        // ASP.NET that aborts the rest of the request, so the initial-render block below does not
        // run for those actions.
        switch (m_Action)
        {

            #region AJAX 交握
            case "loadJSon":
            case "countJSon":
                Response.Clear();
                Response.Write(listJSon(m_Action, m_Size, m_Index));
                Response.End();
                break;
            case "qryDetail":
                Response.Clear();
                Response.Write(detailJSon(m_Value));
                Response.End();
                break;
            case "doInsert":
                Response.Clear();
                Response.Write(doInsert());
                Response.End();
                break;
            case "doUpdate":
                Response.Clear();
                Response.Write(doUpdate());
                Response.End();
                break;
            case "doDelete":
                Response.Clear();
                Response.Write(doDelete());
                Response.End();
                break;
            case "doPreExport":
                Response.Clear();
                Response.Write(doPreExport());
                Response.End();
                break;
            case "doExport":
                doExport();
                break;
            case "doImport":
                // The uploaded workbook must arrive in the form field named fileSingleUpload.
                HttpPostedFile postedFile = Request.Files["fileSingleUpload"];

                // Keeps the part after the last backslash: "C:\data\book.xlsx" gives "book.xlsx",
                // and a plain "book.xlsx" stays as it is.
                string fileName = postedFile.FileName.Split('\\')[postedFile.FileName.Split('\\').Length - 1];
                string fileExt = Path.GetExtension(fileName).ToLower();

                // The extension is lowercased first, so ".XLSX" is also accepted. Any other
                // extension gets the plain text "wrong type".
                switch (fileExt)
                {
                    case ".xls":
                    case ".xlsx":
                        Response.Clear();
                        Response.Write(doImport(postedFile));
                        Response.End();
                        break;
                    default:
                        Response.Clear();
                        Response.Write("wrong type");
                        Response.End();
                        break;
                }

                break;
            case "doResponseImportError":
                doResponseImportError();
                break;
            default:
                break;
            #endregion
        }

        // Initial render only. These attributes hand the page URL, the encoded column/order pair
        // and the grid column list to client script on the Tools_mnt_02 element.
        if (IsPostBack == false)
        {
            Tools_mnt_02.Attributes["url"] = GetPageUrl();
            Tools_mnt_02.Attributes["params"] = sParams();
            Tools_mnt_02.Attributes["column"] = m_KeyGridColumn;

            //繋結qryAB_CATEGORY下拉選單
            BuildControl MyBuild = new BuildControl();
            string sData;
            // Server.MapPath resolves the file name against the current request's folder, so
            // 人員類別.txt must sit next to this page.
            using (StreamReader sr = new StreamReader(Server.MapPath("人員類別.txt")))
            {
                sData = sr.ReadToEnd();
                sData = sData.Replace("\r\n", "");//有換行造成無法預期的下拉選單現象
            }
            // One options string feeds both the filter dropdown qryAB_CATEGORY and the edit-form
            // field divAB_CATEGORY, so both offer the same categories.
            string options = MyBuild.ArrayObjectFilter(sData);
            qryAB_CATEGORY.Attributes["source"] = options;
            qryAB_CATEGORY.Attributes["firstempty"] = "true";

            divAB_CATEGORY.Attributes["source"] = options;
            divAB_CATEGORY.Attributes["firstempty"] = "true";
        }
    }

    #endregion

    #region FUNCTION

    //gvList
    private string listJSon(string sAction, string sSize, string sIndex)
    {
        // Returns JSON rows on success. A failed query returns the noDataFound token or the
        // database exception message instead, so the caller gets non-JSON text then.
        string sResult = "";
        DB db = DB.CreateDB(ProjSettings.GetOdbcConnSettings(ProjSettings.DsnKinds.DataSource_OMOT));

        switch (sAction)
        {
            case "loadJSon":
                // Page window: with size 20 and index 2, offset is 40, and the bounds bound below
                // are ROWNUM >= 41 and ROWNUM < 61, which is rows 41 to 60. int.Parse throws if
                // size or index is missing or not numeric.
                int offset = int.Parse(sSize) * int.Parse(sIndex);

                StringBuilder sbSQL = new StringBuilder();
                DBParams aParams = new DBParams();

                // The outer select reads m_KeyCOLUMN from the aliases made by the loadJSon inner
                // query ([名字],[公司],[類別],[編輯]), so any accepted column list must name those
                // aliases.
                sbSQL.Append(" select ROWNUM," + m_KeyCOLUMN + " from (");
                sbSQL.Append(" 	select  ");
                // A MySQL user variable numbers the rows. The cross join with (SELECT @i:=0)
                // resets it to 0 inside each query.
                sbSQL.Append(" 	*,@i := @i+1 ROWNUM  ");
                sbSQL.Append(" 	from(");
                sbSQL.Append(strInnerSql(sAction, ref aParams));
                sbSQL.Append(" 	) as LoadJSon_Inner,(SELECT @i:=0) Row");
                sbSQL.Append(" 	" + m_KeyORDER);
                sbSQL.Append(" ) as LoadJSon_Outer");

                // The placeholders are positional. strInnerSql has already added its six filter
                // values, so these two bounds must be added last and in this order (lower, then
                // upper).
                sbSQL.Append(" where ROWNUM>=? ");
                sbSQL.Append(" and ROWNUM<?");
                aParams.Add(new DBParam("@ROWNUM", offset + 1));
                aParams.Add(new DBParam("@ROWNUM", offset + 1 + int.Parse(sSize)));

                DataTable dt = new DataTable();
                // Query returns false when it fails, and Exception then holds the reason, if there
                // is one.
                if (db.Query(ref dt, sbSQL.ToString(), aParams.ToArray()) == false)
                {
                    sResult = "{l10n_Common.noDataFound}";
                    if (db.Exception != null)
                    {
                        sResult = db.Exception.Message;
                    }
                    break;
                }
                sResult = BaseClass.Convert.ConvDtToJSon(dt);
                break;
            case "countJSon":
                DBParams aParams2 = new DBParams();
                StringBuilder sbSQL2 = new StringBuilder();
                sbSQL2.Append(" select ");
                sbSQL2.Append(" count(*)");
                sbSQL2.Append(" from (");
                sbSQL2.Append(strInnerSql(sAction, ref aParams2));
                sbSQL2.Append(" ) as CountJSon");
                // Returns the count as a string from a query over the same filtered inner select,
                // so it agrees with the rows that loadJSon pages through.
                sResult = db.QueryFld<string>(sbSQL2.ToString(), aParams2.ToArray(), "0");
                break;
        }
        return sResult;
    }

    /// <summary>
    /// Builds the inner select for both list modes and appends its six filter values to the
    /// caller's aParams. loadJSon selects the display aliases; countJSon selects only AB_SN. Both
    /// share the WHERE clause.
    /// </summary>
    private string strInnerSql(string sAction, ref DBParams aParams)
    {
        StringBuilder sbSQL = new StringBuilder();
        switch (sAction)
        {
            case "loadJSon":
                // The 編輯 cell joins the text 編輯 and the key with "|||"; for AB_SN 7 it holds
                // "編輯|||7".
                sbSQL.Append(@" 
                select 
                AB_NAME as [名字],
                concat('編輯', '|||',AB_SN) as [編輯], 
                AB_COMPANY as [公司], 
                AB_CATEGORY as [類別]
                ");
                break;
            case "countJSon":
                sbSQL.Append(@" 
                select 
                AB_SN
                ");
                break;
        }

        // Each filter is a pair: an empty value makes "?=''" true and switches the filter off.
        // Name and company match as substrings; category must match exactly.
        sbSQL.Append(@"
        from SC_ADDRESSBOOK
        where (?='' or AB_NAME like ?)
        and (?='' or AB_COMPANY like ?)
        and (?='' or AB_CATEGORY = ?)
        ");
        // Order matters: the six values must follow the ? marks above (each plain value, then its
        // %-wrapped copy). For the name 王 the pair is "王" and "%王%".
        aParams.Add(new DBParam("@AB_NAME", m_AB_NAME));
        aParams.Add(new DBParam("@AB_NAME", "%" + m_AB_NAME + "%"));
        aParams.Add(new DBParam("@AB_COMPANY", m_AB_COMPANY));
        aParams.Add(new DBParam("@AB_COMPANY", "%" + m_AB_COMPANY + "%"));
        aParams.Add(new DBParam("@AB_CATEGORY", m_AB_CATEGORY));
        aParams.Add(new DBParam("@AB_CATEGORY", m_AB_CATEGORY));
        return sbSQL.ToString();
    }

    /// <summary>
    /// Builds a JSON object from the column list and order clause, each passed through UrlEncode
    /// before being placed between quotes. It becomes the params attribute on the page.
    /// </summary>
    private string sParams()
    {
        StringBuilder sbScript = new StringBuilder();
        sbScript.Append("{");
        sbScript.Append("\"column\": \"" + UrlEncode(m_KeyCOLUMN) + "\",");
        sbScript.Append("\"order\": \"" + UrlEncode(m_KeyORDER) + "\"");
        sbScript.Append("}");
        return sbScript.ToString();
    }

    /// <summary>
    /// Fetches one record by AB_SN and repeats the key as KEY for the client form. On failure it
    /// returns the noDataFound token or the exception message in place of JSON.
    /// </summary>
    private string detailJSon(string sValue)
    {

        string Result = "";
        DB db = DB.CreateDB(ProjSettings.GetOdbcConnSettings(ProjSettings.DsnKinds.DataSource_OMOT));

        DataTable dt = new DataTable();
        StringBuilder sbSQL = new StringBuilder();
        DBParams aParams = new DBParams();
        sbSQL.Append(@" 
        select 
        AB_SN as [KEY],
        AB_SN, AB_NAME, AB_COMPANY, AB_TITLE, AB_ADDR,
        AB_PHONE, AB_MOBILE, AB_MAIL, AB_CATEGORY, AB_NOTE
        from SC_ADDRESSBOOK
        where AB_SN=?
        ");
        aParams.Add(new DBParam("@AB_SN", sValue));

        if (db.Query(ref dt, sbSQL.ToString(), aParams.ToArray()) == false)
        {
            Result = "{l10n_Common.noDataFound}";
            if (db.Exception != null)
                Result = db.Exception.Message;
        }
        else
            Result = BaseClass.Convert.ConvDtToJSon(dt);
        return Result;

    }

    /// <summary>
    /// Inserts one record from the posted form fields inside a transaction and under objLock, so
    /// reading the key and inserting happen as one step within this process.
    /// </summary>
    private string doInsert()
    {
        DB db = DB.CreateDB(ProjSettings.GetOdbcConnSettings(ProjSettings.DsnKinds.DataSource_OMOT));
        try
        {
            lock (objLock)
            {
                db.BeginTrans();

                string sSQL = @"
                select max(AB_SN) from SC_ADDRESSBOOK;
                ";
                // The next key is the current maximum plus one: if max(AB_SN) is 41, the new
                // record gets 42.
                int key = db.QueryFld<int>(sSQL, null) + 1;

                sSQL = @"
                insert into SC_ADDRESSBOOK (  
                AB_SN, AB_NAME, AB_COMPANY, AB_TITLE, AB_ADDR,
                AB_PHONE, AB_MOBILE, AB_MAIL, AB_CATEGORY, AB_NOTE,
                AB_UPDDATE, AB_UPDUSER 
                ) values ( 
                ? , ? , ? , ? , ? ,
                ? , ? , ? , ? , ? ,
                ? , ?  
                ) 
                ";
                // Values are bound in the same order as the twelve ? marks. The phone comes from
                // hidAB_PHONE and the category from divAB_CATEGORY, while the other fields come
                // from txt fields.
                DBParams aParams = new DBParams();
                aParams.Add(new DBParam("@AB_SN", key));
                aParams.Add(new DBParam("@AB_NAME", GetQueryString<string>("txtAB_NAME", "")));
                aParams.Add(new DBParam("@AB_COMPANY", GetQueryString<string>("txtAB_COMPANY", "")));
                aParams.Add(new DBParam("@AB_TITLE", GetQueryString<string>("txtAB_TITLE", "")));
                aParams.Add(new DBParam("@AB_ADDR", GetQueryString<string>("txtAB_ADDR", "")));
                aParams.Add(new DBParam("@AB_PHONE", GetQueryString<string>("hidAB_PHONE", "")));
                aParams.Add(new DBParam("@AB_MOBILE", GetQueryString<string>("txtAB_MOBILE", "")));
                aParams.Add(new DBParam("@AB_MAIL", GetQueryString<string>("txtAB_MAIL", "")));
                aParams.Add(new DBParam("@AB_CATEGORY", GetQueryString<string>("divAB_CATEGORY", "")));
                aParams.Add(new DBParam("@AB_NOTE", GetQueryString<string>("txtAB_NOTE", "")));
                aParams.Add(new DBParam("@AB_UPDDATE", GetSysDateTime()));
                aParams.Add(new DBParam("@AB_UPDUSER", UserInfo.GetCurrent().login_UserId));

                if (db.ExecuteSQL(sSQL, aParams.ToArray()) == false)
                {
                    if (db.Exception != null)
                        throw new Exception(db.Exception.Message);
                }

                db.CommitTrans();

                // The new key goes back in the success message so the client can refer to the
                // saved record.
                return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.success, key.ToString(), "@l10n_Common.insertSuccess@");
            }
        }
        catch (Exception ex)
        {
            // Any failure inside the try rolls back the transaction and is logged. The exception
            // text is appended to the failure message.
            db.RollbackTrans();
            WriteErrorLog(ex);
            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.error, "@l10n_Common.insertFailed@<br/>" + ex.Message);
        }
    }
    /// <summary>
    /// Updates the record whose AB_SN comes from hidKEY, without a transaction or lock because no
    /// key is generated.
    /// </summary>
    private string doUpdate()
    {
        DB db = DB.CreateDB(ProjSettings.GetOdbcConnSettings(ProjSettings.DsnKinds.DataSource_OMOT));
        try
        {
            string sSQL = @"
            update SC_ADDRESSBOOK set  
            AB_NAME=? , AB_COMPANY=? , AB_TITLE=? , AB_ADDR=? , 
            AB_PHONE=? , AB_MOBILE=? , AB_MAIL=? , AB_CATEGORY=? , AB_NOTE=? , 
            AB_UPDDATE=? , AB_UPDUSER=? 
            where  AB_SN=? 
            ";
            // The parameters must follow the SET order and end with AB_SN for the WHERE clause.
            DBParams aParams = new DBParams();
            aParams.Add(new DBParam("@AB_NAME", GetQueryString<string>("txtAB_NAME", "")));
            aParams.Add(new DBParam("@AB_COMPANY", GetQueryString<string>("txtAB_COMPANY", "")));
            aParams.Add(new DBParam("@AB_TITLE", GetQueryString<string>("txtAB_TITLE", "")));
            aParams.Add(new DBParam("@AB_ADDR", GetQueryString<string>("txtAB_ADDR", "")));
            aParams.Add(new DBParam("@AB_PHONE", GetQueryString<string>("hidAB_PHONE", "")));
            aParams.Add(new DBParam("@AB_MOBILE", GetQueryString<string>("txtAB_MOBILE", "")));
            aParams.Add(new DBParam("@AB_MAIL", GetQueryString<string>("txtAB_MAIL", "")));
            aParams.Add(new DBParam("@AB_CATEGORY", GetQueryString<string>("divAB_CATEGORY", "")));
            aParams.Add(new DBParam("@AB_NOTE", GetQueryString<string>("txtAB_NOTE", "")));
            aParams.Add(new DBParam("@AB_UPDDATE", GetSysDateTime()));
            aParams.Add(new DBParam("@AB_UPDUSER", UserInfo.GetCurrent().login_UserId));
            aParams.Add(new DBParam("@AB_SN", GetQueryString<string>("hidKEY", "")));

            if (db.ExecuteSQL(sSQL, aParams.ToArray()) == false)
            {
                if (db.Exception != null)
                    throw new Exception(db.Exception.Message);
            }
            // Echoes hidKEY as the success payload, just as doInsert returns its new key.
            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.success, GetQueryString<string>("hidKEY", ""), "@l10n_Common.updateSuccess@");
        }
        catch (Exception ex)
        {
            WriteErrorLog(ex);
            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.error, "@l10n_Common.updateFailed@<br/>" + ex.Message);
        }
    }
    /// <summary>
    /// Deletes the single record whose AB_SN is posted as hidKEY.
    /// </summary>
    private string doDelete()
    {
        DB db = DB.CreateDB(ProjSettings.GetOdbcConnSettings(ProjSettings.DsnKinds.DataSource_OMOT));
        try
        {
            string sSQL = @"
            delete from SC_ADDRESSBOOK
            where AB_SN=? 
            ";

            DBParams aParams = new DBParams();
            aParams.Add(new DBParam("@AB_SN", GetQueryString<string>("hidKEY", "")));
            if (db.ExecuteSQL(sSQL, aParams.ToArray()) == false)
            {
                if (db.Exception != null)
                    throw new Exception(db.Exception.Message);
            }
            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.success, "@l10n_Common.deleteSuccess@");
        }
        catch (Exception ex)
        {
            WriteErrorLog(ex);
            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.error, "@l10n_Common.deleteFailed@<br/>" + ex.Message);
        }
    }

    /// <summary>
    /// Runs the list filters again, with export headers as column aliases, and puts the table in
    /// Session for the following doExport request. The headers (序號, 姓名, 公司名稱 and so on) are the
    /// column names doImport reads, so an exported sheet can be edited and imported back.
    /// </summary>
    private string doPreExport()
    {
        DB db = DB.CreateDB(ProjSettings.GetOdbcConnSettings(ProjSettings.DsnKinds.DataSource_OMOT));
        try
        {
            DataTable dt = new DataTable();
            StringBuilder sbSQL = new StringBuilder();
            DBParams aParams = new DBParams();
            sbSQL.Append(@" 
            select 
            AB_SN as [序號], AB_NAME as [姓名], AB_COMPANY as [公司名稱], AB_TITLE as [職稱], AB_MAIL as [E-mail], 
            AB_PHONE as [電話], AB_MOBILE as [手機], AB_ADDR as [地址], AB_NOTE as [備註], AB_CATEGORY as [類別]
            from SC_ADDRESSBOOK
            where (?='' or AB_NAME like ?)
            and (?='' or AB_COMPANY like ?)
            and (?='' or AB_CATEGORY = ?)
            ");
            aParams.Add(new DBParam("@AB_NAME", m_AB_NAME));
            aParams.Add(new DBParam("@AB_NAME", "%" + m_AB_NAME + "%"));
            aParams.Add(new DBParam("@AB_COMPANY", m_AB_COMPANY));
            aParams.Add(new DBParam("@AB_COMPANY", "%" + m_AB_COMPANY + "%"));
            aParams.Add(new DBParam("@AB_CATEGORY", m_AB_CATEGORY));
            aParams.Add(new DBParam("@AB_CATEGORY", m_AB_CATEGORY));

            if (db.Query(ref dt, sbSQL.ToString(), aParams.ToArray()) == false)
            {
                if (db.Exception != null)
                    throw new Exception(db.Exception.Message);
            }

            // Only the table from the most recent pre-export is kept. A new doPreExport replaces
            // it.
            Session["preExcel"] = dt;

            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.success, "@l10n_Common.exportSuccess@");
        }
        catch (Exception ex)
        {
            WriteErrorLog(ex);
            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.error, "@l10n_Common.exportFailed@<br/>" + ex.Message);
        }
    }

    /// <summary>
    /// Must follow a doPreExport in the same session. Without one the session value is null, the
    /// next line throws, and the exception message is written as the response.
    /// </summary>
    private void doExport()
    {
        try
        {
            DataTable dt = (DataTable)Session["preexcel"];
            dt.TableName = "通訊錄";
            // Clears the stored table before exporting, so each pre-export serves exactly one
            // download.
            Session["preexcel"] = null;
            ExportExcel("通訊錄_" + Date.GetCurrentAdDateTime(), dt);
        }
        catch (Exception ex)
        {
            WriteErrorLog(ex);
            Response.Clear();
            Response.Write(ex.Message);
            Response.End();
        }
    }

    /// <summary>
    /// Imports an uploaded workbook row by row. It returns "success", "partialSuccess", "error" or,
    /// if the whole import fails, the raw exception message.
    /// </summary>
    private string doImport(HttpPostedFile postedFile)
    {
        bool isPartialSuccess = false;
        DB db = DB.CreateDB(ProjSettings.GetOdbcConnSettings(ProjSettings.DsnKinds.DataSource_OMOT));
        try
        {
            //convert到dt
            DataTable dtImport = ProjBasePage.RenderDataTableFromExcel(postedFile.InputStream);

            // A sheet downloaded through doResponseImportError already has this column, so an
            // error file can be corrected and imported again.
            if (!dtImport.Columns.Contains("錯誤訊息"))
            {
                dtImport.Columns.Add("錯誤訊息");
            }
            dtImport.Columns["錯誤訊息"].MaxLength = 100;
            dtImport.Columns["錯誤訊息"].ReadOnly = false;
            // Moved to the first position so the error text leads each row in the error workbook.
            dtImport.Columns["錯誤訊息"].SetOrdinal(0);

            // Clone copies only the columns, so dtError gets each rejected row with its message.
            DataTable dtError = dtImport.Clone(); 
            dtError.Clear();

            foreach (DataRow dr in dtImport.Rows)
            {
                List<string> lstError = new List<string>();

                // Per-column length limits written as "name:max". "手機:10" means a 12-character
                // mobile number adds "手機長度不得超過10". Every listed column must exist in the sheet; a
                // missing one throws to the outer catch and ends the import, and rows already
                // committed stay saved.
                string column_maxlength = @"
                姓名:20,公司名稱:20,職稱:20,E-mail:50,電話:50,
                手機:10,地址:40,備註:100,類別:20
                ";
                foreach (string column_ml in column_maxlength.Split(','))
                {
                    string column = column_ml.Trim().Split(':')[0];
                    int max_len = int.Parse(column_ml.Trim().Split(':')[1]);
                    if (dr[column].ToString().Trim().Length > max_len)
                    {
                        lstError.Add(column + "長度不得超過" + max_len);
                    }
                }
                if (dr["姓名"].ToString().Trim() == "")
                {
                    lstError.Add("姓名不得為空");
                }
                if (dr["類別"].ToString().Trim() == "")
                {
                    lstError.Add("類別不得為空");
                }

                if (dr["E-mail"].ToString().Trim() != "" && !Validator.CheckEmail(dr["E-mail"].ToString().Trim()))
                {
                    lstError.Add("E-mail格式不正確");
                }

                // Reset on every row so error text carried over from a re-imported error file does
                // not stay on a row that now passes.
                dr["錯誤訊息"] = "";
                if (lstError.Count > 0)
                {
                    //錯誤訊息欄位有長度上限，超過的部分截掉
                    string sError = string.Join("\r\n", lstError.ToArray());
                    // For example, a 130-character combined message keeps its first 100
                    // characters.
                    dr["錯誤訊息"] = sError.Substring(0, Math.Min(sError.Length, dtImport.Columns["錯誤訊息"].MaxLength));
                    dtError.ImportRow(dr);
                    // Rows that fail validation never reach the database.
                    continue;
                }

                //RowExcute
                try
                {
                    lock (objLock)
                    {
                        // Each row gets its own transaction under objLock. A failing row rolls
                        // back only itself, and earlier rows stay committed.
                        db.BeginTrans();
                        string sSQL;
                        // A blank 序號 means a new record with key max(AB_SN)+1; otherwise the row
                        // updates the record with that 序號.
                        if (dr["序號"].ToString().Trim() == "")
                        {
                            sSQL = @"
                            select max(AB_SN) from SC_ADDRESSBOOK;
                            ";
                            int key = db.QueryFld<int>(sSQL, null) + 1;

                            sSQL = @"
                            insert into SC_ADDRESSBOOK (  
                            AB_SN, AB_NAME, AB_COMPANY, AB_TITLE, AB_ADDR,
                            AB_PHONE, AB_MOBILE, AB_MAIL, AB_CATEGORY, AB_NOTE,
                            AB_UPDDATE, AB_UPDUSER 
                            ) values ( 
                            ? , ? , ? , ? , ? ,
                            ? , ? , ? , ? , ? ,
                            ? , ?  
                            ) ;
                            ";
                            DBParams aParams = new DBParams();
                            aParams.Add(new DBParam("@AB_SN", key));
                            aParams.Add(new DBParam("@AB_NAME", dr["姓名"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_COMPANY", dr["公司名稱"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_TITLE", dr["職稱"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_ADDR", dr["地址"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_PHONE", dr["電話"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_MOBILE", dr["手機"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_MAIL", dr["E-mail"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_CATEGORY", dr["類別"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_NOTE", dr["備註"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_UPDDATE", GetSysDateTime()));
                            aParams.Add(new DBParam("@AB_UPDUSER", UserInfo.GetCurrent().login_UserId));
                            if (db.ExecuteSQL(sSQL, aParams.ToArray()) == false)
                            {
                                if (db.Exception != null)
                                    throw new Exception(db.Exception.Message);
                            }
                        }
                        else
                        {
                            sSQL = @"
                            update SC_ADDRESSBOOK set  
                            AB_NAME=? , AB_COMPANY=? , AB_TITLE=? , AB_ADDR=? , 
                            AB_PHONE=? , AB_MOBILE=? , AB_MAIL=? , AB_CATEGORY=? , AB_NOTE=? , 
                            AB_UPDDATE=? , AB_UPDUSER=? 
                            where  AB_SN=? ;
                            ";
                            DBParams aParams = new DBParams();
                            aParams.Add(new DBParam("@AB_NAME", dr["姓名"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_COMPANY", dr["公司名稱"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_TITLE", dr["職稱"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_ADDR", dr["地址"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_PHONE", dr["電話"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_MOBILE", dr["手機"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_MAIL", dr["E-mail"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_CATEGORY", dr["類別"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_NOTE", dr["備註"].ToString().Trim()));
                            aParams.Add(new DBParam("@AB_UPDDATE", GetSysDateTime()));
                            aParams.Add(new DBParam("@AB_UPDUSER", UserInfo.GetCurrent().login_UserId));
                            aParams.Add(new DBParam("@AB_SN", dr["序號"].ToString().Trim()));

                            if (db.ExecuteSQL(sSQL, aParams.ToArray()) == false)
                            {
                                if (db.Exception != null)
                                    throw new Exception(db.Exception.Message);
                            }
                        }
                        // Set once any row commits. This separates "partialSuccess" from "error"
                        // when some rows are rejected.
                        isPartialSuccess = true;
                        db.CommitTrans();
                    }
                }
                catch (Exception ex)
                {
                    db.RollbackTrans();
                    // The database error is cut to the column's 100-character limit, just like the
                    // validation messages.
                    dr["錯誤訊息"] = ex.Message.Substring(0, Math.Min(ex.Message.Length, dtImport.Columns["錯誤訊息"].MaxLength));
                    dtError.ImportRow(dr);
                }
            }

            // If no row is rejected the result is "success", even for a sheet with no data rows.
            // Otherwise the rejected rows wait in Session for doResponseImportError.
            if (dtError.Rows.Count > 0)
            {
                Session["ImportError"] = dtError;
                return isPartialSuccess ? "partialSuccess" : "error";
            }
            else
            {
                return "success";
            }

        }
        catch (Exception ex)
        {
            WriteErrorLog(ex);
            return ex.Message;
        }
    }

    /// <summary>
    /// Downloads the rejected rows saved by the last doImport, then clears them, so each import's
    /// error file can be fetched once. A missing table is reported through the catch, the same way
    /// doExport reports one.
    /// </summary>
    private void doResponseImportError()
    {
        try
        {
            DataTable dt = (DataTable)Session["ImportError"];
            dt.TableName = "通訊錄";
            Session["ImportError"] = null;
            ExportExcel("通訊錄_匯入失敗回應訊息_" + Date.GetCurrentAdDateTime(), dt);
        }
        catch (Exception ex)
        {
            WriteErrorLog(ex);
            Response.Clear();
            Response.Write(ex.Message);
            Response.End();
        }
    }

    #endregion

}
