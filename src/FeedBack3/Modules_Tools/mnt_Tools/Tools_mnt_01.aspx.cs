/*
 * Runs a maintenance page for rows of SC_FEEDBACK. On a normal first load it hands the grid its
 * URL, its column and order settings, and a JSON code-to-label map for each dropdown. When the
 * request carries an action value, it answers that request directly with a JSON list or count, one
 * record's detail, or an insert, update or delete result message, and then ends the response.
 * GetRequestValue must run first, because every handler reads the fields it fills. The filter
 * fields and the checked column and order strings feed strInnerSql and listJSon. doInsert draws a
 * new serial number and inserts the row under one static lock and one transaction.
 */
using System;
using System.Data;
using System.Text;
using System.Web;
using System.Web.Security;
using System.Web.UI;
using System.Web.UI.WebControls;
using System.Web.UI.WebControls.WebParts;
using System.Web.UI.HtmlControls;
using System.Web.Profile;
using System.Xml.Linq;
using System.Text.RegularExpressions;

using BaseClass.Data;

//Tools_mnt_01
public partial class Modules_Tools_mnt_Tools_mnt_01 : ProjBasePage
{
    #region PrivateField
    /// <summary>
    /// Static, so one lock object is shared by every request this process handles. doInsert holds
    /// it while it reads the highest FB_SN and inserts the next one.
    /// </summary>
    static object objLock = new object();

    /// <summary>
    /// One identifier is either a bracketed name, which may contain anything except brackets,
    /// backticks, quotes or semicolons, or a run of word characters. For example, "[流水號]" and
    /// "FB_SN" both match.
    /// </summary>
    private const string SQL_IDENT = @"(?:\[[^\[\]`'"";]+\]|\w+)";
    /// <summary>
    /// Matches one or more identifiers separated by commas, with optional spaces around them. For
    /// example, "[a], b" matches, but "[a]+1" does not.
    /// </summary>
    private const string COLUMN_PATTERN = @"^\s*" + SQL_IDENT + @"(?:\s*,\s*" + SQL_IDENT + @")*\s*$";
    /// <summary>
    /// Matches an empty string, or "order by" followed by identifiers separated by commas, each
    /// with an optional asc or desc. For example, " order by [流水號] desc, b " matches. Because the
    /// whole clause is optional, blank input passes and the query then gets no sort.
    /// </summary>
    private const string ORDER_PATTERN = @"^\s*(?:order\s+by\s+" + SQL_IDENT + @"(?:\s+(?:asc|desc))?(?:\s*,\s*" + SQL_IDENT + @"(?:\s+(?:asc|desc))?)*)?\s*$";

