using System;
using System.IO;
using XSigUtilityLibrary.Intersystem.Tokens;

namespace XSigUtilityLibrary.Intersystem
{
    /// <summary>
    /// Writes XSig tokens to a stream, each token's bytes in order. Disposing it flushes the stream,
    /// and disposes it too unless leaveOpen was given.
    /// </summary>
    public sealed class XSigTokenStreamWriter : IDisposable
    {
        private readonly Stream _stream;
        private readonly bool _leaveOpen;

        public XSigTokenStreamWriter(Stream stream, bool leaveOpen)
        {
            if (stream == null) throw new ArgumentNullException("stream");

            _stream = stream;
            _leaveOpen = leaveOpen;
        }

        public void WriteXSigData(XSigToken[] tokens)
        {
            foreach (var token in tokens)
            {
                byte[] bytes = token.GetBytes();
                _stream.Write(bytes, 0, bytes.Length);
            }
        }

        public void Dispose()
        {
            _stream.Flush();
            if (!_leaveOpen) _stream.Dispose();
        }
    }
}
