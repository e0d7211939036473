using System;

namespace Downloads
{
    /// <summary>
    /// What the update feed says.
    /// </summary>
    internal struct UpdateInfo
    {
        /// <summary>
        /// HasError false does not mean the other fields are set; LatestVersion can stay null.
        /// </summary>
        internal bool HasError;
        internal Version LatestVersion;
        internal string Description;
        internal string DownloadUrl;
    }

    /// <summary>
    /// Where the downloaded installer was saved.
    /// </summary>
    internal struct DownloadResult
    {
        internal bool HasError;
        /// <summary>
        /// Set only when HasError is false.
        /// </summary>
        internal string InstallerPath;
    }
}
