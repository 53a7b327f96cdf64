/*
 * Defines a resumable task that walks database tables one row per step and removes pages and sites
 * that stop answering. One job walks fd_infopages and fetches each URL. It counts pages that come
 * back empty or with fewer than 10 links, and on the second failure in a row it deletes the page,
 * its URL and link rows, and its documents in the Lucene index. The other job walks fd_webs and
 * asks refwin whether the root page's title still fits the site; if not, and the page has more
 * than 11 links, it deletes the site's rows and index documents. Cursor fields on each task let a
 * step resume where the last one stopped, while static claim lists in resume_able_thread let
 * workers skip rows another worker took in the current pass.
 */
using System;
using System.Diagnostics;

using System.Linq;


using System.Threading;
using System.Text.RegularExpressions;
using System.IO;
using System.Data;
using System.Windows.Forms;
using Lucene.Net.Store;
using Lucene.Net.Index;
using Lucene.Net.Documents;
using drarara.lib;




namespace ALTALIX.neibu.zhanquan.lib
{
    //线程循环task的基类
    [Serializable]
    public abstract class resume_able_thread_base_class
    {
        public string mythreadname = "";
        /// <summary>
        /// Entry points that the BkExecer workers call: method for the first queue, method2 for the
        /// second. The returned string is the item state the worker acts on, and null is treated as
        /// "0".
        /// </summary>
        public abstract string main_thread_by_tick_method2();
        public abstract string main_thread_by_tick_method();

    }

    //线程工作类
    [Serializable]
    public class talneno_jiankong404page_thread_by_ticks_class : resume_able_thread_base_class
    {
        /// <summary>
        /// Counts calls of main_thread_by_tick_method_do.
        /// </summary>
        public int cur_tick = 0;
        /// <summary>
        /// Cursor of the page job: a row index into the fd_infopages result plus a step code. The
        /// step is -1 at the start of a pass, 0 to check the current row, and 4 when the row is
        /// done and the cursor should move on.
        /// </summary>
        public int cached_cur_row_index = 0;
        public int cached_cur_order_is_oked_step;
        /// <summary>
        /// add_sys_tick_task sets this to the task's index; it appears only in log and event text.
        /// </summary>
        public int cached_thread_id = 0;
      
        /// <summary>
        /// Static and shared by all tasks. Each raise is wrapped in try/catch because with no
        /// subscriber the field is null and invoking it throws NullReferenceException; an exception
        /// from a handler is swallowed the same way.
        /// </summary>
        public static event dataout_interrup dataout_interrup_event;
        /// <summary>
        /// Cursor of the site job, using the same scheme as the page job but with 99 as the done
        /// step.
        /// </summary>
        public int cached_cur_row_index2;
        public int cached_cur_order_is_oked_step2;

        /// <summary>
        /// Escapes a value for a single-quoted SQL literal by doubling backslashes first and then
        /// single quotes; null gives "". For example, a\'b becomes a\\''b.
        /// </summary>
        private static string sql_esc(string v)
        {
            if (v == null) return "";
            return v.Replace("\\", "\\\\").Replace("'", "''");
        }

        /// <summary>
        /// Collects the href and inner text of each anchor tag the regex matches, trimmed, as
        /// [href, text] pairs. At most 9998 matches are kept, because the check before each store
        /// breaks once i_count reaches 9998. The result is copied into an array of exactly i_count
        /// entries, and both callers use only its Length.
        /// </summary>
        public string[][] zzj_GetHref_and_hreftext(string HtmlCode)
        {
            string RegexCodeGetUrl = "<a[^>]+href\\s*=\\s*[\"|\\']?\\s*(?<uri>[^>\"\\']+)\\s*[\"|\\']?\\s*((\\s+[^>]+>)|(>))(?<title>[\\s\\S]*?)</a>";
            string[][] href_and_text = new string[9999][];
            int i_count = 0;
            MatchCollection m = Regex.Matches(HtmlCode, RegexCodeGetUrl, RegexOptions.IgnoreCase | RegexOptions.Multiline | RegexOptions.Compiled); foreach (Match mc in m)
            {
                if (i_count > 9997)
                    break;
                href_and_text[i_count] = new string[2];
                href_and_text[i_count][0] = mc.Groups["uri"].Value.Trim();
                href_and_text[i_count][1] = mc.Groups["title"].Value.Trim();
                i_count++;
            }
            string[][] ret_href_and_text = new string[i_count][];
            for (int i = 0; i < i_count; i++)
            {
                ret_href_and_text[i] = new string[2];
                ret_href_and_text[i][0] = href_and_text[i][0];
                ret_href_and_text[i][1] = href_and_text[i][1];
            }
            return ret_href_and_text;
        }

