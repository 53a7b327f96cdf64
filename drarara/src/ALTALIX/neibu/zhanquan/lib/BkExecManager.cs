/*
 * Runs queued background items on a timer, with a fixed pool of worker slots for each of two
 * queues. BkExecManager's static constructor builds one BkExecer, which loads both queues from the
 * files in DataPath, and then starts a timer that calls DoBkExec after one second and every three
 * seconds after that. Each tick starts a thread for every idle slot of each queue. A worker
 * dequeues items under the shared lock, runs the item's entry point for that queue, and reports
 * the returned state string through the item. When a queue drains, the last busy worker of that
 * queue reloads it from disk, so the items cycle. BkExecer.tnum and init_DoBkExec set the slot
 * count and the flags that each tick reads.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.IO;
using System.Windows.Forms;

namespace ALTALIX.neibu.zhanquan.lib
{

    /// <summary>
    /// 计划任务管理器类
    /// </summary>
    public class BkExecManager
    {

        private static TimerCallback timerDelegate;
        /// <summary>
        /// Holding the timer in a static field keeps it reachable, since an unreferenced
        /// System.Threading.Timer can be collected and stop firing.
        /// </summary>
        private static System.Threading.Timer stateTimer;
        private static BkExecer m_Execer;

        /// <summary>
        /// 取得计划任务执行对象
        /// </summary>
        public static BkExecer Execer
        {
            get { return m_Execer; }
        }


        public static string DataPath = AppDomain.CurrentDomain.BaseDirectory + "BkItem/";

        public static string BkManager = "ALTALIX_AI_THD";

        /// <summary>
        /// 设置后台任务数据缓冲区大小
        /// </summary>
        public static int BkBufSize = 100;

        /// <summary>
        /// Period in milliseconds between timer callbacks after the first one, which comes at 1000
        /// ms.
        /// </summary>
        static int Interval = 3000;

        /// <summary>
        /// Runs once, on the first use of BkExecManager; in add_sys_tick_task that is the read of
        /// Execer. Constructing BkExecer reads DataPath with Directory.GetFiles, which throws if
        /// the folder is missing, and an exception here surfaces as TypeInitializationException on
        /// every later use of the type. The timer is created last, after the queues are loaded.
        /// </summary>
        static BkExecManager()
        {
            DataPath = AppDomain.CurrentDomain.BaseDirectory + "BkItem/";
            m_Execer = new BkExecer();

            //初始计时器回调
            timerDelegate = new TimerCallback(m_Execer.DoBkExec);
            // Timer callbacks run on thread-pool threads and do not wait for an earlier tick to
            // finish; DoBkExec takes lockHelper, so overlapping ticks dispatch one at a time.
            stateTimer = new System.Threading.Timer(timerDelegate, null, 1000, Interval);//启动第一次间隔是1000毫秒，之后为每3秒一次
        }

        private static void BkExecQuit()
        {
            // Disposing stops further DoBkExec callbacks; worker threads already started keep
            // running until their loops exit.
            stateTimer.Dispose();

        }

    }



    /// <summary>
    /// 计划任务执行类，用于执行后台线程任务的，使用list模型
    /// </summary>
    public class BkExecer
    {


        /// <summary>
        /// Static, so the two queues, the reloads and the dispatch in DoBkExec share one lock
        /// across all BkExecer instances.
        /// </summary>
        public static object lockHelper = new object();


        /// <summary>
        /// Items whose path has no ".seo"; workers run them through main_thread_by_tick_method.
        /// </summary>
        private Queue<ExecItem> m_BkExecItemList;

        /// <summary>
        /// Items loaded from ".seo" files; workers run them through main_thread_by_tick_method2.
        /// </summary>
        private Queue<ExecItem> m_BkExecItemList2;

        public static bool m_IsBusy = false;

        /// <summary>
        /// 是否繁忙
        /// </summary>
        public static bool IsBusy
        {
            get { return m_IsBusy; }
        }


        /// <summary>
        /// BkExecManageBack构造函数
        /// </summary>
        public BkExecer()
        {

            // BkBufSize is only the initial capacity; the Queue grows past it as items are added.
            m_BkExecItemList = new Queue<ExecItem>(BkExecManager.BkBufSize);
            this.InitData();

            m_BkExecItemList2 = new Queue<ExecItem>(BkExecManager.BkBufSize);
            this.InitData2();

        }


        /// <summary>
        /// Fills the first queue from DataPath. It skips paths that contain the error state name or
        /// ".seo", and marks each loaded item with is_seo 0. Both tests run on the full path that
        /// GetFiles returns, not on the bare file name. The files are re-read on every call, so
        /// each reload enqueues one item per matching file that GetObject can read.
        /// </summary>
        private void InitData()
        {
            lock (lockHelper)
            {
                //读取所有数据到列队
                string[] fileList = Directory.GetFiles(BkExecManager.DataPath);

                foreach (string str in fileList)
                {
                    if (!str.Contains(BKExecItemState.出错.ToString()))
                    {
                        if (str.IndexOf(".seo") == -1)
                        {
                            ExecItem execItem = ExecItem.GetObject(str);
                            // GetObject gives null for a file it cannot read; that file is passed over.
                            if (execItem == null) continue;
                            execItem.is_seo = 0;
                            m_BkExecItemList.Enqueue(execItem);
                        }
                    }
                }
            }

        }


        /// <summary>
        /// Mirror of InitData for paths containing ".seo": these items go into the second queue
        /// with is_seo set to 1.
        /// </summary>
        private void InitData2()
        {
            lock (lockHelper)
            {
                //读取所有数据到列队
                string[] fileList = Directory.GetFiles(BkExecManager.DataPath);

                foreach (string str in fileList)
                {
                    if (!str.Contains(BKExecItemState.出错.ToString()))
                    {
                        if (str.IndexOf(".seo") != -1)
                        {
                            ExecItem execItem = ExecItem.GetObject(str);
                            // GetObject gives null for a file it cannot read; that file is passed over.
                            if (execItem == null) continue;
                            execItem.is_seo = 1;
                            m_BkExecItemList2.Enqueue(execItem);
                        }
                    }
                }
            }

        }
        /// <summary>
        /// 增加一个执行项（任务）
        /// </summary>
        /// <param name="ei"></param>
        public void AddBkExecItem(ExecItem ei)
        {
            // The same item object goes into both queues, so both kinds of worker will run it, one
            // through each entry point.
            lock (lockHelper)
            {
                m_BkExecItemList.Enqueue(ei);
                m_BkExecItemList2.Enqueue(ei);
            }
        }

        public void dothread()
        {

            
        }
        /// <summary>
        /// One flag per worker slot of the first queue: 0 means idle, 1 means a worker is running.
        /// The array is sized by tnum in init_DoBkExec; doing2 does the same for the second queue.
        /// </summary>
        public static int[] doing=null; 
        /// <summary>
        /// Slot count for each queue; add_sys_tick_task sets it before calling init_DoBkExec.
        /// </summary>
        public static int tnum = 0;
        public static int[] doing2 = null;
        /// <summary>
        /// Rebuilds both flag arrays at length tnum, all zero; for example, tnum 4 gives {0,0,0,0}
        /// twice. DoBkExec indexes up to tnum-1, so tnum must not be raised without calling this
        /// again.
        /// </summary>
        public static void init_DoBkExec()
        {
            doing = new int[tnum];
            for (int i = 0; i < tnum; i++)
            {
                doing[i] =0;
            }

            doing2 = new int[tnum];
            for (int i = 0; i < tnum; i++)
            {
                doing2[i] = 0;
            }
        }

        /// <summary>
        /// 执行计划任务（线程执行处）
        /// </summary>
        /// <param name="Msg"></param>
        public void DoBkExec(object Msg)
        {
            // Because the threads are started while lockHelper is held, a worker blocks at its
            // first Dequeue until this dispatch ends.
            lock (lockHelper)
            {

                //增加活动线程
                Thread[] threadgroup = new Thread[tnum];
                // A thread is started only for a slot whose flag is 0, and the slot index is
                // passed as the thread argument. The worker sets its own flag, and its opening
                // check returns if the flag is already 1.
                for (int i = 0; i < tnum; i++)
                {
                    if (doing[i] == 0 && zalletix.Form1.dranelor_isruning == 1)
                    {
                        threadgroup[i] = new Thread(new ParameterizedThreadStart(DoBkExec_do));
                        threadgroup[i].Start(i);

                    }
                }

                Thread[] threadgroup2 = new Thread[tnum];
                for (int i = 0; i < tnum; i++)
                {
                    if (doing2[i] == 0 && zalletix.Form1.dranelor_isruning == 1)
                    {
                        threadgroup2[i] = new Thread(new ParameterizedThreadStart(DoBkExec_do2));
                        threadgroup2[i].Start(i);

                    }
                }


            }
        }

      



        //监控网站模块
        public void DoBkExec_do2(object Msg)
        {

            try
            {


                // DoBkExec passes the slot index as a boxed int, and parsing its text gives the
                // index back.
                int athinx = int.Parse(Msg.ToString());

                // Returns without touching the flag when the slot is already taken or the run flag
                // is off.
                if (doing2[athinx] == 1 || zalletix.Form1.dranelor_isruning == 0) return;

                doing2[athinx]=1;

                // Count is read outside the lock, so another worker may empty the queue first. The
                // Dequeue below then throws, and this worker clears its flag and leaves, skipping
                // the reload step.
                while (m_BkExecItemList2.Count > 0 && zalletix.Form1.dranelor_isruning == 1)
                {
                    ExecItem ei;
                    lock (lockHelper)
                    {
                        try
                        {
                            ei = m_BkExecItemList2.Dequeue();
                        }
                        catch
                        {
                            doing2[athinx] = 0;
                            return;
                        }
                    }

                    // A null result from the item maps to "0". For example, "redo_it" saves the
                    // item and then calls FinishBkExec(true, "redo_it"). "del_me" reaches
                    // FinishBkExec(true, "del_me") twice, once in the non-"0" branch and once in
                    // its own. "0" calls FinishBkExec(false, "0").
                    string ret_state = "0";
                    try
                    {
                        string ret_c = ei.ExecItemClass.main_thread_by_tick_method2();
                        if (ret_c != null)
                        {
                            ret_state = ret_c;
                        }
                        else
                        {
                            ret_state = "0";
                        }
                    }
                    catch (Exception ex)
                    {
                        // After an exception ret_state is still "0", so the finally block follows
                        // this call with FinishBkExec(false, "0").
                        ExecItem.wtlog(ei.ExecItemClass.mythreadname + " error:" + ex.Message + " " + ex.StackTrace);
                        ei.FinishBkExec(false, ex.Message);
                    }
                    finally
                    {

                        //redo it
                        if (ret_state == "redo_it")
                        {
                            ei.SaveToDisk();
                        }

                        if (ret_state != "0")
                        {
                            ei.FinishBkExec(true, ret_state);
                        }

                        //删了不管了
                        if (ret_state == "del_me")
                        {
                            ei.FinishBkExec(true, ret_state);
                        }
                        if (ret_state == "0")
                        {
                            ei.FinishBkExec(false, ret_state);
                        }

                    }

                }


                // Once the queue drains and no other worker still runs an item, items are reloaded
                // from disk so the work repeats; items saved on "redo_it" come back in, each once.
                lock (lockHelper)
                {
                    // Length 1 counts only this worker's own flag; for example, with flags {0,1,0}
                    // the reload runs, and with {1,1,0} it does not.
                    if (m_BkExecItemList2.Count == 0 && Array.FindAll(doing2, d => d == 1).Length == 1) InitData2();

                    doing2[athinx] = 0;
                }

            }
            catch (Exception ex)
            {
                // Any exception escaping the loop shows a message box on this worker thread. A
                // flag already set to 1 stays 1, so DoBkExec starts no new thread for that slot.
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
        }



        /// <summary>
        /// Same loop as DoBkExec_do2 but for the first queue: it calls main_thread_by_tick_method,
        /// uses the doing flags and reloads through InitData.
        /// </summary>
        public void DoBkExec_do(object Msg)
        {

            try
            {


                int athinx = int.Parse(Msg.ToString());

                if (doing[athinx] == 1 || zalletix.Form1.dranelor_isruning == 0) return;

                doing[athinx]=1;
               
                while (m_BkExecItemList.Count > 0 && zalletix.Form1.dranelor_isruning == 1)
                {
                    ExecItem ei;
                    lock (lockHelper)
                    {
                        try
                        {
                            ei = m_BkExecItemList.Dequeue();
                        }
                        catch
                        {
                            doing[athinx] = 0;
                            return;
                        }
                    }

                    string ret_state = "0";
                    try
                    {
                        string ret_c = ei.ExecItemClass.main_thread_by_tick_method();
                        if (ret_c != null)
                        {
                            ret_state = ret_c;
                        }
                        else
                        {
                            ret_state = "0";
                        }
                    }
                    catch (Exception ex)
                    {
                        ExecItem.wtlog(ei.ExecItemClass.mythreadname + " error:" + ex.Message +" "+ ex.StackTrace);
                        ei.FinishBkExec(false, ex.Message);
                    }
                    finally
                    {

                        //redo it
                        if (ret_state == "redo_it")
                        {
                            ei.SaveToDisk();
                        }

                        if (ret_state != "0")
                        {
                            ei.FinishBkExec(true, ret_state);
                        }

                        //删了不管了
                        if (ret_state == "del_me")
                        {
                            ei.FinishBkExec(true, ret_state);
                        }
                        if (ret_state == "0")
                        {
                            ei.FinishBkExec(false, ret_state);
                        }

                    }

                }


                // Once the queue drains and no other worker still runs an item, items are reloaded
                // from disk so the work repeats; items saved on "redo_it" come back in, each once.
                lock (lockHelper)
                {
                    if (m_BkExecItemList.Count == 0 && Array.FindAll(doing, d => d == 1).Length == 1) InitData();

                    doing[athinx] = 0;
                }

            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message + ex.StackTrace);
            }
        }

    }

}