    //action
    string m_Action = "";
    /// <summary>
    /// Page size for the loadJSon action. It stays a string here and is parsed with int.Parse in
    /// listJSon.
    /// </summary>
    string m_Size = "";
    /// <summary>
    /// Zero-based page number for the loadJSon action, also parsed later with int.Parse.
    /// </summary>
    string m_Index = "";
    //qry
    string m_FB_NUM = "";
    /// <summary>
    /// Lower date bound for the list filter. Zero means no lower bound, because strInnerSql tests
    /// "?=0" before comparing.
    /// </summary>
    int m_FB_BDATE = 0;
    /// <summary>
    /// Upper date bound for the list filter. Zero means no upper bound, in the same way as the
    /// lower bound.
    /// </summary>
    int m_FB_EDATE = 0;
    /// <summary>
    /// The FB_SN value that the qryDetail action looks up.
    /// </summary>
    private string m_Value = "";
    /// <summary>
    /// Sort clause placed as raw text into the list SQL. GetRequestValue replaces it with the
    /// default unless it matches ORDER_PATTERN.
    /// </summary>
    private string m_KeyORDER = "";
    /// <summary>
    /// Column list placed as raw text into the outer select. GetRequestValue replaces it with the
    /// default unless it matches COLUMN_PATTERN.
    /// </summary>
    private string m_KeyCOLUMN = "";
    /// <summary>
    /// A plain form of the column list, made for the grid's columnna attribute.
    /// </summary>
    private string m_KeyGridColumn = "";
    #endregion
    #region GetAndSetValue
    #region GetRequestValue
    /// <summary>
    /// Fills every field from the query string, using the defaults given here when a key is
    /// missing. It then resets the order and column strings to their defaults if they fail the
    /// patterns, because both strings are joined into SQL text rather than bound as parameters.
    /// </summary>
    private void GetRequestValue()
    {
		//qry
        m_FB_NUM = GetQueryString<string>("qryFB_NUM", "");
        // The integer overload turns the query value into an int, with 0 as the fallback. That 0
        // later switches the date bound off.
        m_FB_BDATE = GetQueryString<int>("qryFB_BDATE", 0);
        m_FB_EDATE = GetQueryString<int>("qryFB_EDATE", 0);

		// The default sorts by serial number. It is repeated on the fallback line below, so change
		// both together.
		m_KeyORDER = GetQueryString<string>("order", " order by [流水號] ", true);
		m_KeyCOLUMN = GetQueryString<string>("column", "[編號],[刊登新聞時間],[刊登新聞報紙],[刊登新聞版面],[版面序號]", true);

        // The order check ignores case, so "ORDER BY" also passes. The column check below is
        // case-sensitive, but \w accepts both cases anyway.
        if (m_KeyORDER == null || !Regex.IsMatch(m_KeyORDER, ORDER_PATTERN, RegexOptions.IgnoreCase))
        {
            m_KeyORDER = " order by [流水號] ";
        }
        // A null or non-matching column list falls back to the five default list columns.
        if (m_KeyCOLUMN == null || !Regex.IsMatch(m_KeyCOLUMN, COLUMN_PATTERN))
        {
            m_KeyCOLUMN = "[編號],[刊登新聞時間],[刊登新聞報紙],[刊登新聞版面],[版面序號]";
        }

        // Lowercases the list, then removes "_l", "_r" and the square brackets. For example,
        // "[編號],[刊登新聞時間]" becomes "編號,刊登新聞時間", and "[a_l],[B]" becomes "a,b".
        m_KeyGridColumn = m_KeyCOLUMN.ToLower().Replace("_l", "").Replace("_r", "").Replace("[", "").Replace("]", "");


		//action
        m_Action = GetQueryString<string>("action", "");
        // The size and index stay strings, with "" as the default. listJSon parses them only for
        // loadJSon.
        m_Size = GetQueryString<string>("size", "");
        m_Index = GetQueryString<string>("index", "");

        // Read only by the qryDetail branch.
        m_Value = GetQueryString<string>("value", "");
    }
    #endregion
    #region CheckLogin
    /// <summary>
    /// Returns false to the base page through this override. Login checking is therefore switched
    /// off for this page here.
    /// </summary>
    protected override bool IsCheckLogin
    {
        get
        {
            return false;
        }
    }
    #endregion
    #endregion
    #region Page_Load
    /// <summary>
    /// Any recognised action writes its own text as the whole response. Only a request with no
    /// matching action falls through to set up the page on a first load.
    /// </summary>
    protected void Page_Load(object sender, EventArgs e)
    {
        // 取得前端送來的值，並自動轉為後端定義之型態
        GetRequestValue();

        // The action names must match what the client sends. An unknown or empty action falls to
        // default and renders the page.
        switch (m_Action)
        {
            case "loadJSon":
            case "countJSon":
                // Clearing the response first drops any buffered output, so the body holds only
                // the handler's result.
                Response.Clear();
                Response.Write(listJSon(m_Action, m_Size, m_Index));
                // Response.End stops the request, so the page markup is never rendered after the
                // handler's text.
                Response.End();
                return;

            case "qryDetail":
                Response.Clear();
                Response.Write(detailJSon(m_Value));
                Response.End();
                return;

            case "doInsert":
                Response.Clear();
                Response.Write(doInsert());
                Response.End();
                return;

            case "doUpdate":
                Response.Clear();
                Response.Write(doUpdate());
                Response.End();
                return;

            case "doDelete":
                Response.Clear();
                Response.Write(doDelete());
                Response.End();
                return;

            default:

                break;
        }

        // Attributes are set only on the first request. After that they rely on view state rather
        // than being rebuilt.
        if (!IsPostBack)
        {
            // The grid gets the page URL, the encoded column and order settings from sParams, and
            // the plain column list. The client can then send the same column and order values
            // back.
            Tools_mnt_01.Attributes["url"] = GetPageUrl();
            Tools_mnt_01.Attributes["params"] = sParams();
            Tools_mnt_01.Attributes["columnna"] = m_KeyGridColumn;

            // DropDownList Value
            divFB_NEWSPAPER.Attributes["source"] = "{\"1\":\"中國時報\",\"2\":\"聯合報\",\"3\":\"自由時報\",\"4\":\"蘋果日報\"}";
            // Each source attribute is a JSON object that maps a stored code to a label. The codes
            // must match the values the insert and update handlers save. Newspaper and layout also
            // appear as CASE labels in strInnerSql.
            divFB_LAYOUT.Attributes["source"] = "{\"1\":\"全國版\",\"2\":\"地方版\"}";
            divFB_COUNT.Attributes["source"] = "{\"1\":\"1則\",\"2\":\"2則\",\"3\":\"3則\",\"4\":\"4則以上\"}";
            divFB_WAY.Attributes["source"] = "{\"1\":\"純文字\",\"2\":\"文字附照片\"}";
            divFB_WHERE.Attributes["source"] = "{\"1\":\"基隆市\",\"2\":\"台北市\",\"3\":\"新北市\",\"4\":\"桃園縣\",\"5\":\"新竹縣市\",\"6\":\"苗栗縣\",\"7\":\"台中市\",\"8\":\"彰化縣\",\"9\":\"南投縣\",\"10\":\"雲林縣\",\"11\":\"嘉義縣市\",\"12\":\"台南市\",\"13\":\"高雄市\",\"14\":\"高雄縣\",\"15\":\"屏東縣\",\"16\":\"宜蘭縣\",\"17\":\"花蓮縣\",\"18\":\"台東縣\",\"19\":\"澎湖縣\",\"20\":\" 金馬或其他\"}";
            divFB_EXPERT.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"有\",\"2\":\"沒有\"}";
            divFB_INFLICTER_SEX.Attributes["source"] = "{\"1\":\"男\",\"2\":\"女\"}";
            divFB_INFLICTER_MARRIAGE.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"已婚\",\"2\":\"分居\",\"3\":\"離婚\",\"4\":\"鰥寡\",\"5\":\"同居\"}";
            divFB_INFLICTER_SUICIDE.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"跳樓\",\"2\":\"跳水\",\"3\":\"服用藥物\",\"4\":\"服用農藥\",\"5\":\"煤氣\",\"6\":\"燒炭自殺\",\"7\":\"上吊\",\"8\":\"臥軌\",\"9\":\"槍殺\",\"10\":\"刀殺\"}";
            divFB_INFLICTER_DISEASE.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"有\",\"2\":\"無\"}";
            divFB_INFLICTER_SPIRIT.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"沒有\",\"2\":\"精神分裂症\",\"3\":\"憂鬱症\",\"4\":\"躁鬱症\",\"5\":\"酒癮或藥癮\"}";
            divFB_INFLICTER_WINE.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"沒有\",\"2\":\"合併酒精\",\"3\":\"合併藥物\",\"4\":\"兩者皆有\"}";
            divFB_INFLICTER_LERRER.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"沒有\",\"2\":\"有\"}";
            divFB_INFLICTER_RECORD.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"沒有\",\"2\":\"有\"}";
            divFB_INFLICTER_FACTOR.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"畏罪\",\"2\":\"疾病\",\"3\":\"經濟\",\"4\":\"工作\",\"5\":\"感情\",\"6\":\"家庭\",\"7\":\"名譽冤屈\",\"8\":\"宗教\",\"9\":\"政治\"}";
            divFB_INFLICTER_RESULT.Attributes["source"] = "{\"1\":\"自殺完成\",\"2\":\"自殺獲救\"}";
            divFB_BETWEEN.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"1天以內\",\"2\":\"2天\",\"3\":\"3天\",\"4\":\"4-7天\"}";
            divFB_RELATIONSHIP.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"母子\",\"2\":\"母女\",\"3\":\"父子\",\"4\":\"父女\"}";
            divFB_KIND.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"利他型\",\"2\":\"急性精神病\",\"3\":\"不要小孩\",\"4\":\"意外\",\"5\":\"配偶報復\",\"6\":\"殺嬰\"}";
            divFB_VICTIM_SEX.Attributes["source"] = "{\"1\":\"男\",\"2\":\"女\"}";
            divFB_VICTIM_MURDER.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"跳樓\",\"2\":\"跳水\",\"3\":\"服用藥物\",\"4\":\"服用農藥\",\"5\":\"煤氣\",\"6\":\"燒炭自殺\",\"7\":\"上吊\",\"8\":\"臥軌\",\"9\":\"槍殺\",\"10\":\"刀殺\"}";
            divFB_VICTIM_SPIRIT.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"沒有\",\"2\":\"智障\",\"3\":\"腦性麻痺\",\"4\":\"精神分裂症\",\"5\":\"過動或自閉症\"}";
            divFB_VICTIM_DISEASE.Attributes["source"] = "{\"0\":\"不明\",\"1\":\"沒有\",\"2\":\"有\"}";
            divFB_VICTIM_RESULT.Attributes["source"] = "{\"1\":\"死亡\",\"2\":\"獲救\"}";
        }
    }
    #endregion
    #region Class Action 1) JSon Bind 2) Insert,Update,Delete
    // 共用列表式 JSon 資料
    private string listJSon(string sAction, string sSize, string sIndex)
    {
        // Stays empty when the action is neither loadJSon nor countJSon.
        string strResult = "";

        // A new DB object is made for each call. Nothing is shared between actions.
        DB myDB = DB.CreateDB(ProjSettings.GetOdbcConnSettings());
        switch (sAction)
        {
            // 取得被害式樣基本資料
            case "loadJSon":

                // Turns the page into a row offset. For example, size 10 and index 2 give 20, so
                // the query keeps rows where ROWNUM is at least 21 and below 31, which is rows 21
                // to 30. size and index must parse as integers. int.Parse throws on anything else,
                // and nothing in this method catches it.
                int intIndex = int.Parse(sSize) * int.Parse(sIndex);

                StringBuilder sbSqlList = new StringBuilder();
                DBParams aParamsList = new DBParams();

                // The outer select picks ROWNUM plus the checked column list from the numbered
                // rows, so every listed name must be one of the inner aliases.
                sbSqlList.Append(" select ROWNUM," + m_KeyCOLUMN + " from (");
                sbSqlList.Append(" 	select  ");
                // Uses the user variable @i to number the rows one by one. The cross join with
                // "SELECT @i:=0" resets it to zero for each run of the query.
                sbSqlList.Append(" 	*,@i := @i+1 ROWNUM  ");
                sbSqlList.Append(" 	from(");
                sbSqlList.Append(strInnerSql(sAction,ref aParamsList));
                sbSqlList.Append(" 	) as LoadJSon_Inner,(SELECT @i:=0) Row");
                // The sort clause sits on the middle select, the same level that assigns ROWNUM.
                sbSqlList.Append(" 	" + m_KeyORDER);
                sbSqlList.Append(" ) as LoadJSon_Outer");
                // Each "?" is filled by position, so the two ROWNUM bounds must be added after the
                // parameters from strInnerSql. Their shared name does not matter.
                sbSqlList.Append(" where ROWNUM>=? ");

                aParamsList.Add(new DBParam("@ROWNUM",intIndex+1));

                sbSqlList.Append(" and ROWNUM<?");

                aParamsList.Add(new DBParam("@ROWNUM", intIndex + 1 + int.Parse(sSize)));

            
                DataTable dt = new DataTable();
                if (myDB.Query(ref dt, sbSqlList.ToString(), aParamsList.ToArray()))
                {
                    // Adds a text copy of the news date made by ConvAdDate. This step needs 刊登新聞時間
                    // to be among the selected columns.
                    dt.Columns.Add("刊登新聞時間1", Type.GetType("System.String"));
                    foreach (DataRow dr in dt.Rows)
                    {
                        dr["刊登新聞時間1"] = BaseClass.Convert.ConvAdDate(dr["刊登新聞時間"]);
                    }
                    // Moves the copy into the original column's position and then removes the
                    // original. The JSON therefore keeps the same column order, but this field's
                    // key becomes 刊登新聞時間1.
                    dt.Columns["刊登新聞時間1"].SetOrdinal(dt.Columns["刊登新聞時間"].Ordinal);
                    dt.Columns.Remove("刊登新聞時間");
                    strResult = BaseClass.Convert.ConvDtToJSon(dt);
                }
                else
                {
                    // When Query reports false, the client gets this localisation key, or the
                    // database error message if one was recorded.
                    strResult = "l10n_Common.noDataFound";
                    if (myDB.Exception != null)
                    {
                        strResult = myDB.Exception.Message;

                    }
                }
                
                break;

            // 取得總筆數
            case "countJSon":

                // A separate parameter list, so the count query gets its own six filter values in
                // the right positions.
                DBParams aParamsCount = new DBParams();

                StringBuilder sbSqlCount = new StringBuilder();
                sbSqlCount.Append(" select ");
                sbSqlCount.Append(" count(*)");
                sbSqlCount.Append(" from (");
                sbSqlCount.Append(strInnerSql(sAction, ref aParamsCount));
                sbSqlCount.Append(" ) as CountJSon");

                // Counts the filtered rows with no paging or sort. The result comes back as text,
                // with "0" as the fallback value.
                strResult = myDB.QueryFld<string>(sbSqlCount.ToString(), aParamsCount.ToArray(), "0");
                break;

            default:
                break;
        }

        return strResult;
    }

