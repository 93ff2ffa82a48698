/*
 * Entity for one stored installer row: identifier, version, file name and last modification time,
 * keyed by Id.
 */
namespace Renlaza.Agent.Update.Client.StoredInstaller.Models
{
    using System;

    public class StoredInstallers
    {
        #region Properties

        public string FileName { get; set; }

        public int Id { get; set; }

        public string InstallerIdentifier { get; set; }

        public DateTime ModificationDate { get; set; }

        public string Version { get; set; }
        #endregion
    }
}
