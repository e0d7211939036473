/*
 * Checks a remote XML feed for a newer version, asks the user, downloads the setup file into the
 * temp folder and starts it. CheckForUpdates drives the usual path: FetchUpdateInfoAsync runs
 * ReadUpdateInfo on a background task, ConfirmInstall compares the feed's version with the
 * executing assembly's version, DownloadUpdateAsync runs DownloadUpdate on a background task, and
 * InstallUpdate asks once more before launching the installer. Results pass between steps as
 * UpdateInfo and DownloadResult values whose HasError flag carries failure. ConfirmOptionalInstall
 * and LaunchInstaller are variants of the confirm and launch steps.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Xml;

namespace Downloads
{
    /// <summary>
    /// Centralized update logic for the entire application.
    /// Handles version checking, downloading and installation.
    /// </summary>
    internal static partial class UpdateManager
    {
        /// <summary>
        /// Read the remote update information on a background task.
        /// </summary>
        internal static async Task<UpdateInfo> FetchUpdateInfoAsync()
        {
            // The lambda writes the captured local, so the returned value is whatever
            // ReadUpdateInfo produced; if the task faults, the default value is returned instead.
            UpdateInfo info = default(UpdateInfo);
            Task loadTask = Task.Run(() => { info = ReadUpdateInfo(); });

            try
            {
                await loadTask;
            }
            catch (Exception)
            {
            }

            return info;
        }

        /// <summary>
        /// Download the remote XML file and read the latest version, description and setup URL.
        /// </summary>
        internal static UpdateInfo ReadUpdateInfo()
        {
            // Starts as a failure with empty strings, so callers can test DownloadUrl.Length
            // without a null check; HasError is cleared only after the whole parse succeeds.
            UpdateInfo result = default(UpdateInfo);
            result.HasError = true;
            result.DownloadUrl = "";
            result.Description = "";

            try
            {
                XmlTextReader xtr = new XmlTextReader(AppConfig.xmlFileUrl);
                // With DTD processing prohibited, a feed containing a DOCTYPE throws, which is
                // caught below and leaves HasError true.
                xtr.DtdProcessing = DtdProcessing.Prohibit;
                // Skips the XML declaration, comments and whitespace so the reader sits on the
                // root element.
                xtr.MoveToContent();

                string currTag = "";
                Version ver = null;
                string description = "";
                string downloadUrl = "";

                // If the root is not an element or has the wrong name, nothing is read but
                // HasError is still cleared, leaving a null version that ConfirmInstall treats as
                // no update.
                if (xtr.NodeType == XmlNodeType.Element)
                {
                    if (xtr.Name == AppConfig.XmlRootElement)
                    {
                        // Tracks the most recently opened element and assigns the next text node
                        // to it, at any nesting depth; a repeated tag overwrites the earlier
                        // value. Whitespace nodes are not Text nodes, so they never overwrite a
                        // value.
                        while (xtr.Read())
                        {
                            if (xtr.NodeType == XmlNodeType.Element)
                                currTag = xtr.Name;
                            else if (xtr.NodeType == XmlNodeType.Text && xtr.HasValue)
                            {
                                switch (currTag)
                                {
                                    case "VersionCode":
                                        // A value such as "2.1.0" parses to Version 2.1.0; text
                                        // that is not a version throws and leaves HasError true.
                                        ver = new Version(xtr.Value);
                                        break;
                                    case "Description":
                                        description = xtr.Value;
                                        break;
                                    // The download URL is read from the element named
                                    // VersionString.
                                    case "VersionString":
                                        downloadUrl = xtr.Value;
                                        break;
                                }
                            }
                        }
                    }
                }

                xtr.Close();

                result.HasError = false;
                result.LatestVersion = ver;
                result.Description = description;
                result.DownloadUrl = downloadUrl;
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Download the setup file from the update's URL and save it to the temp folder.
        /// </summary>
        internal static DownloadResult DownloadUpdate(UpdateInfo info)
        {
            // HasError stays true until the file is fully written; the path stays empty until one
            // is chosen, which tells the catch block whether there is a file to delete.
            DownloadResult result = default(DownloadResult);
            result.HasError = true;
            string downloadedFileLocation = "";

            try
            {
                // An empty or malformed DownloadUrl throws here and is reported through HasError.
                WebRequest request = WebRequest.Create(info.DownloadUrl);
                WebResponse response = request.GetResponse();

                string setupFileName = "";
                int contentLength = 0;
                int headerIndex = 0;

                // Each header is handled in its own try, so a bad value only skips that header;
                // names are lowercased so matching ignores case.
                while (headerIndex < response.Headers.Count)
                {
                    try
                    {
                        string currHeaderValue = response.Headers[headerIndex];
                        string currHeader = response.Headers.GetKey(headerIndex).ToLower();

                        switch (currHeader)
                        {
                            case "content-length":
                                // A value that is not a number or exceeds Int32.MaxValue throws,
                                // leaving contentLength at 0, which the read loop treats as
                                // unknown length.
                                contentLength = Int32.Parse(currHeaderValue);
                                break;
                            case "content-disposition":
                                // Each ';' part is split on '='; only a part with exactly one '='
                                // whose name is "attachment" is used, so attachment="setup.exe"
                                // yields setup.exe after spaces and quotes are trimmed. A later
                                // matching part overrides an earlier one.
                                string[] streamData = currHeaderValue.Split(new char[] { ';' });

                                foreach (string part in streamData)
                                {
                                    string[] nameValue = part.Split(new char[] { '=' });

                                    if (nameValue.Length == 2 && nameValue[0].Trim().ToLower().Equals("attachment"))
                                    {
                                        char[] charsToTrim = new char[] { ' ', '\"' };
                                        setupFileName = nameValue[1].Trim(charsToTrim);
                                    }
                                }
                                break;
                        }
                    }
                    catch (Exception)
                    {
                    }

                    headerIndex++;
                }

                // Without a usable name from the headers, the configured setup file name is used.
                if (setupFileName.Length == 0)
                {
                    setupFileName = AppConfig.setupFileName;
                }

                downloadedFileLocation = Path.Combine(Path.GetTempPath(), setupFileName);

                // A leftover file from an earlier run is deleted first; if it survives (for
                // example, it is still locked), a GUID prefix such as "<guid>setup.exe" gives a
                // fresh path instead.
                if (System.IO.File.Exists(downloadedFileLocation))
                {
                    try
                    {
                        System.IO.File.Delete(downloadedFileLocation);
                    }
                    catch
                    {
                        // Ignore
                    }

                    if (System.IO.File.Exists(downloadedFileLocation))
                    {
                        string uniqueValue = Guid.NewGuid().ToString();

                        downloadedFileLocation = Path.Combine(Path.GetTempPath(), uniqueValue + setupFileName);
                    }
                }

                Stream resStream = response.GetResponseStream();
                int receivedBytes = 0;
                byte[] downBuffer = new byte[2048];

                // FileMode.Create creates the file or truncates an existing one.
                System.IO.FileStream fileStream = new System.IO.FileStream(downloadedFileLocation, FileMode.Create);

                // With a known length, each read is capped so no more than contentLength bytes are
                // taken: for 5000 bytes the reads request 2048, 2048, then 904. With length 0,
                // reading continues until the stream ends.
                while (contentLength == 0 || receivedBytes < contentLength)
                {
                    int bytesSize = downBuffer.Length;
                    if (contentLength != 0 && receivedBytes + bytesSize > contentLength)
                    {
                        bytesSize = contentLength - receivedBytes;
                    }

                    int retCount = resStream.Read(downBuffer, 0, bytesSize);

                    // A read returning 0 marks the end of the response stream.
                    if (retCount <= 0)
                    {
                        break;
                    }

                    fileStream.Write(downBuffer, 0, retCount);
                    receivedBytes = receivedBytes + retCount;
                }

                fileStream.Close();
                resStream.Close();

                result.HasError = false;
                result.InstallerPath = downloadedFileLocation;
            }
            catch
            {
                // Removes a partially written file when any step after choosing the path failed.
                if (downloadedFileLocation.Length > 0)
                {
                    try
                    {
                        System.IO.File.Delete(downloadedFileLocation);
                    }
                    catch
                    {
                        // Ignore
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Download the setup file on a background task.
        /// </summary>
        internal static async Task<DownloadResult> DownloadUpdateAsync(UpdateInfo info)
        {
            DownloadResult result = default(DownloadResult);
            // Same capture pattern as FetchUpdateInfoAsync; a faulted task yields the default
            // DownloadResult.
            Task downloadTask = Task.Run(() => { result = DownloadUpdate(info); });

            try
            {
                await downloadTask;
            }
            catch (Exception)
            {
            }

            return result;
        }

        /// <summary>
        /// Check for updates, ask the user, then download and install the new setup.
        /// </summary>
        internal static async void CheckForUpdates()
        {
            // Being async void, this method cannot be awaited by callers, so the outer catch keeps
            // exceptions from escaping it. Awaits resume on the captured context, so when called
            // from the UI thread the dialogs are shown there.
            try
            {
                UpdateInfo info = await FetchUpdateInfoAsync();

                if (!ConfirmInstall(info))
                {
                    return;
                }

                // The download starts only after the user has confirmed.
                DownloadResult result = await DownloadUpdateAsync(info);
                InstallUpdate(result, info);
            }
            catch
            {
            }
        }

        /// <summary>
        /// Ask the user for permission to install the update.
        /// Tells the user when the running version is already the latest.
        /// Returns true if the user confirms, false otherwise.
        /// </summary>
        internal static bool ConfirmInstall(UpdateInfo info)
        {
            // A failed read, missing URL or missing version is reported to the user as already
            // running the latest version.
            if (info.HasError || info.DownloadUrl.Length == 0 || info.LatestVersion == null)
            {
                MessageBox.Show(AppConfig.latestVersionRunningMessage, AppConfig.applicationTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }

            Version currVersion = Assembly.GetExecutingAssembly().GetName().Version;

            if (currVersion.CompareTo(info.LatestVersion) >= 0)
            {
                MessageBox.Show(AppConfig.soFarLatestVersionMessage, AppConfig.applicationTitle, MessageBoxButton.OK, MessageBoxImage.Information);
                return false;
            }

            // The current version is format argument 0 and the latest version is argument 1.
            string yesNoMessage = string.Format(AppConfig.updateAlertMessage, currVersion, info.LatestVersion);

            return MessageBox.Show(yesNoMessage, AppConfig.applicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Ask the user for permission to install the update, silently when no newer version exists.
        /// Returns true if the user confirms, false otherwise.
        /// </summary>
        internal static bool ConfirmOptionalInstall(UpdateInfo info)
        {
            // Uses the same checks as ConfirmInstall but returns false without showing any message
            // when there is no newer version.
            if (info.HasError || info.DownloadUrl.Length == 0 || info.LatestVersion == null)
            {
                return false;
            }

            Version currVersion = Assembly.GetExecutingAssembly().GetName().Version;

            if (currVersion.CompareTo(info.LatestVersion) >= 0)
            {
                return false;
            }

            string yesNoMessage = string.Format(AppConfig.updateAlertMessage, currVersion, info.LatestVersion);

            return MessageBox.Show(yesNoMessage, AppConfig.applicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes;
        }

        /// <summary>
        /// Ask the user whether to install the downloaded update and start the installer.
        /// The installer is deleted when the user declines or it cannot be started.
        /// </summary>
        internal static void InstallUpdate(DownloadResult downloadResult, UpdateInfo info)
        {
            // A failed download only shows a warning; there is no installer file to clean up.
            if (downloadResult.HasError)
            {
                MessageBox.Show(AppConfig.updateNotInstalledMessage, AppConfig.applicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            Version currVersion = Assembly.GetExecutingAssembly().GetName().Version;
            string message = string.Format(AppConfig.updateInstallationMessage, currVersion, info.LatestVersion);

            // Declining the second prompt removes the downloaded installer so it does not remain
            // in the temp folder.
            if (MessageBox.Show(message, AppConfig.applicationTitle, MessageBoxButton.YesNo, MessageBoxImage.Question) != MessageBoxResult.Yes)
            {
                try
                {
                    System.IO.File.Delete(downloadResult.InstallerPath);
                }
                catch
                {
                    // Ignore
                }
                return;
            }

            try
            {
                // DataFolderLocator.ShutdownAndExit is reached only after Process.Start returns
                // without throwing; if Process.Start throws, the installer is deleted and the
                // application keeps running.
                Process.Start(downloadResult.InstallerPath);
                DataFolderLocator.ShutdownAndExit();
            }
            catch (Exception)
            {
                MessageBox.Show(AppConfig.updateInstallationExceptionMessage, AppConfig.applicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);

                try
                {
                    System.IO.File.Delete(downloadResult.InstallerPath);
                }
                catch
                {
                    // Ignore
                }
            }
        }

        /// <summary>
        /// Ask the user whether to run the downloaded installer and start it.
        /// The installer is deleted when the user declines or it cannot be started.
        /// </summary>
        internal static void LaunchInstaller(DownloadResult downloadResult)
        {
            // Takes no UpdateInfo, so the installation message is shown without version arguments,
            // and confirmation is by OK rather than Yes.
            if (downloadResult.HasError)
            {
                MessageBox.Show(AppConfig.updateNotInstalledMessage, AppConfig.applicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);
                return;
            }

            if (MessageBox.Show(AppConfig.updateInstallationMessage, AppConfig.applicationTitle, MessageBoxButton.OKCancel, MessageBoxImage.Question) != MessageBoxResult.OK)
            {
                try
                {
                    System.IO.File.Delete(downloadResult.InstallerPath);
                }
                catch
                {
                    // Ignore
                }
                return;
            }

            try
            {
                // Follows the same order as InstallUpdate: start the installer first, then call
                // ShutdownAndExit, with the installer deleted only if this block throws.
                Process.Start(downloadResult.InstallerPath);
                DataFolderLocator.ShutdownAndExit();
            }
            catch (Exception)
            {
                MessageBox.Show(AppConfig.updateInstallationExceptionMessage, AppConfig.applicationTitle, MessageBoxButton.OK, MessageBoxImage.Warning);

                try
                {
                    System.IO.File.Delete(downloadResult.InstallerPath);
                }
                catch
                {
                    // Ignore
                }
            }
        }
    }
}
