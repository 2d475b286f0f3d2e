/*
 * Integration tests for MysqlHelp against a local database. The constructor recreates and fills a
 * three-row table before each test, and Dispose drops it. The fluent calls (Table, Field, Where,
 * Limit) set up one query that Select, Find, Count, Update or Delete then runs. The expectations
 * show that conditions do not carry over to the next query, while the table name does.
 */
using System;
using FenbeLix.Mysql;
using Newtonsoft.Json.Linq;
using Xunit;

namespace FenbeLix.Tests
{
    /// <summary>
    /// 需要本机 MariaDB：库 fenbelix，用户 fenbelix，密码 fenbelix（见 README）
    /// </summary>
    public class MysqlHelpTests : IDisposable
    {
        private const string Table = "fenbelix_test";
        private readonly MysqlHelp db = Connect("fenbelix");

        private static MysqlHelp Connect(string password)
        {
            MysqlHelp db = new MysqlHelp(new DataBaseInfo { Server = "127.0.0.1", User = "fenbelix", Password = password, Database = "fenbelix" });
            // The tests expect Update and Delete with a JObject to find the row through this key
            // column.
            db.PK = "id";
            return db;
        }

        public MysqlHelpTests()
        {
            db.ExecSql("drop table if exists " + Table);
            db.ExecSql("create table " + Table + " (id int auto_increment primary key, name varchar(50), age int null) default charset=utf8mb4");
            db.ExecSql("insert into " + Table + " (name, age) values ('张三', 20), ('李四', 30), ('王五', null)");
        }

        public void Dispose()
        {
            db.ExecSql("drop table if exists " + Table);
        }

        [Fact]
        public void TestOpensTheConnection()
        {
            Assert.True(db.Test());
        }

        [Fact]
        public void ReadsSelectFindAndCount()
        {
            JArray all = db.Table(Table).Select();
            Assert.Equal(3, all.Count);
            // Values come back as strings such as "1" and "20", and SQL NULL comes back as a JSON
            // null token.
            Assert.Equal("1", (string)all[0]["id"]);
            Assert.Equal("20", (string)all[0]["age"]);
            Assert.Equal(JTokenType.Null, all[2]["age"].Type);

            JArray names = db.Field("name").Where("age", ">", 10).Limit(0, 2).Select();
            Assert.Equal("[{\"name\":\"张三\"},{\"name\":\"李四\"}]", names.ToString(Newtonsoft.Json.Formatting.None));
            Assert.Equal("30", (string)db.Where("name", "李四").Find()["age"]);
            Assert.Null(db.Where("name", "nobody").Find());
            // When nothing matches, both Find and Select return null, not an empty array.
            Assert.Null(db.Where("age", 99).Select());

            Assert.Equal(3, db.Count());
            Assert.Equal(1, db.Where("age", 20).Count());
            Assert.Equal(2, db.Where("age", ">", 10).Count());
            // With one argument Where takes a raw condition. Two arguments mean equality, and
            // three put an operator between the column and the value.
            Assert.Equal(1, db.Where("age is null").Count());
            // Count and a single-argument Limit must also work with no key column set.
            db.PK = "";
            Assert.Equal(3, db.Count());
            Assert.Single(db.Limit(1).Select());
        }

        [Fact]
        public void WritesInsertUpdateDeleteAndExecSql()
        {
            db.Table(Table);
            // Keys that are not columns, such as nosuch, are skipped, and the quote in O'Brien
            // must be stored intact.
            Assert.True(db.Insert(new JObject { ["name"] = "O'Brien", ["age"] = 40, ["nosuch"] = "x" }));
            Assert.Equal(4, db.LastInsertID);
            Assert.Equal("O'Brien", (string)db.Where("id", 4).Find()["name"]);

            Assert.True(db.Update(new JObject { ["id"] = 4, ["name"] = "赵六" }));
            JObject row = db.Where("id", 4).Find();
            Assert.Equal("赵六", (string)row["name"]);
            // Update changes only the keys it is given, so age keeps 40.
            Assert.Equal("40", (string)row["age"]);

            Assert.True(db.Delete(new JObject { ["id"] = 4 }));
            // After id 4 is deleted, only id 2 (age 30) is above 25, which leaves two rows.
            Assert.True(db.Where("age", ">", 25).Delete());
            Assert.Equal(2, db.Count());
            Assert.True(db.ExecSql("update " + Table + " set age = 1 where id = 1"));
            // ExecSql reports whether any row was affected, so the same statement on a missing id
            // returns false.
            Assert.False(db.ExecSql("update " + Table + " set age = 1 where id = 99"));

            Assert.True(db.Insert(new JObject { ["name"] = null, ["age"] = null }));
            Assert.True(db.Update(new JObject { ["id"] = 1, ["name"] = null }));
            // Row 1 and the new row have null names, and row 3 and the new row have null ages.
            Assert.Equal(2, db.Where("name is null").Count());
            Assert.Equal(2, db.Where("age is null").Count());
        }

        [Fact]
        public void ErrorPaths()
        {
            Assert.ThrowsAny<Exception>(() => Connect("wrong").Test());
            db.Table(Table);
            // With no known column left, the insert throws instead of returning false.
            Assert.Equal("对象数据错误", Assert.Throws<Exception>(() => db.Insert(new JObject { ["nosuch"] = 1 })).Message);
            Assert.StartsWith("字段不在表:" + Table, Assert.Throws<Exception>(() => db.Field("nosuch")).Message);
        }
    }
}
