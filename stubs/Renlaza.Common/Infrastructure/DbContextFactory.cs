// Stand-in for the maker's framework (Renlaza.Common), which is not to be had:
// opens the SQLite connection that common setting "ConnectionString" names and hands it, with its schema, to the context.
using Renlaza.Common.Entities;
using Renlaza.Common.Interfaces;
using System;
using System.Data.Entity;
using System.Data.Entity.Infrastructure;
using System.Data.SQLite;

namespace Renlaza.Common.Infrastructure
{
    public class DbContextFactory<T> : IDbContextFactory<T> where T : DbContext
    {
        #region Private

        private readonly ICommonConfiguration<ISetting> Configuration;

        #endregion

        #region Constructors

        public DbContextFactory(ICommonConfiguration<ISetting> configuration)
        {
            Configuration = configuration;
        }

        #endregion

        #region Methods

        public T Create()
        {
            var connection = new SQLiteConnection(Configuration.Value.GetValue<string>("ConnectionString", ApplicationCode.Unknown));
            connection.Open();
            return (T)Activator.CreateInstance(typeof(T), connection, connection.Database)!;
        }

        #endregion
    }
}
