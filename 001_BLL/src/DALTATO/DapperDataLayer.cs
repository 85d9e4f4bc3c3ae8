using Dapper;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace DALTATO.Dapper
{
    /// <summary>Runs SQL on a connection string through Dapper; parameters come as null or a name/value dictionary.</summary>
    public static class DapperDataLayer
    {
        public static List<T> Query<T>(this string connectionString, string sql, IDictionary<string, object> parameters = null)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                return connection.Query<T>(sql, parameters).ToList();
            }
        }

        public static int Execute(string connectionString, string sql)
        {
            using (var connection = new SqlConnection(connectionString))
            {
                return connection.Execute(sql);
            }
        }
    }
}
