/*
 * Builds and runs MySQL statements against one table through a fluent chain. Table or TableName
 * picks the table and loads its column list, and Where, Field and Limit gather clauses in instance
 * fields. Select, Find, Count, Insert, Update or Delete then turn that state into SQL text and run
 * it on a new connection. Each of these builder-based operations calls ClearArg, so the next chain
 * starts with no conditions, fields or limit. Column names are cached per table, and returned rows
 * become Newtonsoft JSON objects whose non-null values are stored as strings.
 */
using MySql.Data.MySqlClient;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text;

namespace FenbeLix.Mysql
{
    /// <summary>
    /// Mysql通讯工具
    /// </summary>
    public class MysqlHelp
    {
        /// <summary>
        /// 最后插入ID
        /// </summary>
        public long LastInsertID = 0;

        /// <summary>
        /// Each entry is one parenthesised condition, and the generators join them with " and "
        /// inside one outer pair. For example, Where("id", 3) then Where("name", "a") gives "where
        /// ((`id` = 3) and (`name` = 'a'))".
        /// </summary>
        private List<String> whereMap = new List<string>();
        /// <summary>
        /// Column names chosen by Field for a select, also filled with backquoted names by Insert;
        /// when it is empty, the select uses "*".
        /// </summary>
        private List<String> fields = new List<string>();
        /// <summary>
        /// Text placed after " limit ", either "n" or "start,length"; an empty string means no
        /// limit clause.
        /// </summary>
        private String limit = "";
        /// <summary>
        /// Connection string taken from DataBaseInfo.ToString; every operation opens its own
        /// connection with it.
        /// </summary>
        private string constr = "";
        private String tablename = "";
        /// <summary>
        /// Cache from table name to its column names in "show columns" order; a table that returns
        /// no columns is not stored, so it is queried again next time.
        /// </summary>
        private Dictionary<string, List<string>> TableFieldMap = new Dictionary<string, List<string>>();
        /// <summary>
        /// 主键插入的时候直接就可以获取主键
        /// </summary>
        public String PK = "";
        /// <summary>
        /// 查询中最后执行的语句方便测试
        /// </summary>
        public String LastSql = "";
        /// <summary>
        /// 实例化一个数据库操作工具
        /// </summary>
        /// <param name="info"></param>
        public MysqlHelp(DataBaseInfo info)
        {
            this.constr = info.ToString();
        }
        /// <summary>
        /// 测试数据库的访问情况
        /// </summary>
        /// <returns></returns>
        public bool Test()
        {
            // Opens a connection, waits half a second and reports whether it is still Open; if
            // Open fails, the exception propagates instead of returning false.
            MySqlConnection con = new MySqlConnection(constr);
            con.Open();
            System.Threading.Thread.Sleep(500);
            bool result = con.State == ConnectionState.Open;
            con.Close();
            return result;
        }
        /// <summary>
        /// 操作的表名称
        /// </summary>
        public string TableName
        {
            get { return this.tablename; }
            set
            {
                this.tablename = value;
                // Setting the name loads and caches the column list at once, so it is ready for
                // Field, Select, Find and the write methods.
                GetTableFields();
            }
        }
        /// <summary>
        /// 转义字符串值
        /// </summary>
        /// <param name="value"></param>
        /// <returns></returns>
        private static string Escape(string value)
        {
            // A null value is passed through so callers can emit SQL NULL instead of a quoted
            // string; any other value goes through MySqlHelper.EscapeString.
            return value == null ? null : MySqlHelper.EscapeString(value);
        }
        /// <summary>
        /// 生成执行的sql
        /// </summary>
        /// <returns></returns>
        String MakeSql()
        {

            // Example: Field("id","name"), Where("id",3) and Limit(0,10) on table user give
            // "select id,name from user where ((`id` = 3))  limit 0,10"; with no fields the list
            // is " * ".
            StringBuilder sql = new StringBuilder();
            sql.Append("select ");
            if (fields.Count > 0)
            {
                string t = string.Join(",", fields.ToArray());
                sql.Append(t);
            }
            else
            {
                sql.Append(" * ");
            }
            sql.Append(" from ");
            sql.Append(this.TableName);
            if (whereMap.Count > 0)
            {
                sql.Append(" where (");
                string t = string.Join(" and ", whereMap.ToArray());
                sql.Append(t);
                sql.Append(") ");
            }
            if (limit != "")
            {
                sql.Append(" limit ");
                sql.Append(limit);
            }
            return sql.ToString();
        }
        /// <summary>
        /// 生成计算行数的sql
        /// </summary>
        /// <returns></returns>
        private string MakeCountSql()
        {
            var sql = new StringBuilder();
            sql.Append("select count(");
            // Counts the PK column when PK is set, otherwise counts rows; count of a column skips
            // NULL values in it, so the two forms differ if that column holds NULLs.
            sql.Append(this.PK == "" ? "*" : "`" + this.PK + "`");
            sql.Append(") ");
            sql.Append(" from ");
            sql.Append(this.TableName);
            if (whereMap.Count > 0)
            {
                sql.Append(" where (");
                string t = string.Join(" and ", whereMap.ToArray());
                sql.Append(t);
                sql.Append(") ");
            }
            // On a count query the limit applies to the single result row, not to the number
            // counted; Limit(0) returns no row, which Count reports as 0.
            if (limit != "")
            {
                sql.Append(" limit ");
                sql.Append(limit);
            }
            return sql.ToString();
        }
        /// <summary>
        /// Same condition and limit layout as MakeSql; with no conditions the delete applies to
        /// every row of the table.
        /// </summary>
        private string MakeDelSql()
        {
            var sql = new StringBuilder()
                .Append("delete ")
                .Append(" from ")
                .Append(this.TableName);
            if (whereMap.Count > 0)
            {
                sql.Append(" where (");
                string t = string.Join(" and ", whereMap.ToArray());
                sql.Append(t);
                sql.Append(") ");
            }
            if (limit != "")
            {
                sql.Append(" limit ");
                sql.Append(limit);
            }
            return sql.ToString();
        }
        /// <summary>
        /// 添加where查询条件
        /// </summary>
        /// <param name="field"></param>
        /// <param name="value"></param>
        public MysqlHelp Where(string field, string value)
        {
            // The value is escaped and single-quoted; a null value formats as empty text, giving
            // "(`f` = '')".
            string v = "(`{0}` = '{1}')";
            v = string.Format(v, field, Escape(value));
            whereMap.Add(v);
            return this;
        }