        /// <summary>
        /// One step of the page job. All of fd_infopages is re-queried on every step and the cursor
        /// indexes into that result, so rows added or removed between steps shift which row the
        /// index names.
        /// </summary>
        public string main_thread_by_tick_method_do()
        {
           
          
            this.cur_tick++;

            dranelor_s2 f2 = new dranelor_s2();
            DataTable d404p = f2.zz_exe_Sql_table("select id,url,count404 from fd_infopages");

            // Empty table: resets the cursor to the start of a pass and reports "redo_it" without
            // doing any work.
            if (d404p.Rows.Count == 0)
            {
                this.cached_cur_row_index = 0;
                this.cached_cur_order_is_oked_step = -1;
                return "redo_it";
            }

            int i_cur_row_index = 0;
            // Clamps when the table has shrunk. For example, a cached index of 10 with 4 rows
            // checks row 3; the step-4 branch then moves the index to 11, which is past the end,
            // so it wraps to 0.
            if (this.cached_cur_row_index > d404p.Rows.Count - 1)
                i_cur_row_index = d404p.Rows.Count - 1;
            else
                i_cur_row_index = this.cached_cur_row_index;

            // Claims the row's id. A true result means another worker already claimed it this
            // pass, so step 4 skips straight to advancing.
            if (this.chk_is_ing_ed(d404p.Rows[i_cur_row_index]["id"].ToString()))
            {
                this.cached_cur_order_is_oked_step = 4;
            }

            if (this.cached_cur_order_is_oked_step == -1)
            {
                this.cached_cur_order_is_oked_step = 0;
            }
            
            if (this.cached_cur_order_is_oked_step == 0)
            {
                string url = d404p.Rows[i_cur_row_index]["url"].ToString();
             
                GetRemoteObj getro = new GetRemoteObj() ;
                string cont_t;

                    try { talneno_jiankong404page_thread_by_ticks_class.dataout_interrup_event("[jiankong404_thread " + cached_thread_id.ToString() + "] 打开-->" + url, "machine_txtout"); }
                    catch { }
                    
                    try
                    {
                        cont_t = getro.GetRemoteHtmlCode(url);
                    }
                    catch
                    {
                        cont_t = "";
                    }

                    try { talneno_jiankong404page_thread_by_ticks_class.dataout_interrup_event("[jiankong404_thread " + cached_thread_id.ToString() + "] 打开完成-->" + url, "machine_txtout"); }
                    catch { }

                    // A failed fetch gives "", so fetch errors, empty bodies and pages with fewer
                    // than 10 links all count as a 404 hit; for example, a page with 6 links
                    // counts.
                    if (this.zzj_GetHref_and_hreftext(cont_t).Length < 10 || cont_t.Trim() == "")
                    {

                        // An unparseable count404 leaves 0.
                        int i_count404=0;
                        try
                        {

                            i_count404 = int.Parse(d404p.Rows[i_cur_row_index]["count404"].ToString());
                        }
                        catch { }

                        // Deletes only on the second failure in a row. The first failure moves
                        // count404 from 0 to 1, a success resets it to 0, and a failure with
                        // count404 at 1 or more deletes.
                        if(i_count404>=1)
                        {
                            f2.zz_exe_Sql_noquery("delete from  fd_infopages where id='" + sql_esc(d404p.Rows[i_cur_row_index]["id"].ToString()) + "'");
                       
                        
                       
                        // Link rows refer to the fd_urls id, so that id is looked up before
                        // fd_urls is deleted.
                        DataTable url_t2 = f2.zz_exe_Sql_table("select id,url from fd_urls where url='" + sql_esc(d404p.Rows[i_cur_row_index]["url"].ToString()) + "'");
                        if (url_t2.Rows.Count > 0)
                        {
                           
                            f2.zz_exe_Sql_noquery("delete from  fd_innerlinks where link_from_url_id='" + sql_esc(url_t2.Rows[0]["id"].ToString()) + "'");
                            f2.zz_exe_Sql_noquery("delete from  fd_innerlinks where ur_id='" + sql_esc(url_t2.Rows[0]["id"].ToString()) + "'");
                           
                        }

                        f2.zz_exe_Sql_noquery("delete from  fd_urls where url='" + sql_esc(d404p.Rows[i_cur_row_index]["url"].ToString()) + "'");
                       
                        try
                        {
                           
                            string TARGET_DIR = Application.StartupPath + @"\..\index\";

                            // The IndexWriter needs the index write lock, so it waits while
                            // another writer holds it.
                            Lucene.Net.Store.Directory dire2 = Lucene.Net.Store.FSDirectory.Open(TARGET_DIR);
                            while (IndexWriter.IsLocked(dire2))
                            {
                                Thread.Sleep(100);
                            }


                            // The writer opens the existing index in APPEND mode with no analyzer,
                            // which is enough for a term delete. Any failure in this block is
                            // swallowed, so the SQL deletes stand.
                            using (IndexWriter writer = new IndexWriter(dire2, new IndexWriterConfig(Lucene.Net.Util.LuceneVersion.LUCENE_48, null) { OpenMode = OpenMode.APPEND }))
                            {
                                Term dterm = new Term("id", d404p.Rows[i_cur_row_index]["id"].ToString());
                                writer.DeleteDocuments(dterm);
                            }
                        }
                        catch { }
                        }

                        // Counts every 404 hit, not only deletions; the counter is shared across
                        // tasks.
                        Interlocked.Increment(ref resume_able_thread.c404);

                        i_count404++;

                        // After a delete this UPDATE matches no row, so it has no effect.
                        f2.zz_exe_Sql_noquery("update fd_infopages set count404=" + i_count404.ToString() + " where id='" + sql_esc(d404p.Rows[i_cur_row_index]["id"].ToString()) + "'");

                        
                        try { talneno_jiankong404page_thread_by_ticks_class.dataout_interrup_event("[jiankong404_thread " + cached_thread_id.ToString() + "] ret404page-->" + url, "machine_txtout"); }
                        catch { }

                      

                    }
                    else
                    {
                        try { talneno_jiankong404page_thread_by_ticks_class.dataout_interrup_event("[jiankong404_thread " + cached_thread_id.ToString() + "] ret200page-->" + url, "machine_txtout"); }
                        catch { }
                          f2.zz_exe_Sql_noquery("update fd_infopages set count404=0 where id='" + sql_esc(d404p.Rows[i_cur_row_index]["id"].ToString()) + "'");
                    }
                   
              

                // The row is finished whether it passed, failed or was deleted, and execution
                // falls through to advance the cursor in the same step.
                this.cached_cur_order_is_oked_step = 4;
            }

            // Advances the cursor; past the last row it wraps to 0 with step -1, which the next
            // step turns into 0.
            if (this.cached_cur_order_is_oked_step == 4)

            {
                this.cached_cur_row_index++;
                if (this.cached_cur_row_index > d404p.Rows.Count - 1)
                {
                    this.cached_cur_row_index = 0;
                    this.cached_cur_order_is_oked_step = -1;
                }
                else
                {
                    this.cached_cur_order_is_oked_step = 0;
                }

            }

            lock (resume_able_thread.lockHelper)
            {
                // Regex.Split on ",," yields one part per claimed id; for example, ",5,,7,,9,"
                // gives three parts. Once the claims reach the row count the list is cleared, so
                // every row can be claimed again.
                if (Regex.Split(resume_able_thread.cached_ing_id_list, ",,").Length >= d404p.Rows.Count)
                {
                    resume_able_thread.cached_ing_id_list = "";
                }

            }

            Thread.Sleep(2);
            return "redo_it";

        }

