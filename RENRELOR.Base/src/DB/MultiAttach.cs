/*
 * Reads, counts, inserts and deletes rows of the F_Attachment table, where each row describes one
 * uploaded file that belongs to a group. MultiAttach keeps only a connection-string name taken at
 * construction. Every method opens its own Database through the Enterprise Library factory, builds
 * one SQL text, binds named parameters and runs it. Each query has a SQL Server form, using
 * (nolock) hints and isnull/convert, and another form using nvl/to_char; Conn.IsSQLServerDB picks
 * one on each call. GetEntity maps a result row onto the F_Attachment data class below, whose
 * properties mirror the table's columns.
 */
using System;
using System.Data;
using System.Linq;
using System.Data.Common;
using Microsoft.Practices.EnterpriseLibrary.Data;

namespace RENRELOR.Base.DB
{
    public class MultiAttach
    {
        /// <summary>
        /// The name stays fixed for the life of the instance, and every method resolves its
        /// Database from it, so no other setup call is needed before use.
        /// </summary>
        public MultiAttach()
        {
            this.DbName = Conn.GetConnectionStringName();
        }

        /// <summary>
        /// Connection-string name handed to DatabaseProviderFactory.Create in every method; it is
        /// the only state the methods share.
        /// </summary>
        string DbName;
        /// <summary>
        /// 获得所有附件列表。
        /// </summary>
        /// <returns>附件列表</returns>
        public DataView Select()
        {
            // A new Database object is created on each call rather than cached, so the methods can
            // be called independently and in any order.
            Database db = new DatabaseProviderFactory().Create(DbName);
            string CommandText = "";
            // The (nolock) table hint is SQL Server syntax, so the other dialect gets the plain
            // query; either way the view holds every column of every row, unfiltered and
            // unordered.
            if (Conn.IsSQLServerDB(db))
                CommandText = "select * from F_Attachment (nolock) ";
            else CommandText = "select * from F_Attachment ";
            DbCommand dbcmd = db.GetSqlStringCommand(CommandText);
            return db.ExecuteDataSet(dbcmd).Tables[0].DefaultView;
        }

        /// <summary>
        /// 获取所有已上传附件总大小。
        /// </summary>
        /// <param name="groupguid">附件组</param>
        /// <returns>附件大小(单位KB)</returns>
        public int upLoadedFileSize(string GroupGuid)
        {
            Database db = new DatabaseProviderFactory().Create(DbName);
            string CommandText = "";

            // sum over zero matching rows yields NULL, so isnull/nvl turn it into 0, and a group
            // with no attachments returns 0 instead of failing in Convert.ToInt32. The command
            // object is created at the end of the else line and serves both branches.
            if (Conn.IsSQLServerDB(db))
                CommandText = "select isnull(sum(FileSize),0) as FileSize from F_Attachment (nolock) where groupguid = @GroupGuid";
            else
                CommandText = "select nvl(sum(FileSize),0) as FileSize from F_Attachment where GroupGuid=@GroupGuid"; DbCommand dbcmd = db.GetSqlStringCommand(CommandText);
            // The group value is bound as a parameter rather than spliced into the SQL text, and
            // both dialect strings use the same @GroupGuid name.
            db.AddInParameter(dbcmd, "@GroupGuid", DbType.String, GroupGuid);
            DataView dv = db.ExecuteDataSet(dbcmd).Tables[0].DefaultView;
            // An aggregate query without grouping returns one row even when nothing matches, so
            // this 0 fallback only guards against an empty result set.
            if (dv.Count > 0)
                return Convert.ToInt32(dv[0]["FileSize"]);
            else
                return 0;
        }