        /// <summary>
        /// 添加where查询条件
        /// </summary>
        /// <param name="field"></param>
        /// <param name="value"></param>
        public MysqlHelp Where(string field, int value)
        {
            // The integer is written unquoted, e.g. Where("id", 3) adds "(`id` = 3)".
            string v = "(`{0}` = {1})";
            v = string.Format(v, field, value);
            whereMap.Add(v);
            return this;
        }
        /// <summary>
        /// 添加where查询条件
        /// </summary>
        /// <param name="field"></param>
        /// <param name="tag"></param>
        /// <param name="value"></param>
        public MysqlHelp Where(string field,string tag, int value)
        {
            // tag is the operator placed between field and value; {2} comes before {1}, so
            // Where("age", ">", 18) adds "(`age` > 18)".
            string v = "(`{0}` {2} {1})";
            v = string.Format(v, field, value,tag);
            whereMap.Add(v);
            return this;
        }

        /// <summary>
        /// 添加where查询条件
        /// </summary>
        /// <param name="value"></param>
        public MysqlHelp Where( string value)
        {
            // The condition text is wrapped in parentheses as given, with no escaping, so it can
            // hold any SQL expression.
            string v = "({0})";
            v = string.Format(v, value);
            whereMap.Add(v);
            return this;
        }
        /// <summary>
        /// 设置查询条目数
        /// </summary>
        /// <param name="value"></param>
        public MysqlHelp Limit(int value)
        {
            // Sets a row count only, replacing any earlier limit.
            this.limit = value.ToString();
            return this;
        }
        /// <summary>
        /// 设置查询范围条目数
        /// </summary>
        /// <param name="start"></param>
        /// <param name="length"></param>
        public MysqlHelp Limit(int start,int length)
        {
            // MySQL reads "start,length" as offset then count, so Limit(20,10) returns the 21st to
            // 30th rows.
            string v = "{0},{1}";
            this.limit = string.Format(v,start,length);
            return this;
        }
        /// <summary>
        /// 设置查询字段
        /// </summary>
        /// <param name="args"></param>
        public MysqlHelp Field(params string[] args)
        {
            // Each name must equal a column name exactly. Names add up across Field calls. On the
            // first mismatch all gathered clauses are cleared, including names accepted earlier in
            // the same call, and an exception is thrown.
            List<string> ls = GetTableFields();
            foreach (string item in args)
            {
                if (ls.Exists((temp) => { return temp == item; }))
                {
                    fields.Add(item);
                }
                else
                {
                    ClearArg();
                    throw new Exception("字段不在表:" + this.tablename + "中");
                }
            }
            return this;
        }