        /// <summary>
        /// Same claim check as chk_is_ing_ed, but on the site list and guarded by lockHelper2.
        /// </summary>
        public bool chk_is_ing_ed2(string id)
        {

            Thread.Sleep(1);
            lock (resume_able_thread.lockHelper2)
            {
                if (resume_able_thread.cached_ing_id_list2.IndexOf("," + id + ",") != -1)
                {
                    return true;
                }
                else
                {
                    resume_able_thread.cached_ing_id_list2 = resume_able_thread.cached_ing_id_list2 + "," + id + ",";
                }

            }

            return false;


        }

        /// <summary>
        /// Returns true if the id is already in the shared claim list; otherwise appends it as
        /// ",id," and returns false, so the first caller in a pass wins the row. The surrounding
        /// commas keep ",1," from matching inside ",12,".
        /// </summary>
        public bool chk_is_ing_ed(string id)
        {

            Thread.Sleep(1);
            lock (resume_able_thread.lockHelper)
            {
                if (resume_able_thread.cached_ing_id_list.IndexOf("," + id + ",") != -1)
                {
                    return true;
                }
                else
                {
                    resume_able_thread.cached_ing_id_list = resume_able_thread.cached_ing_id_list + "," + id + ",";
                }

            }

            return false;


        }
        //页面监控

