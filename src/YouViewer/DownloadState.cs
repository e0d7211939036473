/*
 * The two states an entry has: still to be done, or ended, whether finished or failed.
 */
namespace YouViewer {
	internal enum DownloadState {
		Waiting,
		Terminated
	}
}
