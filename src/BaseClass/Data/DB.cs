/*
 * Wraps ODBC access: each query method hands a callback to Run, which binds positional parameters,
 * executes on the transaction's connection or a fresh one, and records errors in Exception instead
 * of throwing. BeginTrans keeps a connection and transaction in instance fields so later calls
 * join them until CommitTrans or RollbackTrans closes it. That state is shared by every call, so
 * one instance serves one transaction at a time.
 */
using System;
using System.Configuration;
using System.Data;
using System.Data.Odbc;

namespace BaseClass.Data
{
    // ODBC 資料存取：參數依序對應 SQL 中的 ?
    public class DB
    {
        #region PrivateField
        private string m_ConnString;
        private OdbcConnection m_Conn;
        private OdbcTransaction m_Trans;
        #endregion

        #region 屬性
        // 最近一次呼叫的錯誤，成功時為 null
        public Exception Exception { get; private set; }
        #endregion

        #region 建立
        /// <summary>
        /// Only the connection string is kept; no connection opens until a call runs.
        /// </summary>
        public static DB CreateDB(ConnectionStringSettings settings)
        {
            DB myDB = new DB();
            myDB.m_ConnString = settings.ConnectionString;
            return myDB;
        }
        #endregion

        #region 查詢
        // 查詢結果填入 dt，有資料時為 true
        public bool Query(ref DataTable dt, string sql, DBParam[] aParams)
        {
            // A ref parameter cannot be captured by the anonymous method, so this local refers to
            // the same table; Fill adds rows to whatever it already holds.
            DataTable dtResult = dt;
            return Run(sql, aParams, delegate(OdbcCommand cmd)
            {
                new OdbcDataAdapter(cmd).Fill(dtResult);
                return dtResult.Rows.Count > 0;
            });
        }

        // 是否有符合的資料
        public bool Query(string sql, DBParam[] aParams)
        {
            return Run(sql, aParams, delegate(OdbcCommand cmd)
            {
                using (OdbcDataReader dr = cmd.ExecuteReader())
                {
                    return dr.Read();
                }
            });
        }

        // 第一筆第一欄，無資料或 NULL 時回傳 defaultValue
        public T QueryFld<T>(string sql, DBParam[] aParams, T defaultValue = default(T))
        {
            T result = defaultValue;
            // Run's result is ignored: on error defaultValue comes back and the cause is only in
            // Exception.
            Run(sql, aParams, delegate(OdbcCommand cmd)
            {
                object value = cmd.ExecuteScalar();
                if (value != null && value != DBNull.Value)
                {
                    // ChangeType converts, for example, a decimal count to int; a failing
                    // conversion is caught by Run, leaving defaultValue.
                    result = (T)System.Convert.ChangeType(value, typeof(T));
                }
                return true;
            });
            return result;
        }

        public bool ExecuteSQL(string sql, DBParam[] aParams)
        {
            return Run(sql, aParams, delegate(OdbcCommand cmd)
            {
                cmd.ExecuteNonQuery();
                return true;
            });
        }
        #endregion

        #region 交易
        public void BeginTrans()
        {
            m_Conn = OpenConnection();
            // Must be paired with CommitTrans or RollbackTrans, otherwise the connection stays
            // open and every later Run joins this transaction.
            m_Trans = m_Conn.BeginTransaction();
        }

        public void CommitTrans()
        {
            m_Trans.Commit();
            CloseTrans();
        }

        // 未開啟交易時不做任何事
        public void RollbackTrans()
        {
            if (m_Trans == null)
            {
                return;
            }
            m_Trans.Rollback();
            CloseTrans();
        }

        private void CloseTrans()
        {
            m_Trans = null;
            m_Conn.Close();
            m_Conn = null;
        }
        #endregion

        #region 執行
        private OdbcConnection OpenConnection()
        {
            OdbcConnection conn = new OdbcConnection(m_ConnString);
            conn.Open();
            return conn;
        }

        // 交易中沿用交易的連線，否則每次開關一條連線；錯誤記在 Exception 並回傳 false
        private bool Run(string sql, DBParam[] aParams, Func<OdbcCommand, bool> action)
        {
            Exception = null;
            OdbcConnection conn = m_Conn;
            try
            {
                if (conn == null)
                {
                    conn = OpenConnection();
                }
                // m_Trans is null outside a transaction, giving a plain command.
                using (OdbcCommand cmd = new OdbcCommand(sql, conn, m_Trans))
                {
                    foreach (DBParam param in aParams ?? new DBParam[0])
                    {
                        // Null values are sent as DBNull so the parameter becomes SQL NULL.
                        cmd.Parameters.Add(new OdbcParameter(param.Name, param.Value ?? DBNull.Value));
                    }
                    return action(cmd);
                }
            }
            catch (Exception ex)
            {
                Exception = ex;
                return false;
            }
            finally
            {
                // Closes only connections opened here; the transaction's connection is left for
                // CommitTrans or RollbackTrans.
                if (conn != null && conn != m_Conn)
                {
                    conn.Close();
                }
            }
        }
        #endregion
    }
}
