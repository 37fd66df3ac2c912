/*
 * Exception type for XSig serialization errors, with three constructors that each pass their
 * arguments straight to Exception.
 */
using System;

namespace XSigUtilityLibrary.Intersystem.Serialization
{
    public class XSigSerializationException : Exception
    {
        public XSigSerializationException()
            : base()
        {

        }

        public XSigSerializationException(String message)
            : base(message)
        {

        }

        public XSigSerializationException(String message, Exception inner)
            : base(message, inner)
        {

        }
    }
}