        /// <summary>
        /// 获取所有已上传附件总数。
        /// </summary>
        /// <param name="groupguid">附件组</param>
        /// <returns>附件数量</returns>
        public int upLoadedFileCount(string GroupGuid)
        {
            Database db = new DatabaseProviderFactory().Create(DbName);
            string CommandText = "";
            if (Conn.IsSQLServerDB(db))
                CommandText = "select isnull(count(*),0) as count from F_Attachment (nolock) where groupguid = @GroupGuid";
            else
                CommandText = "select nvl(count(*),0) as count from F_Attachment where GroupGuid = @GroupGuid";
            DbCommand dbcmd = db.GetSqlStringCommand(CommandText);
            db.AddInParameter(dbcmd, "@GroupGuid", DbType.String, GroupGuid);
            DataView dv = db.ExecuteDataSet(dbcmd).Tables[0].DefaultView;
            // count(*) is never NULL, so the wrapper and the Count check only keep the same shape
            // as upLoadedFileSize; a group with three rows returns 3.
            if (dv.Count > 0)
                return Convert.ToInt32(dv[0]["count"]);
            else
                return 0;
        }


        /// <summary>
        /// 按组Guid获取附件信息列表。
        /// </summary>
        /// <param name="groupguid">附件组</param>
        /// <returns>附件信息列表</returns>
        public DataView SelectbyGroupGuid(string GroupGuid)
        {
            // Passing an empty GroupType takes the overload's unfiltered branch, so this returns
            // every attachment of the group whatever its type.
            return SelectbyGroupGuid(GroupGuid, "");
        }
        /// <summary>
        /// 按组Guid获取附件信息列表。
        /// </summary>
        /// <param name="groupguid">附件组</param>
        /// <returns>附件信息列表</returns>
        public DataView SelectbyGroupGuid(string GroupGuid, string GroupType)
        {
            Database db = new DatabaseProviderFactory().Create(DbName); string CommandText = "";
            // Records whether the SQL text contains @GroupType, so that the parameter is bound
            // only when its placeholder is present.
            bool useGroupType = true;
            if (Conn.IsSQLServerDB(db))
            {
                // Style 120 formats as yyyy-mm-dd hh:mi:ss, and varchar(10) keeps only the first
                // ten characters, so OptDate holds just the date part, matching the to_char format
                // of the other branch.
                CommandText = "select *,convert(varchar(10),AddDate,120) AS OptDate from F_Attachment (nolock) ";
                // Only the exact empty string drops the type filter; a null GroupType is not equal
                // to "" and takes the filtered branch, where it is bound as "" below.
                if (GroupType == "")
                {
                    CommandText += " where groupguid = @GroupGuid  order by AddDate desc";
                    useGroupType = false;
                }
                else
                    CommandText = CommandText + @"  where groupguid = @GroupGuid and grouptype = @GroupType order by AddDate desc";
            }
            else
            {
                // to_char with 'yyyy-mm-dd' gives OptDate the same text shape as the SQL Server
                // branch, so callers can read the column without knowing which database is in use.
                CommandText = "select *,to_char(AddDate,'yyyy-mm-dd') AS OptDate from F_Attachment ";
                if (GroupType == "")
                {
                    CommandText += " where groupguid = @GroupGuid  order by AddDate desc";
                    useGroupType = false;
                }
                else
                {
                    CommandText = CommandText + @" where groupguid = @GroupGuid and grouptype = @GroupType " +
                                "order by AddDate desc";
                }

            }

            DbCommand dbcmd = db.GetSqlStringCommand(CommandText);
            db.AddInParameter(dbcmd, "@GroupGuid", DbType.String, GroupGuid);
            // The ?? "" only matters for a null GroupType, which reached the filtered branch; the
            // query then compares grouptype with an empty string.
            if (useGroupType)
                db.AddInParameter(dbcmd, "@GroupType", DbType.String, GroupType ?? "");
            // Rows come back newest first by AddDate, and each carries the extra OptDate column.
            return db.ExecuteDataSet(dbcmd).Tables[0].DefaultView;
        }


