/*
 * Checks the shared helpers in Global: serial numbers turned into grouped text and back,
 * little-endian integer reads from a byte offset, and the debug trace written to Trace listeners.
 * The serial test pins the thread culture and the trace test adds its own listener, and each
 * restores what it changed so later tests are not affected.
 */
using System;
using System.Diagnostics;
using System.Globalization;
using System.IO;
using System.Threading;
using Xunit;

namespace NortaRel.Tests
{
    /// <summary>Serial number text, little-endian readers, the debug trace.</summary>
    public class GlobalTests
    {
        [Fact]
        public void SerialNumbers_GoToTextAndBack_WithPrefixAndGroups()
        {
            CultureInfo culture = Thread.CurrentThread.CurrentCulture;
            // The expected texts use commas as group separators, so the invariant culture is set;
            // finally restores the caller's culture.
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            try
            {
                // The top four bits are the prefix digit and the low 28 bits the number, always
                // nine digits in groups, so 0x10000000 + 1234567 is prefix 1 with 001,234,567.
                Assert.Equal("1,001,234,567", Global.SeriennummerToString(0x10000000 + 1234567));
                Assert.Equal("001,234,567", Global.SeriennummerToString(1234567));
                // With the second argument true, a zero prefix is written as "0,"; without it the
                // prefix is left off.
                Assert.Equal("0,001,234,567", Global.SeriennummerToString(1234567, true));
                Assert.Equal(0x10000000u + 1234567, Global.StringToSeriennummer("1,001,234,567"));
                Assert.Equal(1234567u, Global.StringToSeriennummer("001,234,567"));
                // A plain number above 0xFFFFFFF carries the prefix in its first digit.
                Assert.Equal(0x10000000u + 1234567, Global.StringToSeriennummer("1001234567"));
                Assert.Equal(0u, Global.StringToSeriennummer("9,001,234,567"));   // prefix above 8
                Assert.Equal(0u, Global.StringToSeriennummer("001,2x4,567"));
                Assert.Equal(0u, Global.StringToSeriennummer(""));
                // 0x10000000 is prefix 1 with number 0 and is rejected, while 1 is accepted.
                Assert.False(Global.IsSerialnumberValid(0x10000000));
                Assert.True(Global.IsSerialnumberValid(1));
            }
            finally
            {
                Thread.CurrentThread.CurrentCulture = culture;
            }
        }

        [Fact]
        public void LittleEndianReaders_ReadFromTheirPosition_WithSign()
        {
            byte[] data = { 0xAA, 0x78, 0x56, 0x34, 0x12, 0x00, 0x80 };
            // Bytes 1 to 4 are 78 56 34 12, read low byte first as 0x12345678; int16 at 5 reads 00
            // 80 as 0x8000, which is -32768.
            Assert.Equal(0x12345678u, Global.uInt32(data, 1));
            Assert.Equal(0x5678, Global.uint16(data, 1));
            Assert.Equal(-32768, Global.int16(data, 5));
            Assert.Equal(-1, Global.int16(new byte[] { 0xFF, 0xFF }, 0));
            Assert.Equal(0x1234, Global.int16(data, 3));
        }

        [Fact]
        public void DebugTrace_IndentsContinuationLines_AndLogsExceptionsWithTheirInner()
        {
            StringWriter text = new StringWriter();
            TextWriterTraceListener listener = new TextWriterTraceListener(text);
            Trace.Listeners.Add(listener);
            try
            {
                Global.debug("first\r\nsecond");
                Global.debug(new InvalidOperationException("outer", new IOException("inner")));
                Trace.Flush();
            }
            finally
            {
                Trace.Listeners.Remove(listener);
            }
            string trace = text.ToString();
            // Continuation lines of a message get two tabs and four spaces, and the inner
            // exception's message follows on its own line.
            Assert.Contains("   first\r\n\t\t    second\r\n", trace);
            Assert.Contains("outer\r\nInner Exception: inner\r\n", trace);
        }
    }
}
