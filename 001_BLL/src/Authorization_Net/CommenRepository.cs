/*
 * Looks up one config value by key in the ConfigParameter table through DapperDataLayer, using the
 * connection string given at construction.
 */
using DALTATO.Dapper;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;

namespace BLL.Authorization_Net
{
    public class CommenRepository
    {
        private readonly string _connectionString;

        public CommenRepository(string connectionString)
        {
            _connectionString = connectionString;
        }
       
        public string GetConfigParameter(string configKey)
        {
            // With no matching row the result is null; with duplicate keys the first row returned
            // wins.
            return DapperDataLayer.Query<string>(_connectionString, "SELECT ConfigValue FROM [ConfigParameter] where ConfigKey=@ConfigKey", new Dictionary<string, object> { { "ConfigKey", configKey } }).FirstOrDefault();
        }
    }
}