    // 內層疊加 Sql
    private string strInnerSql(string sAction, ref DBParams aParams)
    {
        // Builds the FROM and WHERE part shared by the list and the count. It also adds that
        // part's six parameters to the caller's list, which is why the list is passed by ref.
        StringBuilder sbInnerSql = new StringBuilder();
        switch (sAction)
        {
            case "loadJSon":
                // The serial number is aliased as 流水號, which is the default sort key. 編號 joins
                // FB_NUM and FB_SN with "|||" between them. The CASE expressions turn the
                // newspaper and layout codes into labels, and any other code gives NULL.
                sbInnerSql.Append(@" 
                select 
                FB_SN as [流水號],
                concat(FB_NUM, '|||',FB_SN) as [編號], 
                FB_DATE as [刊登新聞時間], 
                case FB_NEWSPAPER 
                    when '1' then '中國時報'
                    when '2' then '聯合報'
                    when '3' then '自由時報'
                    when '4' then '蘋果日報'
                end as [刊登新聞報紙],
                case FB_LAYOUT 
                    when '1' then '全國版'
                    when '2' then '地方版'
                end as [刊登新聞版面],
                FB_PAGE as [版面序號]
                ");
                break;

            case "countJSon":
                // The count only needs one column for the outer count(*).
                sbInnerSql.Append(@" 
                select 
                FB_SN
                ");
                break;

            default:
                break;
        }

        // Each condition has a switch-off test first. An empty number filter or a zero date makes
        // that test true, so the condition lets every row through.
        sbInnerSql.Append(@"
        from SC_FEEDBACK
        where (?='' or FB_NUM like ?)
        and (?=0 or FB_DATE >= ?)
        and (?=0 or FB_DATE <= ?)
        ");
        // Six values for six placeholders, in order: the raw number for the empty test, the number
        // wrapped in % for the substring match, and then each date bound twice.
        aParams.Add(new DBParam("@FB_NUM", m_FB_NUM));
        aParams.Add(new DBParam("@FB_NUM", "%" + m_FB_NUM + "%"));
        aParams.Add(new DBParam("@FB_BDATE", m_FB_BDATE));
        aParams.Add(new DBParam("@FB_BDATE", m_FB_BDATE));
        aParams.Add(new DBParam("@FB_EDATE", m_FB_EDATE));
        aParams.Add(new DBParam("@FB_EDATE", m_FB_EDATE));
        return sbInnerSql.ToString();
    }

    /// <summary>
    /// Returns JSON text like {"column": "...", "order": "..."}. The values are URL-encoded before
    /// they are placed between the quotes.
    /// </summary>
    private string sParams()
    {
        StringBuilder sbParams = new StringBuilder();
        sbParams.Append("{");
        sbParams.Append("\"column\": \""+ UrlEncode(m_KeyCOLUMN) +"\",");
        sbParams.Append("\"order\": \""+ UrlEncode(m_KeyORDER) +"\"");
        sbParams.Append("}");

        return sbParams.ToString();
    }

    // 同一筆被害式樣資料
    private string detailJSon(string sValue)
    {
        // Holds the JSON rows on success, or a not-found message or the database error text.
        string strResult = "";

        DB myDB = DB.CreateDB(ProjSettings.GetOdbcConnSettings());

        StringBuilder sbSql = new StringBuilder();
        DBParams aParams = new DBParams();

        // Selects FB_SN twice, once as KEY, together with every stored field for the single row
        // the caller names.
        sbSql.Append(@" 
        select 
        FB_SN as [KEY],
        FB_SN, FB_NUM, FB_DATE, FB_NEWSPAPER, FB_LAYOUT,
        FB_PAGE, FB_COUNT, FB_WAY, FB_WHERE, FB_EXPERT,
        FB_INFLICTER_SEX, FB_INFLICTER_AGE, FB_INFLICTER_MARRIAGE, FB_INFLICTER_SUICIDE, FB_INFLICTER_DISEASE,
        FB_INFLICTER_SPIRIT, FB_INFLICTER_WINE, FB_INFLICTER_LERRER, FB_INFLICTER_RECORD, FB_INFLICTER_FACTOR,
        FB_INFLICTER_RESULT, FB_VICTIMCOUNT, FB_BETWEEN, FB_RELATIONSHIP, FB_KIND,
        FB_VICTIM_SEX, FB_VICTIM_AGE, FB_VICTIM_MURDER, FB_VICTIM_SPIRIT, FB_VICTIM_DISEASE,
        FB_VICTIM_RESULT, FB_UPDDATE, FB_UPDUSER 
        from SC_FEEDBACK
        where FB_SN=?
        ");
        // sValue is bound as a parameter, so an empty value simply matches no row.
        aParams.Add(new DBParam("@FB_SN", sValue));

        DataTable dt = new DataTable();

        if (!myDB.Query(ref dt, sbSql.ToString(), aParams.ToArray() ))
        {
            // When Query reports false, this not-found text is returned unless a database
            // exception message replaces it.
            strResult = "查無符合條件資料";
            if (myDB.Exception != null)
            {
                strResult = myDB.Exception.Message;
            }
        }
        else
        {
            strResult = BaseClass.Convert.ConvDtToJSon(dt);
        }

        return strResult;
    }

    // 新增資料
    private string doInsert()
    {
        // 新增一筆
        DB myDB = DB.CreateDB(ProjSettings.GetOdbcConnSettings());

        // Reused for two statements, the duplicate check and the insert, each with its own new
        // parameter list.
        string strSql = "";
        DBParams aParams;

        // 檢查有無同編號資料
        strSql = @"
        select 
        FB_NUM
        from SC_FEEDBACK 
        where FB_NUM=?
        ";
        // The duplicate check reads txtFB_NUM; the insert below reads the same key again.
        aParams = new DBParams();
        aParams.Add(new DBParam("@FB_NUM", GetQueryString<string>("txtFB_NUM", "")));

        // A true result from this check counts as an existing row with the same number, and the
        // method returns a data-error message without inserting.
        if (myDB.Query(strSql, aParams.ToArray()))
        {
            // Returns before the try block, so no transaction is started for a duplicate.
            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.DataError, "&lt;編號&gt; @l10n_Common.duplicate@");
        }

        try
        {
            int intSN;

            // The lock covers reading the highest serial number and inserting the next one, so two
            // requests in this process cannot get the same number.
            lock (objLock)
            {

                myDB.BeginTrans();


                // 取得 SN
                strSql = @"
                select max(FB_SN) from SC_FEEDBACK;
                ";

                // Takes the highest FB_SN plus one. An empty table uses the fallback 0 and gets 1;
                // a highest value of 41 gives 42.
                intSN = myDB.QueryFld<int>(strSql, null, 0) + 1;

                // 新增資料檔
                strSql = @"
                insert into SC_FEEDBACK (  
                FB_SN, FB_NUM, FB_DATE, FB_NEWSPAPER, FB_LAYOUT,
                FB_PAGE, FB_COUNT, FB_WAY, FB_WHERE, FB_EXPERT,
                FB_INFLICTER_SEX, FB_INFLICTER_AGE, FB_INFLICTER_MARRIAGE, FB_INFLICTER_SUICIDE, FB_INFLICTER_DISEASE,
                FB_INFLICTER_SPIRIT, FB_INFLICTER_WINE, FB_INFLICTER_LERRER, FB_INFLICTER_RECORD, FB_INFLICTER_FACTOR,
                FB_INFLICTER_RESULT, FB_VICTIMCOUNT, FB_BETWEEN, FB_RELATIONSHIP, FB_KIND,
                FB_VICTIM_SEX, FB_VICTIM_AGE, FB_VICTIM_MURDER, FB_VICTIM_SPIRIT, FB_VICTIM_DISEASE,
                FB_VICTIM_RESULT, FB_UPDDATE, FB_UPDUSER 
                ) values ( 
                ? , ? , ? , ? , ? ,
                ? , ? , ? , ? , ? ,
                ? , ? , ? , ? , ? ,
                ? , ? , ? , ? , ? ,
                ? , ? , ? , ? , ? ,
                ? , ? , ? , ? , ? ,
                ? , ? , ?  
                ) 
                ";

                // Thirty-three parameters for thirty-three placeholders, added in the same order
                // as the column list above. The form field names read here must match the client's
                // field names.
                aParams = new DBParams();
                aParams.Add(new DBParam("@FB_SN", intSN));
                aParams.Add(new DBParam("@FB_NUM", GetQueryString<string>("txtFB_NUM", "")));
                aParams.Add(new DBParam("@FB_DATE", GetQueryString<string>("dateFB_DATE", "")));
                aParams.Add(new DBParam("@FB_NEWSPAPER", GetQueryString<string>("divFB_NEWSPAPER", "")));
                aParams.Add(new DBParam("@FB_LAYOUT", GetQueryString<string>("divFB_LAYOUT", "")));
                aParams.Add(new DBParam("@FB_PAGE", GetQueryString<string>("txtFB_PAGE", "")));
                aParams.Add(new DBParam("@FB_COUNT", GetQueryString<string>("divFB_COUNT", "")));
                aParams.Add(new DBParam("@FB_WAY", GetQueryString<string>("divFB_WAY", "")));
                aParams.Add(new DBParam("@FB_WHERE", GetQueryString<string>("divFB_WHERE", "")));
                aParams.Add(new DBParam("@FB_EXPERT", GetQueryString<string>("divFB_EXPERT", "")));
                aParams.Add(new DBParam("@FB_INFLICTER_SEX", GetQueryString<string>("divFB_INFLICTER_SEX", "")));
                aParams.Add(new DBParam("@FB_INFLICTER_AGE", GetQueryString<string>("txtFB_INFLICTER_AGE", "")));
                aParams.Add(new DBParam("@FB_INFLICTER_MARRIAGE", GetQueryString<string>("divFB_INFLICTER_MARRIAGE", "")));
                aParams.Add(new DBParam("@FB_INFLICTER_SUICIDE", GetQueryString<string>("divFB_INFLICTER_SUICIDE", "")));
                aParams.Add(new DBParam("@FB_INFLICTER_DISEASE", GetQueryString<string>("divFB_INFLICTER_DISEASE", "")));
                aParams.Add(new DBParam("@FB_INFLICTER_SPIRIT", GetQueryString<string>("divFB_INFLICTER_SPIRIT", "")));
                aParams.Add(new DBParam("@FB_INFLICTER_WINE", GetQueryString<string>("divFB_INFLICTER_WINE", "")));
                aParams.Add(new DBParam("@FB_INFLICTER_LERRER", GetQueryString<string>("divFB_INFLICTER_LERRER", "")));
                aParams.Add(new DBParam("@FB_INFLICTER_RECORD", GetQueryString<string>("divFB_INFLICTER_RECORD", "")));
                aParams.Add(new DBParam("@FB_INFLICTER_FACTOR", GetQueryString<string>("divFB_INFLICTER_FACTOR", "")));
                aParams.Add(new DBParam("@FB_INFLICTER_RESULT", GetQueryString<string>("divFB_INFLICTER_RESULT", "")));
                aParams.Add(new DBParam("@FB_VICTIMCOUNT", GetQueryString<string>("txtFB_VICTIMCOUNT", "")));
                aParams.Add(new DBParam("@FB_BETWEEN", GetQueryString<string>("divFB_BETWEEN", "")));
                aParams.Add(new DBParam("@FB_RELATIONSHIP", GetQueryString<string>("divFB_RELATIONSHIP", "")));
                aParams.Add(new DBParam("@FB_KIND", GetQueryString<string>("divFB_KIND", "")));
                aParams.Add(new DBParam("@FB_VICTIM_SEX", GetQueryString<string>("divFB_VICTIM_SEX", "")));
                aParams.Add(new DBParam("@FB_VICTIM_AGE", GetQueryString<string>("txtFB_VICTIM_AGE", "")));
                aParams.Add(new DBParam("@FB_VICTIM_MURDER", GetQueryString<string>("divFB_VICTIM_MURDER", "")));
                aParams.Add(new DBParam("@FB_VICTIM_SPIRIT", GetQueryString<string>("divFB_VICTIM_SPIRIT", "")));
                aParams.Add(new DBParam("@FB_VICTIM_DISEASE", GetQueryString<string>("divFB_VICTIM_DISEASE", "")));
                aParams.Add(new DBParam("@FB_VICTIM_RESULT", GetQueryString<string>("divFB_VICTIM_RESULT", "")));
                // The update time comes from GetSysDateTime, and the user comes from the current
                // login, not from the request.
                aParams.Add(new DBParam("@FB_UPDDATE", GetSysDateTime()));
                aParams.Add(new DBParam("@FB_UPDUSER", UserInfo.GetCurrent().login_UserId));

                // A failed execute throws only when an exception was recorded. A false result
                // without one carries on to commit and reports success.
                if (!myDB.ExecuteSQL(strSql, aParams.ToArray()))
                {
                    if (myDB.Exception != null)
                    {
                        throw new Exception(myDB.Exception.Message);
                    }
                }

                myDB.CommitTrans();
            }

            // The success message carries the new serial number, so the client can refer to the
            // new row.
            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.Success, intSN.ToString(), "@l10n_Common.insertSuccess@");
        }
        catch (Exception ex)
        {
            // The catch rolls back whatever the transaction did and logs the error. The client
            // receives the failure key followed by the exception text after a <br/>.
            myDB.RollbackTrans();

            WriteErrorLog(ex);

            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.Failed, "@l10n_Common.insertFailed@<br/>" + ex.Message);
        }
    }

    // 更新資料
    private string doUpdate()
    {
        // Updates are not wrapped in a transaction or the lock. The statement runs once, on its
        // own.
        DB myDB = DB.CreateDB(ProjSettings.GetOdbcConnSettings());

        try
        {
            string strSql;
            DBParams aParams;

            // 異動基本資料檔
            strSql = @"
            update SC_FEEDBACK set  
            FB_NUM=? , FB_DATE=? , FB_NEWSPAPER=? , FB_LAYOUT=? , 
            FB_PAGE=? , FB_COUNT=? , FB_WAY=? , FB_WHERE=? , FB_EXPERT=? , 
            FB_INFLICTER_SEX=? , FB_INFLICTER_AGE=? , FB_INFLICTER_MARRIAGE=? , FB_INFLICTER_SUICIDE=? , FB_INFLICTER_DISEASE=? , 
            FB_INFLICTER_SPIRIT=? , FB_INFLICTER_WINE=? , FB_INFLICTER_LERRER=? , FB_INFLICTER_RECORD=? , FB_INFLICTER_FACTOR=? , 
            FB_INFLICTER_RESULT=? , FB_VICTIMCOUNT=? , FB_BETWEEN=? , FB_RELATIONSHIP=? , FB_KIND=? , 
            FB_VICTIM_SEX=? , FB_VICTIM_AGE=? , FB_VICTIM_MURDER=? , FB_VICTIM_SPIRIT=? , FB_VICTIM_DISEASE=? , 
            FB_VICTIM_RESULT=? , FB_UPDDATE=? , FB_UPDUSER=? 
            where FB_SN=?
            ";
            // The thirty-two SET values come first and the key comes last, matching the order of
            // the placeholders.
            aParams = new DBParams();

            aParams.Add(new DBParam("@FB_NUM", GetQueryString<string>("txtFB_NUM", "")));
            aParams.Add(new DBParam("@FB_DATE", GetQueryString<string>("dateFB_DATE", "")));
            aParams.Add(new DBParam("@FB_NEWSPAPER", GetQueryString<string>("divFB_NEWSPAPER", "")));
            aParams.Add(new DBParam("@FB_LAYOUT", GetQueryString<string>("divFB_LAYOUT", "")));
            aParams.Add(new DBParam("@FB_PAGE", GetQueryString<string>("txtFB_PAGE", "")));
            aParams.Add(new DBParam("@FB_COUNT", GetQueryString<string>("divFB_COUNT", "")));
            aParams.Add(new DBParam("@FB_WAY", GetQueryString<string>("divFB_WAY", "")));
            aParams.Add(new DBParam("@FB_WHERE", GetQueryString<string>("divFB_WHERE", "")));
            aParams.Add(new DBParam("@FB_EXPERT", GetQueryString<string>("divFB_EXPERT", "")));
            aParams.Add(new DBParam("@FB_INFLICTER_SEX", GetQueryString<string>("divFB_INFLICTER_SEX", "")));
            aParams.Add(new DBParam("@FB_INFLICTER_AGE", GetQueryString<string>("txtFB_INFLICTER_AGE", "")));
            aParams.Add(new DBParam("@FB_INFLICTER_MARRIAGE", GetQueryString<string>("divFB_INFLICTER_MARRIAGE", "")));
            aParams.Add(new DBParam("@FB_INFLICTER_SUICIDE", GetQueryString<string>("divFB_INFLICTER_SUICIDE", "")));
            aParams.Add(new DBParam("@FB_INFLICTER_DISEASE", GetQueryString<string>("divFB_INFLICTER_DISEASE", "")));
            aParams.Add(new DBParam("@FB_INFLICTER_SPIRIT", GetQueryString<string>("divFB_INFLICTER_SPIRIT", "")));
            aParams.Add(new DBParam("@FB_INFLICTER_WINE", GetQueryString<string>("divFB_INFLICTER_WINE", "")));
            aParams.Add(new DBParam("@FB_INFLICTER_LERRER", GetQueryString<string>("divFB_INFLICTER_LERRER", "")));
            aParams.Add(new DBParam("@FB_INFLICTER_RECORD", GetQueryString<string>("divFB_INFLICTER_RECORD", "")));
            aParams.Add(new DBParam("@FB_INFLICTER_FACTOR", GetQueryString<string>("divFB_INFLICTER_FACTOR", "")));
            aParams.Add(new DBParam("@FB_INFLICTER_RESULT", GetQueryString<string>("divFB_INFLICTER_RESULT", "")));
            aParams.Add(new DBParam("@FB_VICTIMCOUNT", GetQueryString<string>("txtFB_VICTIMCOUNT", "")));
            aParams.Add(new DBParam("@FB_BETWEEN", GetQueryString<string>("divFB_BETWEEN", "")));
            aParams.Add(new DBParam("@FB_RELATIONSHIP", GetQueryString<string>("divFB_RELATIONSHIP", "")));
            aParams.Add(new DBParam("@FB_KIND", GetQueryString<string>("divFB_KIND", "")));
            aParams.Add(new DBParam("@FB_VICTIM_SEX", GetQueryString<string>("divFB_VICTIM_SEX", "")));
            aParams.Add(new DBParam("@FB_VICTIM_AGE", GetQueryString<string>("txtFB_VICTIM_AGE", "")));
            aParams.Add(new DBParam("@FB_VICTIM_MURDER", GetQueryString<string>("divFB_VICTIM_MURDER", "")));
            aParams.Add(new DBParam("@FB_VICTIM_SPIRIT", GetQueryString<string>("divFB_VICTIM_SPIRIT", "")));
            aParams.Add(new DBParam("@FB_VICTIM_DISEASE", GetQueryString<string>("divFB_VICTIM_DISEASE", "")));
            aParams.Add(new DBParam("@FB_VICTIM_RESULT", GetQueryString<string>("divFB_VICTIM_RESULT", "")));
            aParams.Add(new DBParam("@FB_UPDDATE", GetSysDateTime()));
            aParams.Add(new DBParam("@FB_UPDUSER", UserInfo.GetCurrent().login_UserId));


            // The row to change is named by hidKEY. If no row has that key, the update changes
            // nothing.
            aParams.Add(new DBParam("@FB_SN", GetQueryString<string>("hidKEY", "")));

            if (!myDB.ExecuteSQL(strSql, aParams.ToArray()))
            {
                if (myDB.Exception != null)
                {
                    throw new Exception(myDB.Exception.Message);
                }
            }

            // The success message echoes hidKEY back to the client.
            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.Success, GetQueryString<string>("hidKEY", ""), "@l10n_Common.updateSuccess@");
        }
        catch (Exception ex)
        {
            WriteErrorLog(ex);

            // Errors are logged, and the client receives the failure key followed by the exception
            // text.
            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.Failed, "@l10n_Common.updateFailed@<br/>" + ex.Message);
        }
    }

    // 刪除一筆
    private string doDelete()
    {
        // Deletes one row by hidKEY, using the same error handling as doUpdate.
        DB myDB = DB.CreateDB(ProjSettings.GetOdbcConnSettings());

        try
        {
            string strSql;
            DBParams aParams;

            strSql = @"
            delete from SC_FEEDBACK
            where FB_SN=? 
            ";
            aParams = new DBParams();
            aParams.Add(new DBParam("@FB_SN", GetQueryString<string>("hidKEY", "")));

            // As in the other writes, a false result throws only when an exception was recorded.
            // Otherwise the method reports success.
            if (!myDB.ExecuteSQL(strSql, aParams.ToArray()))
            {
                if (myDB.Exception != null)
                {
                    throw new Exception(myDB.Exception.Message);
                }
            }


            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.Success, "@l10n_Common.deleteSuccess@");
        }
        catch (Exception ex)
        {
            WriteErrorLog(ex);

            // Errors are logged, and the client receives the delete-failed key followed by the
            // exception text.
            return ProjSettings.GenMsgObj(ProjSettings.MsgKinds.Failed, "@l10n_Common.deleteFailed@<br/>" + ex.Message);
        }
    }
    #endregion
}
