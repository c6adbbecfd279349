// Stand-in for the SqlSugar ORM, which no registry here serves: the members called, run on linq2db.
using System.Linq.Expressions;
using LinqToDB;
using LinqToDB.Data;

namespace SqlSugar
{
    public class ConnectionConfig { public string ConnectionString; }

    /// <summary>
    /// Always uses PostgreSQL, unlike SqlSugar, which picks the database from ConnectionConfig's
    /// DbType, absent here.
    /// </summary>
    public class SqlSugarClient(ConnectionConfig config) : DataConnection(new DataOptions().UsePostgreSQL(config.ConnectionString))
    {
        public ITable<T> Queryable<T>() where T : class => this.GetTable<T>();

        public UpdateCommand<T> Updateable<T>(T entity) => new(this, entity);
    }

    public class UpdateCommand<T>(DataConnection db, T entity)
    {
        public int ExecuteCommand()
        {
            var fields = typeof(T).GetFields();
            return db.Execute($"UPDATE \"{typeof(T).Name}\" SET {string.Join(", ", fields.Select(f => $"\"{f.Name}\" = @{f.Name}"))} WHERE \"Id\" = @Id",
                fields.Select(f => new DataParameter(f.Name, f.GetValue(entity))).ToArray());
        }
    }

    public static class SqlFunc
    {
        public static bool DateIsSame(DateTime date1, DateTime date2) => date1.Date == date2.Date;

        // Null where no row matches.
        public static T First<T>(this ITable<T> table, Expression<Func<T, bool>> predicate) => table.FirstOrDefault(predicate);
    }
}
