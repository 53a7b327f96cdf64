using System.Data.Common;
using System.Data;

namespace drarara.lib
{
    /// <summary>
    /// Implementations must assign RecordCount and PageCount on every path, as C# requires for out
    /// parameters. Condition values travel as DbParameter objects.
    /// </summary>
    public interface IPagination
    {
        //
        // 摘要:
        //     IPagination的实例提供一组方法用于分页显示数据。
        //
        // 参数:
        //   PageName:
        //     分页的数据表名(或是一个不为空的用Ansi SQL过的子查询语句)。
        //
        //   PageIndex:
        //     要返回的数据所在页码。
        //
        //   PageSize:
        //     要返回的数据页容量。
        //
        //   RecordCount:
        //     输出参数,要的返回得数据表记录数量。
        //
        //   PageCount:
        //     输出参数,要返回数据表的总页数。
        //
        //   SqlCondition:
        //     查询的附加条件，如果没有，此参数置为null。
        //
        //   k:
        //     查询的排序条件，如果没有，此参数置为null。
        //
        // 返回结果:
        //     一个DataTable，其中包含提交的一页所显示的数据。
        DataTable GetPage(string PageName, int PageIndex, int PageSize, out int RecordCount, out int PageCount, DbParameter[] SqlCondition, string k, int _isRecyle_show);
    }
}
