/*
 * Gets each command from make_command, which sets the configured connection string on a fresh
 * provider connection, adds any parameters and opens the connection before returning the command.
 * ExecuteTable fills a DataTable through the provider's data adapter. ExecuteNonQuery returns the
 * count the command reports. In both, the using block disposes the connection on return.
 */
using System.Configuration;
using System.Data;
using System.Data.Common;
using drarara.lib;

namespace rMySQL
{
    /// <summary>
    /// Runs SQL through whichever IDbBase factory Provider holds, on a new connection per call.
    /// The connection string is the "drarara" entry of the program's connectionStrings.
    /// </summary>
    public class DbHelper
    {
        /// <summary>
        /// Static and shared by every caller; it must be set before the first call, since each
        /// method calls through it.
        /// </summary>
        public static IDbBase Provider;

        private static DbCommand make_command(DbConnection conn, CommandType cmdType, string cmdText, DbParameter[] cmdParms)
        {
            conn.ConnectionString = ConfigurationManager.ConnectionStrings["drarara"].ConnectionString;
            DbCommand cmd = Provider.CreateCommand();
            cmd.Connection = conn;
            cmd.CommandType = cmdType;
            cmd.CommandText = cmdText;
            // With params, a call that gives no values passes an empty array, so null only arrives
            // when passed explicitly.
            if (cmdParms != null)
            {
                cmd.Parameters.AddRange(cmdParms);
            }
            // The connection is opened last, after the string and command are set, and is left
            // open; the caller's using block closes it.
            conn.Open();
            return cmd;
        }

        public static DataTable ExecuteTable(CommandType cmdType, string cmdText, params DbParameter[] cmdParms)
        {
            using (DbConnection conn = Provider.CreateConnection())
            {
                DbDataAdapter da = Provider.CreateDataAdapter();
                da.SelectCommand = make_command(conn, cmdType, cmdText, cmdParms);
                DataTable dt = new DataTable();
                da.Fill(dt);
                return dt;
            }
        }

        public static int ExecuteNonQuery(CommandType cmdType, string cmdText, params DbParameter[] cmdParms)
        {
            using (DbConnection conn = Provider.CreateConnection())
            {
                return make_command(conn, cmdType, cmdText, cmdParms).ExecuteNonQuery();
            }
        }
    }
}