        /// <summary>
        /// 查询表格
        /// </summary>
        /// <param name="tableName"></param>
        public MysqlHelp Table(string tableName)
        {
            // The TableName setter has already loaded the columns, so this second call is answered
            // from the cache when the table has columns.
            this.TableName = tableName;
            GetTableFields();
            return this;
        }
        /// <summary>
        /// 获取当前表格所有字段信息
        /// </summary>
        /// <returns></returns>
        private List<string> GetTableFields()
        {
            // Answers from TableFieldMap when it can; otherwise it runs "show columns from
            // <table>" and keeps the first value of each row, the column name. The returned list
            // is the cached instance itself.
            List<string> ls;
            using (MySqlConnection con = new MySqlConnection(constr))
            {
                if (!TableFieldMap.TryGetValue(this.tablename, out ls))
                {
                    ls = new List<string>();
                    con.Open();
                    MySqlCommand cmd = new MySqlCommand("show columns from " + this.tablename, con);
                    MySqlDataReader rd = cmd.ExecuteReader();

                    while (rd.Read())
                    {
                        ls.Add(rd.GetString(0));
                    }
                    rd.Dispose();
                    cmd.Dispose();
                    con.Close();
                    if (ls.Count > 0)
                    {
                        // TableName returns the same string as tablename, so the key matches the
                        // lookup above.
                        this.TableFieldMap.Add(this.TableName, ls);
                    }
                }

            }
            return ls;
        }
        /// <summary>
        /// 查询数据返回查询结果的数组
        /// </summary>
        public JArray Select()
        {
            // Returns null rather than an empty array when no row matches or the table has no
            // columns. Nulls are tested by position p and values read by name, which line up
            // because the select list follows the same column order.
            var sql = MakeSql();
            LastSql = sql;
            JArray result = null;
            using (MySqlConnection con = new MySqlConnection(constr))
            {
                var tableColumns = this.GetTableFields();
                if (tableColumns.Count > 0)
                {
                    con.Open();
                    MySqlCommand cmd = new MySqlCommand(sql, con);
                    MySqlDataReader rd = cmd.ExecuteReader();
                    if (rd.HasRows)
                    {
                        result = new JArray();
                    }
                    while (rd.Read())
                    {
                        int p = 0;
                        if (fields.Count > 0)
                        {
                            // With Field in use, only the selected names are read, in the same
                            // order as the select list, so p points at the matching column.
                            tableColumns = fields;
                        }
                        JObject json = new JObject();
                        foreach (String item in tableColumns)
                        {
                            if (rd.IsDBNull(p))
                            {
                                json[item] = null;
                            }
                            else
                            {
                                // Every non-null value is stored in the JSON as a string, whatever
                                // its column type.
                                json[item] = rd.GetString(item);
                            }
                            p++;
                        }
                        result.Add(json);
                    }
                }

            }
            // Resets the clauses so the next chain starts empty.
            ClearArg();
            return result;
        }
        /// <summary>
        /// 计算数据行数
        /// </summary>
        public int Count()
        {
            // The clauses are cleared before execution. ExecuteScalar gives null when no row comes
            // back, which is returned as 0; otherwise the value's text is converted through ToInt.
            string sql = this.MakeCountSql();
            ClearArg();
            LastSql = sql;
            using (MySqlConnection con = new MySqlConnection(constr))
            {
                
                    con.Open();
                    MySqlCommand cmd = new MySqlCommand(sql, con);
                Object obj = cmd.ExecuteScalar();
                if (obj == null)
                    return 0;
                else
                {
                    return obj.ToString().ToInt();
                }
            }
        }
        /// <summary>
        /// 清理变量
        /// </summary>
        private void ClearArg()
        {
            whereMap.Clear();
            fields.Clear();
            limit = "";
        }
        /// <summary>
        /// 查找一条数据并返回
        /// </summary>
        public JObject Find()
        {
            // Works like Select but reads only the first row and adds no limit; returns null when
            // nothing matches.
            var sql = MakeSql();
            LastSql = sql;
            JObject result = null;
            using (MySqlConnection con = new MySqlConnection(constr))
            {
                var tableColumns = GetTableFields();
                if (tableColumns.Count > 0)
                {
                    con.Open();
                    MySqlCommand cmd = new MySqlCommand(sql, con);
                    MySqlDataReader rd = cmd.ExecuteReader();
                    if (rd.HasRows)
                    {
                        result = new JObject();
                    }
                    if (rd.Read())
                    {
                        int p = 0;
                        if (fields.Count > 0)
                        {
                            tableColumns = fields;
                        }
                        foreach (String item in tableColumns)
                        {
                            if (rd.IsDBNull(p))
                            {
                                result[item] = null;
                            }
                            else
                            {
                                result[item] = rd.GetString(item);
                            }
                            p++;
                        }
                    }
                }

            }
            ClearArg();
            return result;
        }
        /// <summary>
        /// 使用sql语句查询数据
        /// </summary>
        /// <param name="sql"></param>
        public bool ExecSql(string sql)
        {
            // Runs any statement text and returns true when at least one row was affected. It
            // leaves the builder state untouched, and LastSql is set only after execution
            // succeeds.
            int result = 0;
            using (MySqlConnection con = new MySqlConnection(constr))
            {
                con.Open();
                MySqlCommand cmd = new MySqlCommand(sql, con);
                result = cmd.ExecuteNonQuery();
                // Overwritten on every call, not only after inserts.
                this.LastInsertID = cmd.LastInsertedId;
                LastSql = sql;
            }
            return result > 0;
        }
        /// <summary>
        /// 插入数据
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool Insert(JObject info)
        {
            // JSON keys that are not columns of the table are skipped; the rest go into fields
            // with backquotes, in the JSON object's order.
            var tableColumns = this.GetTableFields();
            foreach (var item in info)
            {
                if (tableColumns.Exists((temp) => { return temp == item.Key; }))
                {
                    fields.Add("`" + item.Key + "`");
                }
            }
            if (fields.Count == 0) { throw new Exception("对象数据错误"); }
            StringBuilder sql = new StringBuilder();
            sql.Append("insert into ");
            sql.Append(this.tablename);
            sql.Append(" (");
            sql.Append(string.Join(",", fields.ToArray()));
            sql.Append(") values (");
            var arr = new List<string>();
            foreach (var item in fields)
            {
                // Between with backquote delimiters recovers the JSON key. A JSON null or missing
                // value gives null, which becomes NULL; anything else is escaped and quoted. For
                // example, {"name":"a","age":3} gives values ('a','3').
                string value = Escape(info.Value<string>(item.Between("`", "`")));
                arr.Add(value == null ? "NULL" : "'" + value + "'");
            }
            sql.Append(string.Join(",", arr));
            sql.Append(") ");
            string str = sql.ToString();
            ClearArg();
            return this.ExecSql(str);
        }
        /// <summary>
        /// 更新数据
        /// </summary>
        /// <param name="info"></param>
        /// <returns></returns>
        public bool Update(JObject info)
        {
            // Only keys that are table columns and differ from PK enter the set list. Example: PK
            // "id", info {"id":5,"name":"b"} and no Where give "update user set `name` = 'b' where
            // (`id` = '5') ".
            var sql = new StringBuilder();
            sql.Append("update ");
            sql.Append(this.tablename);
            sql.Append(" set ");
            var tableColumns = this.GetTableFields();
            var arr = new List<string>();
            foreach (var item in info)
            {
                if (tableColumns.Exists((temp) => { return temp == item.Key; }))
                {
                    if (item.Key != PK)
                    {
                        // A JSON null becomes NULL; any other token's ToString text is escaped and
                        // quoted, so numbers are sent as quoted text.
                        arr.Add("`" + item.Key + "` = " + (item.Value?.Type == JTokenType.Null ? "NULL" : "'" + Escape(item.Value?.ToString()) + "'"));
                    }
                }
            }
            sql.Append(string.Join(",", arr));
            if (whereMap.Count > 0)
            {
                sql.Append(" where (");
                string t = string.Join(" and ", whereMap.ToArray());
                sql.Append(t);
                sql.Append(") ");
            }
            JToken value;
            // The PK condition is ANDed with any Where conditions, or opens the where clause
            // itself; with neither, the update applies to every row.
            if (PK != "" && info.TryGetValue(PK,out value))
            {
                if (whereMap.Count == 0)
                {
                    sql.Append(" where (");
                }
                else
                {
                    sql.Append(" and (");
                }
                sql.Append("`" + PK + "` = '" + Escape(info.Value<string>(PK)) + "'");
                sql.Append(") ");
            }
            string str = sql.ToString();
            ClearArg();
            return this.ExecSql(str);
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <returns></returns>
        public bool Delete()
        {
            // The statement is built before ClearArg wipes the conditions it depends on.
            var sql = this.MakeDelSql();
            ClearArg();
            return this.ExecSql(sql);
        }
        /// <summary>
        /// 删除数据
        /// </summary>
        /// <returns></returns>
        public bool Delete(JObject info)
        {
            // Uses info only for its PK value, combined with any Where conditions as in Update;
            // the limit is appended after the PK condition.
            var sql = new StringBuilder()
                .Append("delete ")
                .Append(" from ")
                .Append(this.TableName);
            if (whereMap.Count > 0)
            {
                sql.Append(" where (");
                string t = string.Join(" and ", whereMap.ToArray());
                sql.Append(t);
                sql.Append(") ");
            }
            JToken value;
            if (PK != "" && info.TryGetValue(PK,out value))
            {
                if (whereMap.Count == 0)
                {
                    sql.Append(" where (");
                }
                else
                {
                    sql.Append(" and (");
                }
                sql.Append("`" + PK + "` = '" + Escape(info.Value<string>(PK)) + "'");
                sql.Append(") ");
            }
            if (limit != "")
            {
                sql.Append(" limit ");
                sql.Append(limit);
            }
            string str = sql.ToString();
            ClearArg();
            return this.ExecSql(str);
        }
    }
}