        public string main_thread_by_tick_method_seo_do()
        {

            // One step of the site job, over fd_webs rows with is_needed_webtype_list 1 and
            // is_jingqu_or_mohu 0. It keeps its own cursor and claim list, separate from the page
            // job's.
            dranelor_s2 f2 = new dranelor_s2();
            DataTable dwebs = f2.zz_exe_Sql_table("select id,rooturl,lanmu_id from  fd_webs where is_needed_webtype_list=1 and is_jingqu_or_mohu=0 ");

            if (dwebs.Rows.Count == 0)
            {
                this.cached_cur_row_index2 = 0;
                this.cached_cur_order_is_oked_step2 = -1;
                return "redo_it";
            }

            int i_cur_row_index = 0;
            if (this.cached_cur_row_index2 > dwebs.Rows.Count - 1)
                i_cur_row_index = dwebs.Rows.Count - 1;
            else
                i_cur_row_index = this.cached_cur_row_index2;

            // Claimed by another worker: step 99 skips straight to advancing.
            if (this.chk_is_ing_ed2(dwebs.Rows[i_cur_row_index]["id"].ToString()))
            {
                this.cached_cur_order_is_oked_step2 = 99;
            }

            if (this.cached_cur_order_is_oked_step2 == -1)
            {
                this.cached_cur_order_is_oked_step2 = 0;
            }

            if (this.cached_cur_order_is_oked_step2 == 0)
            {
                string url = "http://" + dwebs.Rows[i_cur_row_index]["rooturl"].ToString();
              
                GetRemoteObj getro = new GetRemoteObj();
                string cont_t;

                    try { talneno_jiankong404page_thread_by_ticks_class.dataout_interrup_event("[jiankonggaiban_thread " + cached_thread_id.ToString() + "] 打开-->" + url, "machine_txtout"); }
                    catch { }

                    try
                    {
                        cont_t = getro.GetRemoteHtmlCode(url);
                    }
                    catch
                    {
                        cont_t = "";
                    }

                    try { talneno_jiankong404page_thread_by_ticks_class.dataout_interrup_event("[jiankonggaiban_thread " + cached_thread_id.ToString() + "] 打开完成-->" + url, "machine_txtout"); }
                    catch { }

                    // With a null or empty title nothing is decided and the row just advances.
                    string t2 = getro.t2_get_title(cont_t);
                    int is_mubiaozhan = 1;

                    if (t2 != null && t2 != "")
                    {
                        try
                        {
                            // lockHelper3 lets only one worker at a time run the refwin check, and
                            // the same lock guards the index delete below.
                            lock (resume_able_thread.lockHelper3)
                            {

                                // Any exception keeps 1, so the site is not purged, and shows a
                                // message box. The box blocks this worker thread until it is closed.
                                is_mubiaozhan = resume_able_thread.refwin.dranelor_panduan_is_mohu_mubiao_zhan(t2, dwebs.Rows[i_cur_row_index]["lanmu_id"].ToString(), url);

                            }

                        }
                        catch (Exception ea)
                        {
                            is_mubiaozhan = 1;
                            MessageBox.Show(ea.Message+ea.StackTrace);
                        }

                        // A value of 1 means the site is still the target and is only logged. Any
                        // other value purges the site, but only when the root page has more than
                        // 11 links, so a page with 11 or fewer leaves the site untouched this
                        // pass.
                        if (is_mubiaozhan == 1)
                        {
                            try
                            {

                                talneno_jiankong404page_thread_by_ticks_class.dataout_interrup_event("[jiankonggaiban_thread " + cached_thread_id.ToString() + "] 未改版-->" + url, "machine_txtout");
                            }
                            catch { }
                           
                        }
                        else if (this.zzj_GetHref_and_hreftext(cont_t).Length > 11)
                        {

                            try
                            {

                                talneno_jiankong404page_thread_by_ticks_class.dataout_interrup_event("[jiankonggaiban_thread " + cached_thread_id.ToString() + "] 已改版-->" + url, "machine_txtout");
                            }
                            catch { }
                            Interlocked.Increment(ref resume_able_thread.cgaiban);

                            // Child rows keyed by webid are deleted first, then the site row
                            // itself.
                            f2.zz_exe_Sql_noquery("delete from  fd_infopages where webid='" + sql_esc(dwebs.Rows[i_cur_row_index]["id"].ToString()) + "'");
                            f2.zz_exe_Sql_noquery("delete from  fd_urls where webid='" + sql_esc(dwebs.Rows[i_cur_row_index]["id"].ToString()) + "'");
                            f2.zz_exe_Sql_noquery("delete from  fd_webs where id='" + sql_esc(dwebs.Rows[i_cur_row_index]["id"].ToString()) + "'");

                            try
                            {
                                // Here the index delete runs under lockHelper3 as well as behind
                                // the IsLocked wait, while the page job relies on the wait alone.
                                lock (resume_able_thread.lockHelper3)
                                {
                                    string TARGET_DIR = Application.StartupPath + @"\..\index\";
                                    Lucene.Net.Store.Directory dire2 = Lucene.Net.Store.FSDirectory.Open(TARGET_DIR);
                                    while (IndexWriter.IsLocked(dire2))
                                    {
                                        Thread.Sleep(100);
                                    }
                                    using (IndexWriter writer = new IndexWriter(dire2, new IndexWriterConfig(Lucene.Net.Util.LuceneVersion.LUCENE_48, null) { OpenMode = OpenMode.APPEND }))
                                    {
                                        Term dterm = new Term("webid", dwebs.Rows[i_cur_row_index]["id"].ToString());
                                        writer.DeleteDocuments(dterm);
                                    }
                                }
                            }
                            catch { }

                        }

                    }
                
                this.cached_cur_order_is_oked_step2 = 99;
            }

            if (this.cached_cur_order_is_oked_step2 == 99)

            {
                this.cached_cur_row_index2++;
                if (this.cached_cur_row_index2 > dwebs.Rows.Count - 1)
                {
                    this.cached_cur_row_index2 = 0;
                    this.cached_cur_order_is_oked_step2 = -1;
                }
                else
                {
                    this.cached_cur_order_is_oked_step2 = 0;
                }

            }


            lock (resume_able_thread.lockHelper2)
            {
                // Same reset rule as the page job's claim list, checked against the site row
                // count.
                if (Regex.Split(resume_able_thread.cached_ing_id_list2, ",,").Length >= dwebs.Rows.Count)
                {
                    resume_able_thread.cached_ing_id_list2 = "";
                }

            }

            Thread.Sleep(2);
            return "redo_it";

        }






