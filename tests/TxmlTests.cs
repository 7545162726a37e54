/*
 * Tests TXML's reader and writer of small XML files: lookups by parent, name and 1-based index,
 * typed getters with defaults, deleting items, and listing top-level nodes. Each test works in a
 * fresh temporary folder.
 */
using System;
using System.IO;
using TXML;
using Xunit;

public class TxmlTests
{
    static string NewDir()
    {
        string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        return dir;
    }

    [Fact]
    public void PrefixNamesAreNotConfused()
    {
        string path = Path.Combine(NewDir(), "p.xml");
        // bb comes before b, so a lookup of b must not stop at bb.
        File.WriteAllText(path, "<root><bb>1</bb><b>2</b></root>");
        TXmlReader reader = new TXmlReader(path);
        Assert.Equal("2", reader.GetString("b", ""));
        Assert.Equal(2, reader.GetInt32("b", 0));

        TXmlWriter writer = new TXmlWriter(path, "root");
        // An empty parent addresses the top level, and the existing b is rewritten in place.
        writer.WriteInt32("", "b", 3);
        Assert.Equal("<root><bb>1</bb><b>3</b></root>", writer.GetTXmlReader().GetXmlText());
        writer.DeleteItem("", 1, "b", 1);
        Assert.Equal("<root><bb>1</bb></root>", writer.GetTXmlReader().GetXmlText());

        // This file has two top-level elements and no root: the root name given to the writer is
        // not added, and deleting the first b leaves only c.
        File.WriteAllText(path, "<b>1</b><c>2</c>");
        writer = new TXmlWriter(path, "root");
        writer.DeleteItem("", 1, "b", 1);
        Assert.Equal("<c>2</c>", writer.GetTXmlReader().GetXmlText());
    }

    [Fact]
    public void WrittenFileIsReadBack()
    {
        string dir = NewDir();
        TXmlWriter writer = new TXmlWriter(dir, "w.xml", "root");
        writer.WriteInt32("m", "i", 7);
        writer.WriteDouble("m", "d", 2.5);
        writer.WriteBoolean("", "flag", true);
        writer.WriteString("", "s", "one");
        // Index 2 of s at the top level writes a second s after the one holding one.
        writer.WriteString("", 1, "s", 2, "two");
        writer.WriteString("m", 1, "s", 1, "inner");
        writer.AddEmptyNode("empty");
        writer.WriteString("", "gone", "x");
        writer.DeleteItem("", 1, "gone", 1);
        writer.Close();

        TXmlReader reader = new TXmlReader(dir, "w.xml");
        Assert.Equal(7, reader.GetInt32("m", "i", 0));
        // The name-and-index form finds i even though it lies inside m.
        Assert.Equal(7, reader.GetInt32("i", 1, 0));
        Assert.Equal(2.5, reader.GetDouble("m", 1, "d", 1, 0));
        Assert.True(reader.GetBoolean("flag", false));
        Assert.Equal("inner", reader.GetString("m", "s", ""));
        // Indexes count every s in document order, nested ones too: inner inside m is 1, one is 2,
        // two is 3.
        Assert.Equal("two", reader.GetString("", 1, "s", 3, ""));
        // An empty node gives empty text, not the default, while a deleted node gives the default.
        Assert.Equal("", reader.GetString("empty", "default"));
        Assert.Equal("default", reader.GetString("gone", "default"));
        Assert.Equal(-1, reader.GetInt32("missing", 1, -1));
        Assert.Equal(0.5, reader.GetDouble("missing", 0.5));
        Assert.False(reader.GetBoolean("m", "missing", false));
        // After Close, the file read anew matches the writer's own view.
        Assert.Equal(reader.GetXmlText(), writer.GetTXmlReader().GetXmlText());
    }

    [Fact]
    public void NodeListsAndMissingFile()
    {
        string path = Path.Combine(NewDir(), "n.xml");
        File.WriteAllText(path, "<?xml version=\"1.0\"?><a>1</a><b id=\"2\"><c>2</c><d/></b><a>3</a>");
        TXmlReader reader = new TXmlReader(path);
        // Lists the top-level names in order, with repeats and without the declaration;
        // GetNodeName counts from 1, so 2 is b.
        Assert.Equal(new[] { "a", "b", "a" }, reader.GetNodes());
        Assert.Equal(3, reader.GetNumberOfNodes());
        Assert.Equal("b", reader.GetNodeName(2));
        Assert.Equal("3", reader.GetString("a", 2, ""));
        File.WriteAllText(path, "<?xml version=\"1.0\"?><root><a>1</a><b><c/></b></root>");
        // GetOCNodes returns the children of the root element.
        Assert.Equal(new[] { "a", "b" }, new TXmlReader(path).GetOCNodes());
        Assert.Throws<FileNotFoundException>(() => new TXmlReader(path + ".none"));
    }
}
