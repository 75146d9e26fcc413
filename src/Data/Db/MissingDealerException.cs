/*
 * Exception type with the four usual constructors: none, message, message with an inner exception,
 * and the protected serialization constructor that [Serializable] needs for deserialization.
 */
using System;
using System.Runtime.Serialization;

namespace Expand.Data.Db
{
    [Serializable]
    public class MissingDealerException : Exception
    {
        public MissingDealerException()
        { }

        public MissingDealerException(string message) : base(message)
        { }

        public MissingDealerException(string message, Exception innerException) : base(message, innerException)
        { }

        protected MissingDealerException(SerializationInfo info, StreamingContext context) : base(info, context)
        { }
    }
}
