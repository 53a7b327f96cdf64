/*
 * Holds data carriers for URLs plus a MySQL-backed helper that runs raw SQL text. The three
 * carrier classes have no behavior of their own and only group a URL's site id, source page and
 * collected URLs. dranelor_s2 supplies MySQL command, connection, adapter and parameter objects
 * through IDbBase and registers itself with DbHelper when built. Its zz_exe_Sql methods pass the
 * SQL text to DbHelper without parameters.
 */
using MySql.Data.MySqlClient;
using rMySQL;
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using drarara;

namespace drarara.lib
{
    public class dranelor_urls_tosave_to_db_Queue
    {
        public string url = "";
        public string webid = "";


        public string lanmu_id = "";

        public string from_open_url = "";
        public string from_open_url_id = "";


        public dranelor_urls_tosave_to_db_Queue()
        {

        }




    }

    public class dranelor_same_urls_Queue
    {
        public string webid = "";
        public string from_open_url = "";
        public string from_open_url_id = "";

        /// <summary>
        /// Each instance starts with its own empty Hashtable; nothing here fixes the key or value
        /// types.
        /// </summary>
        public Hashtable same_url = new Hashtable();

        public dranelor_same_urls_Queue()
        {
        }




    }

    public class dranelor_url_hrefs_Queue
    {
        public string webid = "";
        public string from_open_url = "";
        public string from_open_url_id = "";

        public Hashtable page_url = new Hashtable();

        public dranelor_url_hrefs_Queue()
        {

        }

    }




    [Serializable]
    public class dranelor_s2 : IDbBase
    {


        DbCommand IDbBase.CreateCommand()
        {
            return new MySqlCommand();
        }

        DbConnection IDbBase.CreateConnection()
        {
            return new MySqlConnection();
        }

        DbDataAdapter IDbBase.CreateDataAdapter()
        {
            return new MySqlDataAdapter();
        }

        DbParameter IDbBase.CreateParameter()
        {
            return new MySqlParameter();
        }

        public dranelor_s2()
        {
            // Each new instance overwrites whatever provider DbHelper held before.
            DbHelper.Provider = this;
        }

        public DataTable zz_exe_Sql_table(string sqla)
        {
            return DbHelper.ExecuteTable(CommandType.Text, sqla, null);
        }




        /// <summary>
        /// Counts rows of the fully loaded result table, so a SELECT COUNT(*) query returns 1, not
        /// the counted value.
        /// </summary>
        public int zz_exe_Sql_get_count(string sqla)
        {
            return DbHelper.ExecuteTable(CommandType.Text, sqla, null).Rows.Count;
        }



        public void zz_exe_Sql_noquery(string sqla)
        {
            DbHelper.ExecuteNonQuery(CommandType.Text, sqla, null);
        }

    }

}