        /// <summary>
        /// Runs one site step per call. An exception is logged and the row index is moved forward,
        /// so the failing row is passed over next time. The method returns "redo_it" on every path,
        /// so the worker saves the item and finishes it with success.
        /// </summary>
        public override string main_thread_by_tick_method2()
        {

            try
            {
                this.main_thread_by_tick_method_seo_do();


                Thread.Sleep(2);
            }
            catch (System.Exception ex)
            {
                ExecItem.wtlog("jiankong_class error:" + ex.Message + ex.StackTrace);
                this.cached_cur_row_index2++;

            }

            return "redo_it";

        }

        /// <summary>
        /// Number of page steps per call of main_thread_by_tick_method, tuned between 2 and 30 by
        /// how long each batch takes.
        /// </summary>
        public int per_do_ticks_num = 3;
        /// <summary>
        /// Longest batch time seen, in ms; count_time_calc holds the number of batches since it was
        /// last set.
        /// </summary>
        public long cached_max_exe_time = 0;
        public int count_time_calc = 0;
       
        /// <summary>
        /// Runs per_do_ticks_num page steps as one batch, skipping past any row whose step throws.
        /// It then tunes the batch size and logs any new maximum time.
        /// </summary>
        public override string main_thread_by_tick_method()
        {

            Stopwatch sw = new Stopwatch();
            sw.Start();

           for(int i=0;i<per_do_ticks_num;i++)
            {

                try
                {
                    this.main_thread_by_tick_method_do();


                    Thread.Sleep(2);
                }
                catch (System.Exception ex)
                {
                    ExecItem.wtlog("jiankong_class error:" + ex.Message + ex.StackTrace);
                    this.cached_cur_row_index++;

                }
            }
           
            sw.Stop();


            // Uses whole seconds, so a batch must take at least 21000 ms to shrink. For example, 3
            // steps taking 5 s raise per_do_ticks_num to 4, while 25 s lower it to 2, where it
            // stays on later slow batches.
            if (sw.ElapsedMilliseconds / 1000 > 20)
            {

                if (this.per_do_ticks_num > 2)
                {
                    this.per_do_ticks_num--;
                }

            }
            else
            {
                if (this.per_do_ticks_num < 30)
                {
                    this.per_do_ticks_num++;
                }

            }

            // A new maximum is logged and the count restarts. After 11 batches in a row without
            // one, the maximum drops to 0 so the next batch logs again.
            if (sw.ElapsedMilliseconds > cached_max_exe_time)
            {
               this.count_time_calc=0;

                cached_max_exe_time = sw.ElapsedMilliseconds;
                ExecItem.wtlog("[talneno_jiankong_thread " + cached_thread_id.ToString() + "]:" + (sw.ElapsedMilliseconds / 1000).ToString() + "s times used");
            }
            else
            {
                
                count_time_calc++;
                if (count_time_calc > 10)
                {
                    cached_max_exe_time = 0;
                }
            }

            return "redo_it";
        }



    }


