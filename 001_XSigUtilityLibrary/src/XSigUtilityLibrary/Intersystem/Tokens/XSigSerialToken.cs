using System;
using XSigUtilityLibrary.Intersystem.Tokens;

namespace XSigUtilityLibrary.Intersystem.Tokens
{
    public sealed class XSigSerialToken : XSigToken
    {
        private readonly string _value;

        public XSigSerialToken(int index, string value)
            : base(index)
        {
            if (value == null) throw new ArgumentNullException("value");
            if (index > 1024 || index < 1) throw new ArgumentOutOfRangeException("index");

            this._value = value;
        }

        public string Value
        {
            get { return _value; }
        }

        public override XSigTokenType TokenType
        {
            get { return XSigTokenType.Serial; }
        }

        public override byte[] GetBytes()
        {
            // Code page 28591 is ISO-8859-1, so each character becomes exactly one byte, and
            // characters outside Latin-1 are replaced.
            byte[] serialBytes = System.Text.Encoding.GetEncoding(28591).GetBytes(this.Value);
            // Two header bytes, then the string bytes, then one 0xff terminator.
            byte[] result = new byte[serialBytes.Length + 3];

            // Assign the high bits of the index then the low bits
            result[0] = (byte) (0xc8 | (((Index - 1) >> 7) & 0x07));
            // The index goes out zero-based in 10 bits. For example, index 200 sends 199, giving
            // bytes 0xc9 and 0x47.
            result[1] = (byte) ((Index - 1) & 0x7f);

            // copy the serial data into the array
            System.Buffer.BlockCopy(serialBytes, 0, result, 2, serialBytes.Length);

            // terminating token
            result[result.Length - 1] = 0xff;

            return result;
        }

        public override XSigToken GetTokenWithOffset(int offset)
        {
            if (offset == 0) return this;

            // The constructor checks the shifted index again, so an offset that takes it past 1024
            // throws.
            return new XSigSerialToken(Index + offset, Value);
        }

        public override string ToString()
        {
            return Index.ToString() + " = \"" + Value + "\"";
        }
    }
}
