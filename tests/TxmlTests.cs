using System.IO;
using TXML;
using Xunit;

public class TxmlTests
{
    [Fact]
    public void PrefixNamesAreNotConfused()
    {
        string path = Path.GetTempFileName();
        File.WriteAllText(path, "<root><bb>1</bb><b>2</b></root>");
        TXmlReader reader = new TXmlReader(path);
        Assert.Equal("2", reader.GetString("b", ""));
    }
}
