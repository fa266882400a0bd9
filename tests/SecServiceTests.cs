/*
 * Checks that dbSecService, writing to a fresh temporary save file, keeps one line per
 * twelve-character key so that a later number replaces the earlier one, and that reads match on
 * the first twelve characters of the key.
 */
using System;
using System.IO;
using PeldaLin.GARVODOR.SecService;
using Xunit;

namespace PeldaLin.Tests
{
    public class SecServiceTests
    {
        [Fact]
        public void LastInvoiceRecordIsKeptPerTwelveCharacterKey()
        {
            // A fresh file name for each run, so lines from an earlier run cannot answer the
            // reads; the finally block deletes it.
            dbSecService.savefile = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".gx");
            try
            {
                dbSecService.writeFPID("123456789012 00000001");
                dbSecService.writeFPID("999999999999 00000005");
                dbSecService.writeFPID("123456789012 00000002");
                Assert.Equal("00000002", dbSecService.readBeforFPID("123456789012xxxx"));
                Assert.Equal("00000005", dbSecService.readBeforFPID("999999999999"));
                Assert.Equal("", dbSecService.readBeforFPID("000000000000"));
                // Three writes leave two lines: the second write for 123456789012 replaced that
                // key's line instead of adding a third.
                Assert.Equal(2, File.ReadAllLines(dbSecService.savefile).Length);
            }
            finally
            {
                File.Delete(dbSecService.savefile);
            }
        }
    }
}
