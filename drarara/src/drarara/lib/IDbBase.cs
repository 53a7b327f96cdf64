using System.Data.Common;

namespace drarara.lib
{
    /// <summary>
    /// A provider-neutral factory. Callers build connections, commands, parameters and adapters
    /// through the Db base classes without naming a provider.
    /// </summary>
    public interface IDbBase
    {
        //
        // 摘要:
        //     IDbBase的实例提供一组创建Command对象，和创建Parameter对象来创建Command对象的方法。
        //
        // 返回结果:
        //     DbCommand的实例。
        DbCommand CreateCommand();
        //
        // 摘要:
        //     IDbBase的实例提供一组创建Connection对象的方法。
        //
        // 返回结果:
        //     DbConnection的实例。
        DbConnection CreateConnection();
        //
        // 摘要:
        //     DataAdapter的实例提供一组创建DataAdapter对象的方法。
        //
        // 返回结果:
        //     DataAdapter的实例。
        DbDataAdapter CreateDataAdapter();
        //
        // 摘要:
        //     IDbBase的实例提供一组创建Parameter对象的方法。
        //
        // 返回结果:
        //     DbParameter的实例。
        DbParameter CreateParameter();
    }
}
