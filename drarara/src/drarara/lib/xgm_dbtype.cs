/*
 * Names seven column data types, from NVarChar to float_t.
 */
using System.Data.SqlClient;
namespace drarara.lib
{
    public enum xgm_dbtype
    {
        NVarChar,
        int_t,
        ntext,
        datetime_t,
        bool_t,
        VarChar,
        float_t
    }
}
