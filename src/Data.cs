/*
 * Supplies a database client built from configuration, plain public-field record types used with
 * it, and a logger that appends timestamped lines to a file chosen by log type.
 */
using System.Configuration;
using SqlSugar;

namespace ZENDARIX.Project.Data
{
    public class SqlSugarContext
    {
        /// <summary>
        /// Every read builds a fresh client, so keep the returned instance to reuse one connection;
        /// a missing "DbContext" entry throws here.
        /// </summary>
        public SqlSugarClient DbContext => new(new ConnectionConfig { ConnectionString = ConfigurationManager.ConnectionStrings["DbContext"].ConnectionString });
    }
}

namespace ZENDARIX.Project.Dtos
{
    public class OR_Person { public decimal Id; public string PsnNum; }

    public class BA_SysEnType { public decimal Id; public string Name, Describe; }

    public class CUS_Customer { public decimal Id; public string CompanyName; }

    public class CUS_Contacts { public decimal Id; public string Name; }
}

namespace ZENDARIX.Project.Dtos.世达
{
    public class WP_VisitPlanRecord { public decimal Id, IdPlanType, IdCreater, IdCustomer, IdVisitor; public string Date, Time, SpecialMemo; public bool IsPushInfo; }
}

namespace ZENDARIX.Project.Utils.Log
{
    public class LogHelper
    {
        /// <summary>
        /// For example, type "Error" appends to Error.log in the application base directory, and
        /// the file is created on first write.
        /// </summary>
        public static void WriteLog(string message, string type) =>
            File.AppendAllText(AppContext.BaseDirectory + type + ".log", $"{DateTime.Now:yyyy-MM-dd HH:mm:ss} {message}\n");
    }
}
