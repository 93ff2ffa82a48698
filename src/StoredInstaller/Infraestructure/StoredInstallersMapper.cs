/*
 * Maps the StoredInstallers entity to the AAU_INSTALLER table, giving each property a lowercase
 * snake_case column name. Id is the key.
 */
using Renlaza.Agent.Update.Client.StoredInstaller.Models;

namespace Renlaza.Agent.Update.Client.StoredInstaller.Infraestructure
{
    using System.Data.Entity.ModelConfiguration;

    /// <summary>
    /// Every mapped column name must match the existing table exactly, because the context does not
    /// create or check the schema.
    /// </summary>
    internal class StoredInstallersMapper : EntityTypeConfiguration<StoredInstallers>
    {
        public StoredInstallersMapper()
        {
            // Primary Key
            ToTable("AAU_INSTALLER");
            HasKey(x => x.Id);

            Property(x => x.Id)
                .HasColumnName("id");

            // Properties
            Property(x => x.InstallerIdentifier)
                .HasColumnName("installer_identifier");

            Property(x => x.FileName)
                .HasColumnName("file_name");

            Property(x => x.Version)
                .HasColumnName("version");

            Property(x => x.ModificationDate)
                .HasColumnName("modification_date");
        }
    }
}
