namespace FenbeLix.Mysql
{
    /// <summary>
    /// 数据库连接信息
    /// </summary>
    public class DataBaseInfo
    {
        /// <summary>
        /// 服务器地址
        /// </summary>
        public string Server = "127.0.0.1";
        /// <summary>
        /// 端口
        /// </summary>
        public int Port = 3306;
        /// <summary>
        /// 用户名
        /// </summary>
        public string User = "";
        /// <summary>
        /// 密码
        /// </summary>
        public string Password = "";
        /// <summary>
        /// 数据库名称
        /// </summary>
        public string Database = "";

        /// <summary>
        /// 生成连接字符串
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return string.Format("server={0};port={1};user id={2};password={3};database={4};charset=utf8", Server, Port, User, Password, Database);
        }
    }
}