        /// <summary>
        /// 获得某附件记录的大小。
        /// </summary>
        /// <param name="UGuid">附件表记录Guid</param>
        /// <returns>附件大小</returns>
        public int GetFileSizebyUGuid(string UGuid)
        {
            Database db = new DatabaseProviderFactory().Create(DbName); string CommandText = "";
            if (Conn.IsSQLServerDB(db))
                CommandText = "select FileSize from F_Attachment (nolock) where AttGuid = @UGuid";
            else
                CommandText = "select FileSize from F_Attachment where AttGuid = @UGuid";
            DbCommand dbcmd = db.GetSqlStringCommand(CommandText);
            db.AddInParameter(dbcmd, "@UGuid", DbType.String, UGuid);
            DataView dv = db.ExecuteDataSet(dbcmd).Tables[0].DefaultView;
            // A missing row and a NULL FileSize both return 0, so the return value alone cannot
            // tell the two cases apart.
            if (dv.Count > 0 && dv[0]["FileSize"] != DBNull.Value)
                return Convert.ToInt32(dv[0]["FileSize"]);
            else
                return 0;
        }

        /// <summary>
        /// 获得某附件记录。
        /// </summary>
        /// <param name="AttGuid">附件表的Guid</param>
        /// <returns>附件实体</returns>
        public F_Attachment GetEntity(string AttGuid)
        {
            Database db = new DatabaseProviderFactory().Create(DbName); string CommandText = "";
            if (Conn.IsSQLServerDB(db))
                CommandText = "select * from F_Attachment (nolock) where AttGuid = @AttGuid";
            else
                CommandText = "select * from F_Attachment where AttGuid = @AttGuid";
            DbCommand dbcmd = db.GetSqlStringCommand(CommandText);
            db.AddInParameter(dbcmd, "@AttGuid", DbType.String, AttGuid);
            // Starts from a default entity, so an unmatched AttGuid returns an object with empty
            // strings and zero values rather than null.
            F_Attachment fileinfo = new F_Attachment();
            DataView dv = db.ExecuteDataSet(dbcmd).Tables[0].DefaultView;
            // If several rows share the AttGuid, only the first row returned is mapped.
            if (dv.Count > 0)
            {
                fileinfo = RENRELOR.Base.Common.ConvertEntity<F_Attachment>(dv[0]);
            }
            return fileinfo;
        }

        /// <summary>
        /// 插入附录件记录。
        /// </summary>
        /// <param name="FileName">文件名称</param>
        /// <param name="FileSize">文件大小</param>
        /// <param name="FileType">文件类型</param>
        /// <param name="VirtualPath">文件保存路径</param>
        /// <param name="GroupGuid">附件组</param>
        /// <param name="AddUGuid">上传者Guid</param>
        /// <param name="AddUName">上传者姓名</param>
        /// <param name="AddDate">上传日期</param>
        public void Insert(string AttGuid, string FileName, long FileSize, string FileType, string VirtualPath, string GroupGuid, string GroupType, string AddUGuid, string AddUName, DateTime AddDate)
        {
            Database db = new DatabaseProviderFactory().Create(DbName); string CommandText = "";
            // The AttGuid is supplied by the caller and not generated here; that same value later
            // drives GetEntity, GetFileSizebyUGuid and Delete.
            if (Conn.IsSQLServerDB(db))
                CommandText = "insert into F_Attachment(AttGuid,FileName,FileSize,FileType,VirtualPath,GroupGuid,GroupType,AddUGuid,AddUName,AddDate) values(@AttGuid,@FileName,@FileSize,@FileType,@VirtualPath,@GroupGuid,@GroupType,@AddUGuid,@AddUName,@AddDate)";
            else
                CommandText = "insert into F_Attachment(AttGuid,FileName,FileSize,FileType,VirtualPath,GroupGuid,GroupType,AddUGuid,AddUName,AddDate) values(@AttGuid,@FileName,@FileSize,@FileType,@VirtualPath,@GroupGuid,@GroupType,@AddUGuid,@AddUName,@AddDate)";
            DbCommand dbcmd = db.GetSqlStringCommand(CommandText);
            db.AddInParameter(dbcmd, "@AttGuid", DbType.String, AttGuid);
            db.AddInParameter(dbcmd, "@FileName", DbType.String, FileName);
            db.AddInParameter(dbcmd, "@FileSize", DbType.Int32, FileSize);
            db.AddInParameter(dbcmd, "@FileType", DbType.String, FileType);
            db.AddInParameter(dbcmd, "@VirtualPath", DbType.String, VirtualPath);
            db.AddInParameter(dbcmd, "@GroupGuid", DbType.String, GroupGuid);
            db.AddInParameter(dbcmd, "@GroupType", DbType.String, GroupType);
            db.AddInParameter(dbcmd, "@AddUGuid", DbType.String, AddUGuid);
            db.AddInParameter(dbcmd, "@AddUName", DbType.String, AddUName);
            db.AddInParameter(dbcmd, "@AddDate", DbType.DateTime, AddDate);
            db.ExecuteNonQuery(dbcmd);
        }

