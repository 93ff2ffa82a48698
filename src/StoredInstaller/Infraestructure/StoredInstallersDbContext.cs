/*
 * EF6 context for the installer records, built from an existing connection and a schema name. Its
 * model comes from StoredInstallersMapper.
 */
using Renlaza.Agent.Update.Client.StoredInstaller.Models;
using Renlaza.Common.Util;
using System.Data.Common;
using System.Data.Entity;

namespace Renlaza.Agent.Update.Client.StoredInstaller.Infraestructure
{
    internal class StoredInstallersDbContext : DbContextBase
    {
        #region Constructors

        static StoredInstallersDbContext()
        {
            // Passing null turns off EF6 database initialization for this context. EF will not
            // create, migrate or check the schema, so the table must already exist.
            Database.SetInitializer<StoredInstallersDbContext>(null);
        }

        public StoredInstallersDbContext(DbConnection connection, string schema) : base(connection, schema)
        {
        }

        #endregion

        #region Properties

        public DbSet<StoredInstallers> StoredInstallers { get; set; }

        #endregion

        #region Protected Methods

        /// <summary>
        /// The base configuration runs first, and then the mapper adds the table and column names
        /// for StoredInstallers.
        /// </summary>
        protected override void OnModelCreating(DbModelBuilder modelBuilder)
        {
            base.OnModelCreating(modelBuilder);
            modelBuilder.Configurations.Add(new StoredInstallersMapper());
        }

        #endregion
    }
}
