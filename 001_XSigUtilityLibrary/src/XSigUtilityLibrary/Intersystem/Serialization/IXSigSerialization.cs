/*
 * Declares a contract for objects that turn themselves into XSig tokens and rebuild a typed
 * instance from a token sequence.
 */
using System.Collections.Generic;
using XSigUtilityLibrary.Intersystem.Tokens;
// ReSharper disable TypeParameterCanBeVariant

namespace XSigUtilityLibrary.Intersystem.Serialization
{
    public interface IXSigSerialization
    {
        IEnumerable<XSigToken> Serialize();
        T Deserialize<T>(IEnumerable<XSigToken> tokens) where T : class, IXSigSerialization;
    }
}
