// Stand-in for Microsoft.Practices.EnterpriseLibrary.Data, which is not served in a form that has
// DatabaseFactory.CreateDatabase(string, bool): only the members the site calls, handing on to
// MySqlConnector (MariaDB); a procedure runs as CALL name(@p0, @p1, ...) with the values in order.
using System.Data;
using System.Linq;
using MySqlConnector;

namespace Microsoft.Practices.EnterpriseLibrary.Data
{
    public static class DatabaseFactory
    {
        /// <summary>The site always passes a connection string, with true.</summary>
        public static Database CreateDatabase(string connectionString, bool isConnectionString)
        {
            return new Database(connectionString);
        }
    }

    public class Database
    {
        private readonly string connectionString;

        public Database(string connectionString)
        {
            this.connectionString = connectionString;
        }

        public object ExecuteScalar(string procedureName, params object[] values)
        {
            using (MySqlConnection con = new MySqlConnection(connectionString))
            {
                con.Open();
                return Command(con, procedureName, values).ExecuteScalar();
            }
        }

        public DataSet ExecuteDataSet(string procedureName, params object[] values)
        {
            using (MySqlConnection con = new MySqlConnection(connectionString))
            {
                DataSet ds = new DataSet();
                new MySqlDataAdapter(Command(con, procedureName, values)).Fill(ds);
                return ds;
            }
        }

        private static MySqlCommand Command(MySqlConnection con, string procedureName, object[] values)
        {
            // Values bind by position as @p0, @p1, ...; Enterprise Library's Database discovers
            // the procedure's parameters instead.
            MySqlCommand cmd = new MySqlCommand("CALL " + procedureName + "(" + string.Join(", ", values.Select((v, i) => "@p" + i)) + ")", con);
            for (int i = 0; i < values.Length; i++)
            {
                cmd.Parameters.AddWithValue("@p" + i, values[i]);
            }
            return cmd;
        }
    }
}