    /// <summary>
    /// Holds the task setup and the statics shared by all task instances.
    /// </summary>
    public class resume_able_thread
    {

        //增加计划任务的方法
        public static void add_sys_tick_task(int tnum, int seo_tnum3)
        {
            // The slot count and flags are set before BkExecManager.Execer is read below. If that
            // read is the first use of BkExecManager, its timer starts only after the flag arrays
            // exist.
            BkExecer.tnum = tnum;
            BkExecer.init_DoBkExec();

            // Creates one page-job task per slot, numbered 0 to tnum-1; each is passed to the
            // ExecItem constructor and the instance is not kept here.
            talneno_jiankong404page_thread_by_ticks_class[] jiankong404_tasks = new talneno_jiankong404page_thread_by_ticks_class[tnum];

            for (int i = 0; i <= tnum - 1; i++)
            {
                jiankong404_tasks[i] = new talneno_jiankong404page_thread_by_ticks_class();
                jiankong404_tasks[i].cached_thread_id = i;
                jiankong404_tasks[i].mythreadname = "jiankong404_thread_" + i.ToString();
                new ExecItem(jiankong404_tasks[i], "_1", null, "jiankong404_thread_" + i.ToString(), "", false, 0);
            }

            //页面检测task
            int cached_tn_gaiban = tnum - 2;
            // The site-job count is tnum-2 clamped to 1..8: tnum 0 or 3 gives 1, tnum 5 gives 3,
            // and tnum 12 gives 8.
            if (cached_tn_gaiban < 1) cached_tn_gaiban = 1;
            if (cached_tn_gaiban > 8) cached_tn_gaiban = 8;
            talneno_jiankong404page_thread_by_ticks_class[] gaiban_tasks = new talneno_jiankong404page_thread_by_ticks_class[cached_tn_gaiban];

            for (int j = 0; j <= cached_tn_gaiban - 1; j++)
            {
                gaiban_tasks[j] = new talneno_jiankong404page_thread_by_ticks_class();
                gaiban_tasks[j].cached_thread_id = j;
                // Site tasks reuse the "jiankong404_thread_" names and ids from 0, so their log
                // lines share names with the page tasks of the same index.
                gaiban_tasks[j].mythreadname = "jiankong404_thread_" + j.ToString();
                new ExecItem(gaiban_tasks[j], "_1", null, "jiankong404_thread_" + j.ToString(), "", false, 1);
            }







            // Reading Execer runs BkExecManager's static constructor if it has not run yet, which
            // loads both queues from DataPath and starts the timer.
            BkExecManager.Execer.dothread();

        }

