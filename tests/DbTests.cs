/*
 * Runs RENRELOR.Base's database helpers against the configured database: config lookup by name,
 * padded sequence numbers, and attachment records filtered by group and type. Each test builds its
 * names and keys from fresh GUIDs, so rows left by earlier runs cannot match. The assembly
 * attribute makes the assembly's tests run one after another rather than in parallel.
 */
using System;
using System.Data;
using RENRELOR.Base;
using RENRELOR.Base.DB;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class DbTests
{
    /// <summary>
    /// 32 hex digits with no dashes.
    /// </summary>
    static string Guid() { return System.Guid.NewGuid().ToString("N"); }

    [Fact]
    public void ConfigValueIsReadByName()
    {
        string name = "cfg" + Guid();
        new RENRELOR.Base.DB.Common().ExecuteNonQuery("insert into XD_sys_config(sys_cfgname, sys_cfgValue) values ('" + name + "', 'Files2')");
        Assert.Equal("Files2", F_Config.GetConFigValue(name));
        // A name that has no row gives an empty string, not null.
        Assert.Equal("", F_Config.GetConFigValue(name + "x"));
    }

    [Fact]
    public void NextSequenceNumIsPadded()
    {
        string name = "sn" + Guid();
        // A fresh name starts at 1, padded to five digits; once a row holding 41 exists for the
        // name and 'A', the next number is 42, shown as 00042.
        Assert.Equal("00001", SequenceNum.GetNextSequenceNum(name, "A", 5));
        new RENRELOR.Base.DB.Common().ExecuteNonQuery("insert into CreatedFactoryAlg.XD_SequenceNum values ('" + name + "', 'A', 41)");
        Assert.Equal("00042", SequenceNum.GetNextSequenceNum(name, "A", 5));
    }

    [Fact]
    public void AttachmentsByGroup()
    {
        MultiAttach attach = new MultiAttach();
        string group = Guid(), other = Guid(), a1 = Guid(), a2 = Guid(), a3 = Guid();
        attach.Insert(a1, "a.txt", 100, ".txt", "Files/T/" + a1 + "/a.txt", group, "T", "u", "User", DateTime.Now);
        attach.Insert(a2, "b.doc", 250, ".doc", "Files/U/" + a2 + "/b.doc", group, "U", "u", "User", DateTime.Now);
        attach.Insert(a3, "c.txt", 7, ".txt", "Files/T/" + a3 + "/c.txt", other, "T", "u", "User", DateTime.Now);

        Assert.Equal(2, attach.SelectbyGroupGuid(group).Count);
        DataView typed = attach.SelectbyGroupGuid(group, "U");
        Assert.Equal(1, typed.Count);
        Assert.Equal("b.doc", typed[0]["FileName"]);
        // Only the group's two files count, 100 + 250 = 350 bytes; the third file is in another
        // group, and an unknown group sums to 0.
        Assert.Equal(350, attach.upLoadedFileSize(group));
        Assert.Equal(2, attach.upLoadedFileCount(group));
        Assert.Equal(0, attach.upLoadedFileSize(Guid()));
        Assert.Equal(250, attach.GetFileSizebyUGuid(a2));
        Assert.Equal(0, attach.GetFileSizebyUGuid(Guid()));
        F_Attachment entity = attach.GetEntity(a3);
        Assert.Equal(other, entity.GroupGuid);
        Assert.Equal(7, entity.FileSize);
        Assert.True(attach.Select().Count >= 3);

        attach.Delete(a1);
        Assert.Equal(1, attach.upLoadedFileCount(group));
        // A deleted key gives an entity whose AttGuid is empty rather than null.
        Assert.Equal("", attach.GetEntity(a1).AttGuid);
    }
}
