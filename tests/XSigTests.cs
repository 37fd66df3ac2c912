/*
 * Checks the XSig token classes: encoding tokens through XSigTokenStreamWriter into a stream,
 * whether the writer closes that stream, the index limits on offsets, and turning a state object
 * into tokens and back. The expected byte array is the fixed encoding of the four tokens written,
 * including two on index 1.
 */
using System;
using System.Linq;
using AudioTheme;
using Crestron.SimplSharp.CrestronIO;
using XSigUtilityLibrary.Intersystem;
using XSigUtilityLibrary.Intersystem.Serialization;
using XSigUtilityLibrary.Intersystem.Tokens;
using Xunit;

namespace Tests
{
    public class XSigTests
    {
        [Fact]
        public void TokensEncodeInXSigFormatThroughTheStreamWriter()
        {
            using (var stream = new MemoryStream())
            {
                // Passing true leaves the stream open after the writer is disposed, so its bytes
                // can still be read afterwards.
                using (var writer = new XSigTokenStreamWriter(stream, true))
                {
                    writer.WriteXSigData(new XSigToken[] { new XSigSerialToken(200, "Hi"), new XSigDigitalToken(1, true), new XSigDigitalToken(1, false), new XSigDigitalToken(300, true) });
                }
                Assert.Equal(new byte[] { 0xC9, 0x47, (byte)'H', (byte)'i', 0xFF, 0x80, 0x00, 0xA0, 0x00, 0x82, 0x2B }, stream.ToArray());
                Assert.True(stream.CanRead);
            }
        }

        [Fact]
        public void WriterDisposesTheStreamUnlessLeftOpen()
        {
            var stream = new MemoryStream();
            // Passing false makes disposing the writer dispose the stream as well.
            new XSigTokenStreamWriter(stream, false).Dispose();
            Assert.False(stream.CanRead);
        }

        [Fact]
        public void AnOffsetPastTheIndexRangeThrows()
        {
            // The highest accepted index is 1024 for serial tokens and 4096 for digital ones: 1000
            // plus 24 and 4000 plus 96 reach those limits, and one more throws.
            Assert.Equal(1024, new XSigSerialToken(1000, "x").GetTokenWithOffset(24).Index);
            Assert.Throws<ArgumentOutOfRangeException>(() => new XSigSerialToken(1000, "x").GetTokenWithOffset(25));
            Assert.Equal(4096, new XSigDigitalToken(4000, true).GetTokenWithOffset(96).Index);
            Assert.Throws<ArgumentOutOfRangeException>(() => new XSigDigitalToken(4000, true).GetTokenWithOffset(97));
        }

        [Fact]
        public void StateObjectRoundTripsAndRejectsOtherTokens()
        {
            // Active is written as a digital token at index 1 and Message as a serial token at
            // index 2.
            var tokens = new AudioFXclass.StateObject { Active = true, Message = "Ready" }.Serialize().ToArray();
            Assert.Equal(XSigTokenType.Digital, tokens[0].TokenType);
            Assert.Equal(1, tokens[0].Index);
            Assert.Equal(XSigTokenType.Serial, tokens[1].TokenType);
            Assert.Equal(2, tokens[1].Index);

            var back = new AudioFXclass.StateObject().Deserialize<AudioFXclass.StateObject>(tokens);
            Assert.True(back.Active);
            Assert.Equal("Ready", back.Message);

            var sink = new AudioFXclass.StateObject();
            // Deserialize throws when a token's type does not match the property at its index,
            // here digital at 2 or serial at 1.
            Assert.Throws<XSigSerializationException>(() => sink.Deserialize<AudioFXclass.StateObject>(new XSigToken[] { new XSigDigitalToken(2, true) }));
            Assert.Throws<XSigSerializationException>(() => sink.Deserialize<AudioFXclass.StateObject>(new XSigToken[] { new XSigSerialToken(1, "x") }));
        }
    }
}
