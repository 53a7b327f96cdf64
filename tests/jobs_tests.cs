/*
 * Runs the monitor workers end to end against the database, the local pages and the index that
 * test_env sets up. The first test drives the dead-page pass, the second the revised-site pass.
 * The third checks that add_sys_tick_task saves worker files under BkItem and that the background
 * executer runs them only while Form1.dranelor_isruning is 1.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ALTALIX.neibu.zhanquan.lib;
using Lucene.Net.Documents;
using Lucene.Net.Index;
using Lucene.Net.Util;
using Xunit;
using zalletix;

namespace drarara_tests
{
    public class jobs_tests
    {
        [Fact]
        public void dead_page_goes_on_its_second_miss_and_a_good_page_resets()
        {
            test_env.reset_tables();
            // Page 1 is at a 404 path and has no misses yet. Page 2 is at /good and already has
            // one miss.
            test_env.sql("insert into fd_infopages (id,webid,url,count404) values (1,1,@p0,0),(2,1,@p1,1)", test_env.url("dead"), test_env.url("good"));
            test_env.sql("insert into fd_urls (id,webid,url) values (10,1,@p0),(11,1,@p1)", test_env.url("dead"), test_env.url("good"));
            // Two links touch url 10, one from each side. The check at the end leaves only
            // (11,12), so both are removed.
            test_env.sql("insert into fd_innerlinks (link_from_url_id,ur_id) values (10,11),(11,10),(11,12)");
            test_env.make_index("id", "1", "2");
            // Cleared so that ids claimed in an earlier test do not hide these pages.
            resume_able_thread.cached_ing_id_list = "";
            talneno_jiankong404page_thread_by_ticks_class worker = new talneno_jiankong404page_thread_by_ticks_class();

            worker.main_thread_by_tick_method_do();
            Assert.Equal("1,1|2,1", test_env.rows("select id,count404 from fd_infopages order by id"));

            // Another writer holds the index for a second: the worker waits for it, and both changes stay.
            IndexWriter held = new IndexWriter(test_env.index_dir(), new IndexWriterConfig(LuceneVersion.LUCENE_48, null) { OpenMode = OpenMode.APPEND });
            // The writer keeps the index's write lock until the thread disposes it a second later.
            // Disposing commits document id 3, which the last assertion expects to find beside the
            // worker's deletion.
            held.AddDocument(new Document { new StringField("id", "3", Field.Store.YES) });
            new Thread(() => { Thread.Sleep(1000); held.Dispose(); }).Start();
            worker.main_thread_by_tick_method();
            // Page 1, on its second miss, is gone with its fd_urls row, its links and its index
            // document. Page 2's count is back to 0.
            Assert.Equal("2,0", test_env.rows("select id,count404 from fd_infopages"));
            Assert.Equal("11", test_env.rows("select id from fd_urls"));
            Assert.Equal("11,12", test_env.rows("select link_from_url_id,ur_id from fd_innerlinks"));
            Assert.Equal(0, test_env.index_hits("id", "1"));
            Assert.Equal(1, test_env.index_hits("id", "2"));
            Assert.Equal(1, test_env.index_hits("id", "3"));
        }

        [Fact]
        public void revised_site_goes_with_its_pages_and_a_fitting_site_stays()
        {
            test_env.reset_tables();
            // Called only to start the listener, so test_env.host is set before the next lines use
            // it.
            test_env.url("");
            test_env.sql("insert into fd_lanmu (id,panduan_method) values (1,'is_ff_web_title')");
            // Site 3's 栏目 has no fd_lanmu row: the rule fails, shows a message box, and the site stays.
            test_env.sql("insert into fd_webs (id,rooturl,lanmu_id,is_needed_webtype_list,is_jingqu_or_mohu) values (1,@p0,1,1,0),(2,@p1,1,1,0),(3,@p1,2,1,0)", test_env.host + "/good", test_env.host + "/gaiban");
            test_env.sql("insert into fd_infopages (id,webid,url) values (1,1,'a'),(2,2,'b')");
            test_env.sql("insert into fd_urls (id,webid,url) values (1,1,'a'),(2,2,'b')");
            test_env.make_index("webid", "1", "2");
            resume_able_thread.cached_ing_id_list2 = "";
            // The counter is static and survives earlier tests, so only the change is checked.
            int cgaiban = resume_able_thread.cgaiban;
            talneno_jiankong404page_thread_by_ticks_class worker = new talneno_jiankong404page_thread_by_ticks_class();

            // The constructor sets resume_able_thread.refwin to this form, and disposing it at the
            // end of the block ends that window.
            using (new Form1())
            {
                worker.main_thread_by_tick_method2();
                worker.main_thread_by_tick_method2();
                new Thread(() =>
                {
                    while (Application.OpenForms.Count == 0) Thread.Sleep(100);
                    // Form1 is never shown, so it is not in Application.OpenForms. The first form
                    // that opens during the last pass is taken and closed on its own thread
                    // through Invoke, which lets the blocked call return.
                    Form box = Application.OpenForms[0];
                    box.Invoke(new Action(box.Close));
                }) { IsBackground = true }.Start();
                worker.main_thread_by_tick_method2();
            }

            // Exactly one site was counted as revised.
            Assert.Equal(cgaiban + 1, resume_able_thread.cgaiban);
            Assert.Equal("1|3", test_env.rows("select id from fd_webs order by id"));
            Assert.Equal("1", test_env.rows("select id from fd_infopages"));
            Assert.Equal("1", test_env.rows("select id from fd_urls"));
            Assert.Equal(1, test_env.index_hits("webid", "1"));
            Assert.Equal(0, test_env.index_hits("webid", "2"));
        }

        /// <summary>
        /// Polls every 200 ms and fails the test once 60 seconds have passed.
        /// </summary>
        static void wait_for(Func<bool> done)
        {
            Stopwatch sw = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(sw.Elapsed.TotalSeconds < 60, "timed out");
                Thread.Sleep(200);
            }
        }

        static int queue_count(string field)
        {
            // Reads a private Queue<ExecItem> field of BkExecManager.Execer by reflection. The
            // field name must match exactly, or GetField returns null and the call throws.
            return ((Queue<ExecItem>)typeof(BkExecer).GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(BkExecManager.Execer)).Count;
        }

        [Fact]
        public void task_manager_saves_its_workers_and_runs_them_while_running()
        {
            test_env.reset_tables();
            test_env.sql("insert into fd_infopages (id,webid,url) values (1,1,@p0)", test_env.url("dead"));
            string dir = AppDomain.CurrentDomain.BaseDirectory + "BkItem/";
            Directory.CreateDirectory(dir);
            // Only files written by this test are left in BkItem.
            Array.ForEach(Directory.GetFiles(dir), File.Delete);
            resume_able_thread.cached_ing_id_list = "";
            // Keeps the newly added tasks idle until the saved files have been checked.
            Form1.dranelor_isruning = 0;

            resume_able_thread.add_sys_tick_task(2, 2);
            // The expected name joins runtime_dat_, the worker name, an underscore and the id
            // suffix _1.
            string saved = dir + "runtime_dat_jiankong404_thread_0__1.bin";
            string saved_seo = dir + "runtime_dat_jiankong404_thread_0__1.seo.bin";
            Assert.True(File.Exists(saved) && File.Exists(saved_seo));
            // Files that cannot be read are passed over.
            File.WriteAllText(dir + "bad.bin", "");
            // Empty files stand for unreadable saved items.
            File.WriteAllText(dir + "bad.seo.bin", "");

            Form1.dranelor_isruning = 1;
            // The page is at a 404 path, so it is deleted only after two misses.
            wait_for(() => test_env.rows("select id from fd_infopages") == "");
            Form1.dranelor_isruning = 0;
            // Waits until no slot in either doing array is 1, that is, until no worker is busy.
            wait_for(() => Array.IndexOf(BkExecer.doing, 1) == -1 && Array.IndexOf(BkExecer.doing2, 1) == -1);
            // Both saved files are still there once the run has stopped.
            Assert.True(File.Exists(saved) && File.Exists(saved_seo));
            // With two workers a queue, each saved item is queued no more than once.
            Assert.True(queue_count("m_BkExecItemList") <= 2 && queue_count("m_BkExecItemList2") <= 1);

            ExecItem item = new ExecItem(new resume_able_thread_tick_show { mythreadname = "tick" }, "_1", new object[0], "tick", "", true, 0);
            // With redo_it the item's file is written and kept, and with del_me it is deleted.
            item.FinishBkExec(true, "redo_it");
            Assert.True(File.Exists(dir + "runtime_dat_tick__1.bin"));
            item.FinishBkExec(true, "del_me");
            Assert.False(File.Exists(dir + "runtime_dat_tick__1.bin"));
        }
    }
}
