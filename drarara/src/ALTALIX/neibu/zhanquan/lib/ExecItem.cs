/*
 * Holds one queued call (a target object, a method name, a parameter array and a submitter string)
 * and saves it as a binary-serialized snapshot under BkExecManager.DataPath, so that GetObject can
 * load it again. is_seo picks between the two file names built in the constructor. A value of 0
 * uses the .bin name and any other value uses the .seo.bin name in SaveToDisk and FinishBkExec,
 * although the constructor writes a file only when the value is 0 or 1. FinishBkExec deletes the
 * snapshot unless the message is "redo_it". On failure it marks the item 出错 and writes a report to
 * log.txt through MakeMail and wtlog. Every write, including the log, holds BkExecer.lockHelper.
 */
using System;
using System.Text;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading;

namespace ALTALIX.neibu.zhanquan.lib
{
	/// <summary>
	/// A new item starts in 待执行, and FinishBkExec changes it to 出错 when DoneOk is false.
	/// </summary>
	public enum BKExecItemState
	{
		待执行,
		完成,
		出错
	}

	/// <summary>
	/// BinaryFormatter serializes the whole object graph, so serialization fails at run time unless
	/// the objects in m_ExecItemClass and m_ExecItemParamList are serializable as well.
	/// </summary>
	[Serializable]
	public class ExecItem
	{
		private BKExecItemState m_ItemState;
		private DateTime m_ExecItemExecTime;
		private DateTime m_ExecItemCreateTime;
		private string m_ExecItemName;

		private resume_able_thread_base_class m_ExecItemClass;

		private string m_ExecItemMethed;
		private object[] m_ExecItemParamList;
		private string m_Op;
        /// <summary>
        /// A value of 0 selects BKStoreFileName, and any other value selects BKStoreFileName2 in
        /// SaveToDisk and FinishBkExec.
        /// </summary>
        public int is_seo;//是否为搜索进程
	    private string BKStoreFileName ="";
        private string BKStoreFileName2 = "";
		public BKExecItemState ItemState
		{
			get{return m_ItemState;}
		}

		public DateTime ExecItemExecTime
		{
			get{return m_ExecItemExecTime;}
		}
		public DateTime ExecItemCreateTime
		{
			get{return m_ExecItemCreateTime;}
		}
		public string ExecItemName
		{
			get{return m_ExecItemName;}
		}
		 
		public resume_able_thread_base_class ExecItemClass
		{
			get{return m_ExecItemClass;}
		}
		public string ExecItemMethed
		{
			get{return m_ExecItemMethed;}
		}
		public object[] ExecItemParamList
		{
			get{return m_ExecItemParamList;}
		}
		private string ErrMsg="";//为mail使用
		
		/// <summary>
		/// Item结构保存到硬盘
		/// </summary>
        /// <param name="is_rewrite_it">是否重写，重写情况下可能会产生多个任务</param>
		public ExecItem(resume_able_thread_base_class objtype, string ExecMethod, object[] param, 
            string ExecName,string Op, bool is_rewrite_it, int isseo)
		{
            // Op is appended with no separator. For example, thread name "t1", method "Run" and Op
            // "adm" give "runtime_dat_t1_Runadm.bin". The name uses only these three values, so
            // items that differ only in their parameters map to the same file.
            this.BKStoreFileName = string.Format("{0}{1}{2}.bin", "runtime_dat_", objtype.mythreadname + "_" + ExecMethod, Op);
            this.is_seo = isseo;
            this.BKStoreFileName2 = string.Format("{0}{1}{2}.seo.bin", "runtime_dat_", objtype.mythreadname + "_" + ExecMethod, Op);
			m_ExecItemClass=objtype;
			m_ExecItemCreateTime=DateTime.Now;
			m_ExecItemExecTime=DateTime.Now;
			m_ExecItemMethed=ExecMethod;
			m_ExecItemName=ExecName;
			m_ExecItemParamList=param;
			m_ItemState=BKExecItemState.待执行;
			m_Op=Op;
            if (is_seo == 0)
            {
                // An existing snapshot is kept rather than overwritten unless is_rewrite_it is
                // true.
                if (is_rewrite_it || !System.IO.File.Exists(BkExecManager.DataPath + BKStoreFileName))
                {
                    SaveToDisk_all1();
                }
            }
            if (is_seo == 1)
            {
                if (is_rewrite_it || !System.IO.File.Exists(BkExecManager.DataPath + BKStoreFileName2))
                {
                    SaveToDisk_all2();
                }
            }           
		}

