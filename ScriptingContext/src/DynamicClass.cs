/*
 * Classifies a page title string by keyword matching: each method returns true only if the title
 * contains its required substrings and none of the exclusion substrings it checks first. The
 * methods share no state and can be called in any order. A null title throws on the first IndexOf
 * call, since none of the methods checks for null.
 */
using System;

namespace ScriptingContext
{
    public class DynamicClass
    {
        /// <summary>
        /// Has no setter and returns true on every read.
        /// </summary>
        public Boolean IsDynamicScript
        {
            get
            {
                return true;
            }
        }

        
        /// <summary>
        /// The exclusion checks run before the match, so a title containing both "致富" and "商机"
        /// still returns false if it also contains "搜索".
        /// </summary>
        public Boolean is_shangji_web_title(String inn)
        {
          if (inn.IndexOf("搜索") != -1)
          {
              return false;
          }
          if (inn.IndexOf("下载") != -1)
          {
              return false;
          }
          if (inn.IndexOf("致富") != -1 && inn.IndexOf("商机") != -1)
          {
              return true;
          }
        
          return false;
        }
        
        public Boolean is_ff_web_title(String inn)
        {
          if (inn.IndexOf("搜索") != -1)
          {
              return false;
          }
          if (inn.IndexOf("下载") != -1)
          {
              return false;
          }
          if (inn.IndexOf("二手房") != -1)
          {
              return true;
          }
        
          return false;
        }
        
        public Boolean is_dz_web_title(String inn)
        {
          if (inn.IndexOf("搜索") != -1)
          {
              return false;
          }
          if (inn.IndexOf("下载") != -1)
          {
              return false;
          }
          if (inn.IndexOf("打折网") != -1 || inn.IndexOf("打折信息网") != -1)
          {
              return true;
          }
        
          return false;
        }
        
        public Boolean is_job_web_title112zhaopin_ss(String inn)
        {
          if (inn.IndexOf("搜索") != -1)
          {
              return false;
          }
          if (inn.IndexOf("论坛") != -1)
          {
              return false;
          }
          if (inn.IndexOf("下载") != -1)
          {
              return false;
          }
          // "论坛" excludes a title here, while is_jiaoyou_web_title3aa accepts it.
          if (inn.IndexOf("人才网") != -1 || inn.IndexOf("招聘") != -1 || inn.IndexOf("求职网") != -1)
          {
              return true;
          }
        
          return false;
        }
        
        public Boolean is_dzs_web_titlewenku_ss(String inn)
        {
          if (inn.IndexOf("搜索") != -1)
          { 
              return false;
          }
          // Since && binds tighter than ||, this reads as ("共享" and "资料") or "文库". So "文库" alone
          // is enough, and "共享" alone is not. Unlike most methods here, a title containing "下载" is
          // not excluded.
          if (inn.IndexOf("共享") != -1 && inn.IndexOf("资料") != -1 || inn.IndexOf("文库") != -1)
          {
              return true;
          }
        
          return false;
        }
        
        public Boolean is_jiaoyou_web_title3aa(String inn)
        {
          if (inn.IndexOf("搜索") != -1)
          {
              return false;
          }
          if (inn.IndexOf("论坛") != -1)
          {
             return true;
          }
          // "sns" is matched with the same case, so a title with "SNS" and "社区" still returns
          // true.
          if (inn.IndexOf("社区") != -1 && inn.IndexOf("sns") == -1)
          {
              return true;
          }
        
          return false;
        }
        
        public Boolean is_jiaoyou_web_title3s(String inn)
        {
          if (inn.IndexOf("搜索") != -1)
          {
              return false;
          }
          if (inn.IndexOf("公司") != -1)
          {
              return false;
          }
          if (inn.IndexOf("工作室") != -1)
          {
              return false;
          }
          // This runs before the "下载" test below, so a title containing "下载站" returns true even
          // though it contains "下载".
          if (inn.IndexOf("下载站") != -1)
          {
             return true;
          }
          if (inn.IndexOf("软件") != -1 && inn.IndexOf("下载") == -1)
          {
              return true;
          }
        
          return false;
        }
        
        public Boolean is_dz_web_titlefanli(String inn)
        {
          if (inn.IndexOf("搜索") != -1)
          {
              return false;
          }
          if (inn.IndexOf("下载") != -1)
          {
              return false;
          }
          // This reads as "返利网" or ("返利" and "打折"). For example, "返利打折" matches, while "返利" alone
          // does not.
          if (inn.IndexOf("返利网") != -1 || inn.IndexOf("返利") != -1 && inn.IndexOf("打折") != -1)
          {
              return true;
          }
        
          return false;
        }
        
        public Boolean is_job_web_title112zhaopin_ssjz(String inn)
        {
          if (inn.IndexOf("搜索") != -1)
          {
              return false;
          }
          if (inn.IndexOf("下载") != -1)
          {
              return false;
          }
          if (inn.IndexOf("兼职网") != -1)
          {
              return true;
          }
        
          return false;
        }
    }
}
