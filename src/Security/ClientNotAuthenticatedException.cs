/*
 * Exception for a client that is not authenticated, with the usual constructors; the protected one
 * rebuilds it from serialized data.
 */
using System;
using System.Runtime.Serialization;

namespace Expand.Security {
	public class ClientNotAuthenticatedException : Exception {

		public ClientNotAuthenticatedException() {
		}

		public ClientNotAuthenticatedException(string message)
			: base(message) {
		}

		public ClientNotAuthenticatedException(string message, Exception innerException)
			: base(message, innerException) {
		}

		protected ClientNotAuthenticatedException(SerializationInfo info, StreamingContext context)
			: base(info, context) {
		}
	}

}
