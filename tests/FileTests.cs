/*
 * Checks two C-string helpers of the canvas: getFileSize on a real temp file and on a deleted one,
 * and CSVtoArray on comma lists.
 */
using System.IO;
using System.Text;
using Xunit;

public unsafe class FileTests
{
    private static byte[] cstr(string s)
    {
        return Encoding.Default.GetBytes(s + "\0");
    }

    [Fact]
    public void FileSizeOfARealFileAndOfAMissingOne()
    {
        MainCanvas c = Play.start();
        string fn = Path.GetTempFileName();
        File.WriteAllBytes(fn, new byte[5]);
        fixed (byte* p = cstr(fn))
        {
            Assert.Equal(5u, c.getFileSize((sbyte*)p));
        }
        File.Delete(fn);
        fixed (byte* p = cstr(fn))
        {
            // Once the file is deleted, the open fails and the size reads 0xFFFFFFFF.
            Assert.Equal(0xFFFFFFFFu, c.getFileSize((sbyte*)p));
        }
    }

    [Fact]
    public void CSVFieldsParseAsTheCRuntimeDoes()
    {
        MainCanvas c = Play.start();
        fixed (byte* a = cstr("12, -3,x7,+7z"), b = cstr(""), d = cstr("5,"))
        {
            // Fields parse as atoi does, so x7 gives 0 and +7z gives 7. An empty string gives
            // null, and a trailing comma adds no field.
            Assert.Equal(new[] { 12, -3, 0, 7 }, c.CSVtoArray((sbyte*)a));
            Assert.Null(c.CSVtoArray((sbyte*)b));
            Assert.Equal(new[] { 5 }, c.CSVtoArray((sbyte*)d));
        }
    }
}
