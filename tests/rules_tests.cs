/*
 * Checks the DynamicClass title rules, the DateTools2 formatting and rounding at each resolution,
 * and the link and title extraction from raw HTML. These tests use no database, server or index.
 */
using System;
using ALTALIX.neibu.zhanquan.lib;
using drarara.lib;
using ScriptingContext;
using Xunit;

namespace drarara_tests
{
    public class rules_tests
    {
        [Fact]
        public void title_rules_let_exclusions_win_and_bind_and_before_or()
        {
            DynamicClass rules = new DynamicClass();
            // A title containing 二手房 passes, but 软件下载 added to it makes the same rule fail.
            Assert.True(rules.is_ff_web_title("好房二手房网"));
            Assert.False(rules.is_ff_web_title("二手房软件下载"));
            Assert.False(rules.is_job_web_title112zhaopin_ss("人才网论坛"));
            Assert.True(rules.is_shangji_web_title("致富商机"));
            // 致富 alone fails while 致富商机 passes, so this rule needs both words together.
            Assert.False(rules.is_shangji_web_title("致富"));
            Assert.True(rules.is_dzs_web_titlewenku_ss("文库"));
            Assert.False(rules.is_dzs_web_titlewenku_ss("共享"));
            // 共享 alone fails and 共享资料 passes, so 共享 counts only when joined with 资料.
            Assert.True(rules.is_dzs_web_titlewenku_ss("共享资料"));
            Assert.False(rules.is_dz_web_titlefanli("返利"));
            Assert.True(rules.is_dz_web_titlefanli("返利打折"));
            Assert.True(rules.is_jiaoyou_web_title3s("绿色下载站"));
            Assert.False(rules.is_jiaoyou_web_title3s("软件下载"));
            Assert.False(rules.is_jiaoyou_web_title3s("软件公司"));
            Assert.True(rules.is_jiaoyou_web_title3aa("sns论坛"));
            Assert.False(rules.is_jiaoyou_web_title3aa("sns社区"));
            // Adding 搜索 turns each title that would otherwise match, shown here, to false.
            Assert.False(rules.is_shangji_web_title("致富商机搜索"));
            Assert.False(rules.is_ff_web_title("二手房搜索"));
            Assert.False(rules.is_dz_web_title("打折网搜索"));
            Assert.False(rules.is_job_web_title112zhaopin_ss("招聘搜索"));
        }

        [Fact]
        public void date_tools_format_and_round_at_each_resolution()
        {
            DateTime t = new DateTime(2009, 3, 15, 13, 45, 30, 123, DateTimeKind.Utc);
            string[] expected = { "2009", "200903", "20090315", "2009031513", "200903151345", "20090315134530", "20090315134530123" };
            // r is cast straight to the enum, so its values must run 0 to 6 from YEAR to
            // MILLISECOND, matching the strings from "2009" to "20090315134530123".
            for (int r = 0; r < expected.Length; r++)
            {
                Assert.Equal(expected[r], DateTools2.TimeToString(t, (DateTools2.Resolution)r));
            }
            Assert.Equal(new DateTime(2009, 1, 1, 0, 0, 0, DateTimeKind.Utc), DateTools2.Round(t, DateTools2.Resolution.YEAR));
            // Round keeps the parts down to the resolution and zeroes the rest: 13:45:30.123
            // becomes 13:00:00.000.
            Assert.Equal(new DateTime(2009, 3, 15, 13, 0, 0, DateTimeKind.Utc), DateTools2.Round(t, DateTools2.Resolution.HOUR));
            // One second before the Unix epoch gives -1000, so the value counts milliseconds from
            // the epoch in UTC.
            Assert.Equal(-1000, DateTools2.DateTimeToLong(new DateTime(1969, 12, 31, 23, 59, 59, DateTimeKind.Utc)));
        }

        [Fact]
        public void links_and_title_are_read_from_the_page()
        {
            // The HTML has uppercase tags, a newline and spaces in the title, double and single
            // quoted hrefs, extra attributes, and an anchor with no href.
            string html = "<HTML><title>\n 好房网 </title><a href=\"/a.html\">甲</a><a class=x href='b.html' id=y> 乙 </a><a name=z>丙</a></HTML>";
            string[][] links = new talneno_jiankong404page_thread_by_ticks_class().zzj_GetHref_and_hreftext(html);
            // The anchor with only a name yields no link.
            Assert.Equal(2, links.Length);
            Assert.Equal(new[] { "/a.html", "甲" }, links[0]);
            // The link text " 乙 " comes back trimmed.
            Assert.Equal(new[] { "b.html", "乙" }, links[1]);
            GetRemoteObj g = new GetRemoteObj();
            Assert.Equal("好房网", g.t2_get_title(html));
            // A page with no title element gives an empty string.
            Assert.Equal("", g.t2_get_title("<a href=x>y</a>"));
        }
    }
}
