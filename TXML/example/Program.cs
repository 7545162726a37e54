/*
 * Values go in under a section name or under an empty one, and are read back with the matching
 * overload: section and key, or key alone, each with a fallback value. The writer is closed before
 * the reader opens the file, and the raw XML is printed before the single values.
 */
using System;
using System.IO;
using TXML;

// Writes settings.xml in the given folder (default: the current one) and reads it back.
static class Program
{
    static void Main(string[] args)
    {
        string folder = args.Length > 0 ? args[0] : Directory.GetCurrentDirectory();
        TXmlWriter writer = new TXmlWriter(folder, "settings.xml", "settings");
        writer.WriteString("window", "title", "TXML example");
        writer.WriteInt32("window", "width", 640);
        writer.WriteDouble("", "scale", 1.5);
        writer.WriteBoolean("", "visible", true);
        writer.Close();

        TXmlReader reader = new TXmlReader(folder, "settings.xml");
        Console.WriteLine(reader.GetXmlText());
        Console.WriteLine("title = " + reader.GetString("window", "title", ""));
        Console.WriteLine("width = " + reader.GetInt32("window", "width", 0));
        Console.WriteLine("scale = " + reader.GetDouble("scale", 0));
        Console.WriteLine("visible = " + reader.GetBoolean("visible", false));
        Console.WriteLine("missing = " + reader.GetString("missing", "(default)"));
    }
}
