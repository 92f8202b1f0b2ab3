/*
 * Looks up named connection strings from configuration by enum name and builds the compact JSON
 * message objects returned to the front end.
 */
using System.Configuration;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class ProjSettings
{
    #region 列舉
    // web.config connectionStrings 的名稱
    public enum DsnKinds
    {
        DataSource,
        DataSource_OMOT
    }

    // 回傳前端的訊息種類
    public enum MsgKinds
    {
        Success,
        Failed,
        DataError,
        success,
        error
    }
    #endregion

    #region 連線設定
    public static ConnectionStringSettings GetOdbcConnSettings(DsnKinds dsnKind = DsnKinds.DataSource)
    {
        // A name absent from configuration yields null.
        return ConfigurationManager.ConnectionStrings[dsnKind.ToString()];
    }
    #endregion

    #region 訊息物件
    public static string GenMsgObj(MsgKinds msgKind, string msg)
    {
        return GenMsgObj(msgKind, null, msg);
    }

    // {"kind":"Success","key":"1","msg":"..."}，未給 key 時不含 key
    public static string GenMsgObj(MsgKinds msgKind, string key, string msg)
    {
        JObject msgObj = new JObject();
        // kind is the enum name as written, so Success and success give different strings.
        msgObj["kind"] = msgKind.ToString();
        // An empty key is still written; only null omits it.
        if (key != null)
        {
            msgObj["key"] = key;
        }
        msgObj["msg"] = msg;
        return msgObj.ToString(Formatting.None);
    }
    #endregion
}
