using System;
using XSigUtilityLibrary.Intersystem.Tokens;

namespace XSigUtilityLibrary.Intersystem.Tokens
{
    public sealed class XSigDigitalToken : XSigToken
    {
        private readonly bool _value;

        public XSigDigitalToken(int index, bool value)
            : base(index)
        {
            if (index > 4096 || index < 1) throw new ArgumentOutOfRangeException("index");

            this._value = value;
        }

        public bool Value
        {
            get { return _value; }
        }

        public override XSigTokenType TokenType
        {
            get { return XSigTokenType.Digital; }
        }

        public override byte[] GetBytes()
        {
            // The index goes out zero-based in 12 bits: the high five bits after the header bits
            // (0x20 set for a low value), then the low seven bits. Index 1 high gives 0x80 0x00.
            return new[]
            {
                (byte) (0x80 | (Value ? 0x00 : 0x20) | (((Index - 1) >> 7) & 0x1F)),
                (byte) ((Index - 1) & 0x7F)
            };
        }

        public override XSigToken GetTokenWithOffset(int offset)
        {
            if (offset == 0) return this;

            // The constructor checks the shifted index again, so an offset that takes it past 4096
            // throws.
            return new XSigDigitalToken(Index + offset, Value);
        }
    }
}
