using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Pipes;
using System.Threading;
using System.Windows;

namespace Downloads {
	/// <summary>
	/// An application that receives the command line of a second start.
	/// </summary>
	internal interface ISingleInstanceApp {
		bool SignalExternalCommandLineArgs(IList<string> args);
	}

	/// <summary>
	/// Keeps one instance a user: the first start holds a named mutex and listens on a named pipe;
	/// a second start hands its arguments to the first over the pipe and ends.
	/// </summary>
	internal static class SingleInstanceGuard<TApplication> where TApplication : Application, ISingleInstanceApp {
		private static Mutex singleInstanceMutex;
		private static string channelName;

		internal static bool InitializeAsFirstInstance(string uniqueName) {
			// The domain and user name are part of the name, so each user gets a separate mutex
			// and pipe.
			channelName = uniqueName + "_" + Environment.UserDomainName + "_" + Environment.UserName;
			bool firstInstance;
			// firstInstance is true only when this call created the mutex, which this process then
			// owns until Cleanup.
			singleInstanceMutex = new Mutex(true, channelName, out firstInstance);
			if (firstInstance) {
				new Thread(ListenForArguments) { IsBackground = true }.Start();
			} else {
				SignalFirstInstance(NativeCommandLine.SplitCommandLine(Environment.CommandLine));
			}
			return firstInstance;
		}

		internal static void Cleanup() {
			if (singleInstanceMutex != null) {
				// ReleaseMutex throws unless called on the thread that acquired the mutex.
				singleInstanceMutex.ReleaseMutex();
				singleInstanceMutex.Close();
				singleInstanceMutex = null;
			}
		}

		private static void SignalFirstInstance(string[] args) {
			try {
				using (var pipe = new NamedPipeClientStream(".", channelName, PipeDirection.Out)) {
					// Waits at most 3000 ms; on a timeout the arguments are dropped silently.
					pipe.Connect(3000);
					using (var writer = new StreamWriter(pipe)) {
						foreach (string arg in args) {
							writer.WriteLine(arg);
						}
					}
				}
			} catch (TimeoutException) {
			}
		}

		private static void ListenForArguments() {
			while (true) {
				var args = new List<string>();
				// A new server stream per connection; each line is one argument, and reading ends
				// when the client closes.
				using (var pipe = new NamedPipeServerStream(channelName, PipeDirection.In)) {
					pipe.WaitForConnection();
					using (var reader = new StreamReader(pipe)) {
						string line;
						while ((line = reader.ReadLine()) != null) {
							args.Add(line);
						}
					}
				}
				Application application = Application.Current;
				if (application != null) {
					// BeginInvoke hands the arguments to the UI thread without blocking this
					// listener.
					application.Dispatcher.BeginInvoke(new Action(() => ((TApplication)application).SignalExternalCommandLineArgs(args)));
				}
			}
		}
	}

	/// <summary>
	/// Window messages, as NativeCommandLine.WindowMessageHandler receives them.
	/// </summary>
	internal enum WindowMessage {
		Null = 0x0000,
		Destroy = 0x0002,
		Close = 0x0010,
		CopyData = 0x004A
	}
}