        /// <summary>
        /// 根据附件记录Guid删除某记录。
        /// </summary>
        /// <param name="AttGuid">某附件记录的Guid</param>
        public void Delete(string AttGuid)
        {
            Database db = new DatabaseProviderFactory().Create(DbName); string CommandText = "";
            // Both branches produce the same statement. An AttGuid with no row simply affects
            // nothing. Only the table row is removed; nothing here touches the stored file at
            // VirtualPath.
            if (Conn.IsSQLServerDB(db))
                CommandText = "delete from F_Attachment where AttGuid = @AttGuid";
            else
                CommandText = "delete from F_Attachment where AttGuid = @AttGuid";
            DbCommand dbcmd = db.GetSqlStringCommand(CommandText);
            db.AddInParameter(dbcmd, "@AttGuid", DbType.String, AttGuid);
            db.ExecuteNonQuery(dbcmd);
        }
    }

    /// <summary>
    /// Marked Serializable so the runtime's serializers accept instances, for example when the
    /// entity is stored or passed between processes.
    /// </summary>
    [Serializable()]
    public class F_Attachment
    {
        private string _ATTGUID;
        private string _FILENAME;
        private int _FILESIZE;
        private string _FILETYPE;
        private string _VIRTUALPATH;
        private string _GROUPGUID;
        private string _GROUPTYPE;
        private string _ADDUGUID;
        private string _ADDUNAME;
        private DateTime _ADDDATE;
        private Int32 _ID;

        /// <summary>
        /// Strings start as "", so a fresh or unmatched entity exposes no null text fields, while
        /// FileSize and ID start at 0 and AddDate at DateTime.MinValue.
        /// </summary>
        public F_Attachment()
        {
            this._ATTGUID = "";
            this._FILENAME = "";
            this._FILETYPE = "";
            this._VIRTUALPATH = "";
            this._GROUPGUID = "";
            this._GROUPTYPE = "";
            this._ADDUGUID = "";
            this._ADDUNAME = "";
        }

        public string AttGuid
        {
            get { return _ATTGUID; }
            set { _ATTGUID = value; }
        }

        public string FileName
        {
            get { return _FILENAME; }
            set { _FILENAME = value; }
        }

        public int FileSize
        {
            get { return _FILESIZE; }
            set { _FILESIZE = value; }
        }

        public string FileType
        {
            get { return _FILETYPE; }
            set { _FILETYPE = value; }
        }

        public string VirtualPath
        {
            get { return _VIRTUALPATH; }
            set { _VIRTUALPATH = value; }
        }

        public string GroupGuid
        {
            get { return _GROUPGUID; }
            set { _GROUPGUID = value; }
        }

        public string GroupType
        {
            get { return _GROUPTYPE; }
            set { _GROUPTYPE = value; }
        }

        public string AddUGuid
        {
            get { return _ADDUGUID; }
            set { _ADDUGUID = value; }
        }

        public string AddUName
        {
            get { return _ADDUNAME; }
            set { _ADDUNAME = value; }
        }

        public DateTime AddDate
        {
            get { return _ADDDATE; }
            set { _ADDDATE = value; }
        }

        public Int32 ID
        {
            get { return _ID; }
            set { _ID = value; }
        }
    }
}
