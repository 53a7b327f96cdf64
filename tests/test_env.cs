/*
 * Supplies the shared fixtures for the job tests: a local HTTP server with two fixed pages, SQL
 * helpers over DbHelper and dranelor_s2, and helpers that rebuild and count documents in the
 * index. The assembly attribute runs the tests one at a time, because the jobs keep their state in
 * statics.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Windows.Forms;
using drarara.lib;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Search;
using Lucene.Net.Util;
using rMySQL;
using Xunit;

// The jobs share statics (the timer, dranelor_isruning, refwin, the claimed-id lists).
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace drarara_tests
{
    /// <summary>
    /// Pages served on 127.0.0.1, the test database (App.config) and the index the workers find
    /// at Application.StartupPath\..\index\.
    /// </summary>
    static class test_env
    {
        /// <summary>
        /// Both listener and host stay null until the first call to url starts the server.
        /// </summary>
        static HttpListener listener;
        public static string host;

        /// <summary>
        /// /good fits is_ff_web_title and /gaiban does not; both have 12 links. Any other path is a 404.
        /// </summary>
        public static string url(string path)
        {
            if (listener == null)
            {
                // Port 0 asks the system for a free port. The port is read, its socket is closed
                // and the port is then given to the HttpListener.
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                host = "127.0.0.1:" + ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                listener = new HttpListener();
                listener.Prefixes.Add("http://" + host + "/");
                listener.Start();
                // A background thread, so the endless loop does not keep the test process alive.
                new Thread(serve) { IsBackground = true }.Start();
            }
            return "http://" + host + "/" + path;
        }

        static void serve()
        {
            // Built once and shared by both pages: links /p1 to /p12, each of which this server
            // answers with 404.
            string links = string.Concat(Enumerable.Range(1, 12).Select(i => "<a href=\"/p" + i + "\">链接" + i + "</a>"));
            while (true)
            {
                HttpListenerContext c = listener.GetContext();
                string path = c.Request.Url.AbsolutePath;
                // Only /good and /gaiban have titles, and a null title sends every other path down
                // the 404 branch.
                string title = path == "/good" ? "好房二手房网" : path == "/gaiban" ? "某某论坛" : null;
                if (title == null)
                {
                    c.Response.StatusCode = 404;
                    c.Response.Close();
                    continue;
                }
                c.Response.ContentType = "text/html; charset=utf-8";
                // Close with the body writes the bytes and ends the response; false makes it wait
                // instead of returning early.
                c.Response.Close(Encoding.UTF8.GetBytes("<html><head><title>" + title + "</title></head><body>" + links + "</body></html>"), false);
            }
        }

        /// <summary>
        /// Runs the SQL with values as @p0, @p1, ...
        /// </summary>
        public static void sql(string text, params object[] values)
        {
            IDbBase db = new dranelor_s2();
            // The index of each value names it, so the first value is @p0 and the second @p1.
            DbParameter[] ps = values.Select((v, i) =>
            {
                DbParameter p = db.CreateParameter();
                p.ParameterName = "@p" + i;
                p.Value = v;
                return p;
            }).ToArray();
            // The statement itself runs through DbHelper.Provider, which must already be set.
            DbHelper.ExecuteNonQuery(CommandType.Text, text, ps);
        }

        /// <summary>
        /// The rows as "a,b|c,d".
        /// </summary>
        public static string rows(string text)
        {
            DataTable t = new dranelor_s2().zz_exe_Sql_table(text);
            // For example, rows (1,1) and (2,1) give "1,1|2,1", and no rows give an empty string.
            return string.Join("|", t.Rows.Cast<DataRow>().Select(r => string.Join(",", r.ItemArray)));
        }

        public static void reset_tables()
        {
            // Each table is emptied with its own delete, in this order.
            foreach (string table in new[] { "fd_infopages", "fd_urls", "fd_innerlinks", "fd_webs", "fd_lanmu" })
            {
                sql("delete from " + table);
            }
        }

        public static Lucene.Net.Store.Directory index_dir()
        {
            // The path is relative to the test host's startup folder.
            return Lucene.Net.Store.FSDirectory.Open(Application.StartupPath + @"\..\index\");
        }

        /// <summary>
        /// A new index with one document for each value of the field.
        /// </summary>
        public static void make_index(string field, params string[] values)
        {
            // OpenMode.CREATE replaces any existing index. A null analyzer works here because
            // StringField values are not analyzed.
            using (IndexWriter w = new IndexWriter(index_dir(), new IndexWriterConfig(LuceneVersion.LUCENE_48, null) { OpenMode = OpenMode.CREATE }))
            {
                foreach (string v in values)
                {
                    w.AddDocument(new Document { new StringField(field, v, Field.Store.YES) });
                }
            }
        }

        public static int index_hits(string field, string value)
        {
            using (DirectoryReader r = DirectoryReader.Open(index_dir()))
            {
                // TotalHits counts every match, even though only one result is asked for.
                return new IndexSearcher(r).Search(new TermQuery(new Term(field, value)), 1).TotalHits;
            }
        }
    }
}