        /// <summary>
        /// Must be set before site steps run, since the site job calls it for every page with a
        /// title. If it is null, each call throws and the site is kept.
        /// </summary>
        public static zalletix.Form1 refwin = null;
        /// <summary>
        /// Claimed page ids, stored as ",id," entries and guarded by lockHelper.
        /// </summary>
        public static  string cached_ing_id_list = "";
        /// <summary>
        /// Counts of 404 hits and purged sites, updated with Interlocked.
        /// </summary>
        public static  int c404 = 0;
        public static int cgaiban = 0;
        public static object lockHelper = new object();
        public static string cached_ing_id_list2 = "";
        /// <summary>
        /// Guards cached_ing_id_list2.
        /// </summary>
        public static object lockHelper2 = new object();
        /// <summary>
        /// Serializes the refwin title check and the site index deletes.
        /// </summary>
        public static object lockHelper3 = new object();
     
    
    }

    /// <summary>
    /// A minimal task: method counts and logs ticks, method2 does nothing, and both return
    /// "redo_it".
    /// </summary>
    [Serializable]
    public class resume_able_thread_tick_show : resume_able_thread_base_class
    {
        public int cur_tick = 0;


        public override string main_thread_by_tick_method()
        {


            this.cur_tick++;
            ExecItem.wtlog("cur_tick: " + this.cur_tick.ToString() + " ");


            return "redo_it";

        }

        public override string main_thread_by_tick_method2()
        {

            return "redo_it";

        }

    }

   
}
