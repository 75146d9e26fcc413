/*
 * Exception type following the standard pattern: an empty constructor, one with a message, one
 * that also wraps an inner exception, and the protected one used when a serialized instance is
 * rebuilt.
 */
using System;
using System.Runtime.Serialization;

namespace Expand.Data.Db
{
    [Serializable]
    public class MissingUsernameException : Exception
    {
        public MissingUsernameException()
        { }

        public MissingUsernameException(string message) : base(message)
        { }

        public MissingUsernameException(string message, Exception innerException) : base(message, innerException)
        { }

        protected MissingUsernameException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
