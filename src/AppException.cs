/*
 * A sealed internal exception type, created with or without a message.
 */
using System;

namespace Downloads {
	internal sealed class AppException : Exception {
		internal AppException() {
		}

		internal AppException(string message) : base(message) {
		}
	}
}
