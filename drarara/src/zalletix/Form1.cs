/*
 * Builds the window in code, ties the start and stop buttons to the static dranelor_isruning flag,
 * and redraws the dead-page and revised-site counts from resume_able_thread once a second. Text
 * the workers raise through dataout_interrup_event is appended to the list.
 * dranelor_panduan_is_mohu_mubiao_zhan reads a rule name from fd_lanmu and calls the DynamicClass
 * method of that name by reflection.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Windows.Forms;
using ALTALIX.neibu.zhanquan.lib;
using drarara.lib;
using rMySQL;

namespace zalletix
{
    /// <summary>
    /// Starts and stops the workers, shows what they report and decides with the title rules
    /// whether a site still belongs to its 栏目.
    /// </summary>
    public class Form1 : Form
    {
        /// <summary>
        /// 1 while the workers run, 0 once stopped.
        /// </summary>
        public static int dranelor_isruning = 0;
        /// <summary>
        /// Static, so the worker tasks are added once per process, even if Start is pressed again
        /// or another Form1 is built.
        /// </summary>
        private static bool is_tasks_added = false;

        private NumericUpDown num_threads = new NumericUpDown();
        private Label label_counts = new Label();
        private ListBox list_out = new ListBox();
        private Timer timer_counts = new Timer();

        public Form1()
        {
            // refwin is static, so it holds the most recently constructed Form1.
            resume_able_thread.refwin = this;
            Text = "死链与改版监控";
            ClientSize = new System.Drawing.Size(720, 480);

            Label label_threads = new Label();
            label_threads.Text = "线程数";
            label_threads.SetBounds(10, 14, 60, 20);
            num_threads.SetBounds(75, 10, 60, 24);
            // At least one thread can be chosen.
            num_threads.Minimum = 1;
            num_threads.Value = 3;
            Button button_start = new Button();
            button_start.Text = "开始";
            button_start.SetBounds(150, 8, 80, 28);
            button_start.Click += button_start_Click;
            Button button_stop = new Button();
            button_stop.Text = "停止";
            button_stop.SetBounds(240, 8, 80, 28);
            button_stop.Click += button_stop_Click;
            label_counts.SetBounds(340, 14, 370, 20);
            list_out.SetBounds(10, 44, 700, 426);
            list_out.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            Controls.AddRange(new Control[] { label_threads, num_threads, button_start, button_stop, label_counts, list_out });

            // The event is static, so every Form1 that is constructed receives the workers'
            // output.
            talneno_jiankong404page_thread_by_ticks_class.dataout_interrup_event += dataout;
            timer_counts.Interval = 1000;
            timer_counts.Tick += timer_counts_Tick;
            timer_counts.Start();
            // Fills the label at once instead of after the first one-second tick.
            timer_counts_Tick(null, null);
        }

        private void button_start_Click(object sender, EventArgs e)
        {
            dranelor_isruning = 1;
            if (!is_tasks_added)
            {
                is_tasks_added = true;
                // The chosen count goes in as both arguments. It is read only on the first start,
                // so changing it later has no effect.
                resume_able_thread.add_sys_tick_task((int)num_threads.Value, (int)num_threads.Value);
            }
        }

        private void button_stop_Click(object sender, EventArgs e)
        {
            // Only clears the flag; nothing here waits for the workers to stop.
            dranelor_isruning = 0;
        }

        private void timer_counts_Tick(object sender, EventArgs e)
        {
            label_counts.Text = "死链页面: " + resume_able_thread.c404 + "    改版网站: " + resume_able_thread.cgaiban;
        }

        private void dataout(object datas, string event_type)
        {
            // Other event types are ignored.
            if (event_type == "machine_txtout")
            {
                // Invoke runs the add on the window's own thread, where the ListBox must be
                // changed, and blocks the caller until it is done.
                Invoke(new Action(() => list_out.Items.Add(datas)));
            }
        }

        /// <summary>
        /// Applies the 栏目's panduan_method rule to the title: 1 when the title still fits, else 0.
        /// </summary>
        public int dranelor_panduan_is_mohu_mubiao_zhan(string title, string lanmu_id, string url)
        {
            // The parameter comes from a new dranelor_s2 seen as IDbBase, while the query itself
            // runs through DbHelper.Provider.
            DbParameter p = ((IDbBase)new dranelor_s2()).CreateParameter();
            p.ParameterName = "@lanmu_id";
            p.Value = lanmu_id;
            DataTable t = DbHelper.ExecuteTable(CommandType.Text, "select panduan_method from fd_lanmu where id=@lanmu_id", p);
            // An id with no fd_lanmu row makes Rows[0] throw, and the exception goes to the
            // caller.
            string method = t.Rows[0]["panduan_method"].ToString();
            ScriptingContext.DynamicClass rules = new ScriptingContext.DynamicClass();
            // The stored name must be a public DynamicClass method that takes the title and
            // returns bool. For example, is_ff_web_title given "好房二手房网" returns true, so the
            // result is 1.
            return (bool)rules.GetType().GetMethod(method).Invoke(rules, new object[] { title }) ? 1 : 0;
        }
    }
}
