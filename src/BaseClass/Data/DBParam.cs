/*
 * Immutable name-value pairs for SQL parameters that DB binds in order, plus a plain list type to
 * gather them.
 */
using System.Collections.Generic;

namespace BaseClass.Data
{
    // 一個 SQL 參數；ODBC 依加入順序對應 ?，名稱僅供辨識
    public class DBParam
    {
        public string Name { get; private set; }
        public object Value { get; private set; }

        public DBParam(string name, object value)
        {
            Name = name;
            Value = value;
        }
    }

    public class DBParams : List<DBParam>
    {
    }
}
