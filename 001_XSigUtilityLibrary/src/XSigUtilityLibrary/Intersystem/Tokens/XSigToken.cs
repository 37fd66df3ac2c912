/*
 * Base for XSig tokens: stores the join index unchecked, while subclasses supply the token type,
 * encoded bytes and an index-shifted copy.
 */
using System;
using XSigUtilityLibrary.Intersystem.Serialization;

namespace XSigUtilityLibrary.Intersystem.Tokens
{
    public abstract class XSigToken
    {
        private readonly int _index;

        public abstract XSigTokenType TokenType { get; }

        public abstract byte[] GetBytes();

        public abstract XSigToken GetTokenWithOffset(int offset);

        protected XSigToken(int index)
        {
            _index = index;
        }

        public int Index
        {
            get { return _index; }
        }
    }
}
