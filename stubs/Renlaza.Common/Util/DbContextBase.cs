// Stand-in for the maker's framework (Renlaza.Common), which is not to be had:
// the EF6 base classes, with EF6 joined to SQLite (System.Data.SQLite.EF6) in code.
using Renlaza.Common.Exceptions;
using System.Data.Common;
using System.Data.Entity;
using System.Data.Entity.Core.Common;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;
using System.Data.SQLite.EF6;

namespace Renlaza.Common.Util
{
    [DbConfigurationType(typeof(SQLiteDbConfiguration))]
    public abstract class DbContextBase : DbContext
    {
        #region Private

        private readonly string Schema;

        #endregion

        #region Constructors

        protected DbContextBase(DbConnection connection, string schema) : base(connection, true)
        {
            Schema = schema;
        }

        #endregion

        #region Protected Methods

        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            modelBuilder.HasDefaultSchema(Schema);
        }

        #endregion
    }

    public abstract class RepositoryBase<TEntity, TContext> where TEntity : class where TContext : DbContext
    {
        #region Private

        private readonly IDbContextFactory<TContext> ContextFactory;
        protected readonly IExceptionHandler ExceptionHandler;

        #endregion

        #region Constructors

        protected RepositoryBase(IDbContextFactory<TContext> contextFactory, IExceptionHandler exceptionHandler)
        {
            ContextFactory = contextFactory;
            ExceptionHandler = exceptionHandler;
        }

        #endregion

        #region Protected Methods

        protected TContext CreateContext()
        {
            return ContextFactory.Create();
        }

        #endregion
    }

    public class SQLiteDbConfiguration : DbConfiguration
    {
        public SQLiteDbConfiguration()
        {
            SetProviderFactory("System.Data.SQLite", SQLiteFactory.Instance);
            SetProviderFactory("System.Data.SQLite.EF6", SQLiteProviderFactory.Instance);
            SetProviderServices("System.Data.SQLite", (DbProviderServices)SQLiteProviderFactory.Instance.GetService(typeof(DbProviderServices)));
        }
    }
}
