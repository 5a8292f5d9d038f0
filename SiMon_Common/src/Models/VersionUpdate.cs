/*
 * Holds a current and an updated Version; UpdateAvailable is true only when the updated version is
 * strictly greater, so 1.2 against 1.3 is true and equal versions are false.
 */
using System;

namespace SiMon_Common.Models
{
    public class VersionUpdate
    {
        public Version CurrentVersion { get; }
        public Version UpdatedVersion { get; }
        public bool UpdateAvailable { get { return CurrentVersion < UpdatedVersion; } }

        public VersionUpdate(Version currentVersion, Version updatedVersion)
        {
            CurrentVersion = currentVersion;
            UpdatedVersion = updatedVersion;
        }
    }
}