        /// <summary>
        /// 常规保存
        /// </summary>
        public void SaveToDisk()
        {
            // FileMode.Create truncates any earlier snapshot, so each save replaces the whole file
            // with the current state.
            if (is_seo == 0)
            {
                lock (BkExecer.lockHelper)
                {
                    IFormatter formatter = new BinaryFormatter();
                    using (System.IO.Stream stream = new System.IO.FileStream(BkExecManager.DataPath + BKStoreFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                    {
                        formatter.Serialize(stream, this);
                    }
                }
            }
            else
            {
                lock (BkExecer.lockHelper)
                {
                    IFormatter formatter = new BinaryFormatter();
                    using (System.IO.Stream stream = new System.IO.FileStream(BkExecManager.DataPath + BKStoreFileName2, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                    {
                        formatter.Serialize(stream, this);
                    }
                }
            }

        }

        /// <summary>
        /// 抓取执行情况
        /// </summary>
        public void SaveToDisk_all1()
        {
            lock (BkExecer.lockHelper)
            {
                IFormatter formatter = new BinaryFormatter();
                using (System.IO.Stream stream = new System.IO.FileStream(BkExecManager.DataPath + BKStoreFileName, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                {
                    formatter.Serialize(stream, this);
                }
            }
        }

        /// <summary>
        /// seo执行情况
        /// </summary>
        public void SaveToDisk_all2()
        {
            lock (BkExecer.lockHelper)
            {
                IFormatter formatter = new BinaryFormatter();
                using (System.IO.Stream stream = new System.IO.FileStream(BkExecManager.DataPath + BKStoreFileName2, System.IO.FileMode.Create, System.IO.FileAccess.Write, System.IO.FileShare.None))
                {
                    formatter.Serialize(stream, this);
                }
            }
        }


		/// <summary>
		/// 周期保存
		/// </summary>
		private void SaveToDisk2()
		{
			lock(BkExecer.lockHelper)
			{
				// This replaces the name that FinishBkExec later deletes with one built from the
				// creation time, method, Op and state. The time format uses hyphens instead of
				// colons because colons are not allowed in Windows file names.
				BKStoreFileName=string.Format("{0}{1}{2}{3}.bin",m_ExecItemCreateTime.ToString("yyyy-MM-dd HH-mm-ss"),m_ExecItemMethed,m_Op,m_ItemState.ToString());
			
				IFormatter formatter=new BinaryFormatter();
				using (System.IO.Stream stream=new System.IO.FileStream(BkExecManager.DataPath+BKStoreFileName,System.IO.FileMode.Create,System.IO.FileAccess.Write,System.IO.FileShare.None))
				{
					formatter.Serialize(stream,this);
				}

			}
		}
		
		/// <summary>
		/// s is a full path and is not prefixed with DataPath. Any failure returns null, including
		/// a missing file, a file that another handle holds open (because of FileShare.None) or
		/// data that cannot be deserialized.
		/// </summary>
		public static ExecItem GetObject(string s)
		{//从硬盘获取
			try
			{
				IFormatter formatter=new BinaryFormatter();
				using (System.IO.Stream stream=new System.IO.FileStream(s,System.IO.FileMode.Open,System.IO.FileAccess.Read,System.IO.FileShare.None))
				{
					return (ExecItem)formatter.Deserialize(stream);
				}
			}
			catch(Exception)
			{
			}
			return null;
		}

		public void FinishBkExec(bool DoneOk,string Msg)
		{
			lock(BkExecer.lockHelper)
			{
                //增加判断是否是SEO执行
                if (is_seo == 0)
                {
                    string filepath = BkExecManager.DataPath + BKStoreFileName;
                    m_ExecItemExecTime = DateTime.Now;
                    // The message "redo_it" keeps the snapshot on disk. Any other message deletes
                    // it, even when DoneOk is false.
                    if (System.IO.File.Exists(filepath) && Msg != "redo_it")
                    {
                        System.IO.File.Delete(filepath);
                    }
                    // The snapshot has already been deleted at this point, so the 出错 state exists
                    // only in memory unless the item is saved again.
                    if (!DoneOk)
                    {
                        //////如果没做完
                        m_ItemState = BKExecItemState.出错;
                        ErrMsg = Msg;
                        MakeMail();
                    }
                }
                else
                {
                    string filepath = BkExecManager.DataPath + BKStoreFileName2;
                    m_ExecItemExecTime = DateTime.Now;
                    if (System.IO.File.Exists(filepath) && Msg != "redo_it")
                    {
                        System.IO.File.Delete(filepath);
                    }
                    if (!DoneOk)
                    {
                        //////如果没做完
                        m_ItemState = BKExecItemState.出错;
                        ErrMsg = Msg;
                        MakeMail();
                    }
                }
			}
		}

		private void MakeMail()
		{//执行出错时，写日志
			System.Text.StringBuilder sb=new System.Text.StringBuilder();
			sb.Append("提交人:").Append(m_Op).Append("<BR>");
			sb.Append("提交时间:").Append(this.ExecItemCreateTime).Append("<BR>");
			// The report shows the runtime type name of the target object, not its thread name.
			sb.Append("对象:").Append(m_ExecItemClass.GetType().Name).Append("<BR>");
			sb.Append("方法:").Append(m_ExecItemMethed).Append("<BR>");
			sb.Append("参数:");
			// Each parameter is followed by a comma, so the list ends with a trailing comma.
			foreach(object o in m_ExecItemParamList)
			{
				sb.Append(o.ToString()).Append(",");
			}
			sb.Append("<BR>");
			sb.Append("执行时间:").Append(m_ExecItemExecTime).Append("<BR>");
			sb.Append("错误信息:").Append(ErrMsg).Append("<BR>");
			string Body=sb.ToString();
			// Lines are separated by <BR> tags, and the whole report goes to the shared log file.
			wtlog(m_Op+":"+m_ExecItemClass.GetType().Name+"后台处理错"+ Body);
		}
		public static void wtlog(string msg)
		{
			try
			{
				lock (BkExecer.lockHelper)
				{
					System.Threading.Thread.Sleep(30);
					string logFile = System.Windows.Forms.Application.StartupPath + "\\log.txt";
					string str = "";
					if (System.IO.File.Exists(logFile))
					{
						// The whole log is read only to measure its length, decoded with the
						// system default encoding.
						System.IO.StreamReader sr = new System.IO.StreamReader(System.IO.File.OpenRead(logFile), System.Text.Encoding.Default);
						str = sr.ReadToEnd();
						sr.Close();
					}
					// The limit counts decoded characters, not bytes. Once the log exceeds 400000
					// characters it is deleted, and the next branch starts a fresh file.
					if (str.Length > 400000)
					{
						System.IO.File.Delete(logFile);
					}

					if (System.IO.File.Exists(logFile))
					{
						System.IO.StreamWriter sw = System.IO.File.AppendText(logFile);
						sw.WriteLine("server--> " + DateTime.Now.ToString() + ":");
						sw.WriteLine(msg);
						sw.WriteLine("\r\n"); sw.WriteLine("\r\n"); sw.WriteLine("\r\n");
						sw.Close();
					}
					else
					{
						// Monitor locks are reentrant, so this recursive call can take lockHelper
						// again on the same thread without deadlocking. Any exception is swallowed
						// by the outer catch, so logging never throws to the caller.
						System.IO.StreamWriter sw = System.IO.File.CreateText(logFile);
						sw.Close();
						// The file now exists, so this call writes the message into it.
						wtlog(msg);
					}
				}
			}
			catch
			{
			}
		}
	}
}
