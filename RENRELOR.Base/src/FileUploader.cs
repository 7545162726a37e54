/*
 * Wraps a FileUploader server control and handles its upload, delete and rebind events. Each
 * upload is stored on disk under the application path, then FileSavePath, then an optional
 * GroupType folder, then a new per-file guid folder, and is recorded through MultiAttach. After
 * each change, the control's DataSource is reloaded for the current GroupGuid and GroupType.
 * InitFile must run first, because until then fileUploader is null and every member that touches
 * it throws. The limit properties read configuration lazily while their backing field is still 0
 * or empty.
 */
using System;
using System.IO;
using System.Web;

using Microsoft.Practices.EnterpriseLibrary.Data;
using System.Data.Common;
using System.ComponentModel;
using RENRELOR.Base.DB;
using CuteWebUI;

namespace RENRELOR.Base
{
    //上传文件控件的相关操作方法类
    public class FileUploader
    {

        #region  成员变量
        private MultiAttach dlAttach;   //附件对象
        /// <summary>
        /// The control passed to InitFile; it is null before that call.
        /// </summary>
        private RENRELOR.ServerControl.FileUploader fileUploader;

        /// <summary>
        /// An empty string or 0 in the fields below means the value has not been loaded yet, so the
        /// getter reads it from configuration.
        /// </summary>
        private string _fileSavePath;
        private bool _fileServer;
        private int _fileLmtCapacity;
        private int _fileCount;
        private string _fileLmtTypes;
        private int _fileLmtSize;
         
        #endregion

        #region  构造函数方法
        //构造方法
        public FileUploader()
        {
            dlAttach = new MultiAttach();
            _fileSavePath = "";
            _fileServer = false;
            _fileLmtCapacity = 0;
            _fileCount = 0;
            _fileLmtTypes = "";
            _fileLmtSize = 0;
        }
        #endregion


        #region  内部方法
        //绑定列表
        private void BindGrid()
        {
            // Selects by the group guid and type that InitFile put on the control, so the list
            // only ever shows one group's attachments.
            fileUploader.DataSource = dlAttach.SelectbyGroupGuid(fileUploader.GroupGuid,fileUploader.GroupType);
             
        }
        #endregion


        #region 事件方法



        //删除附件事件处理
        protected void DlAttach_Delete(object source, EventArgs e)
        {
            // The sender carries the attachment guid; an empty guid does nothing.
            string attGuid = source.ToString();
            // The disk path comes from the stored record's VirtualPath, so it is resolved before
            // the record is deleted.
            if (attGuid != "")
            {
                //先获取路径
                string path = System.Web.HttpContext.Current.Server.MapPath(UrlOp.GetApplicationPath() + dlAttach.GetEntity(attGuid).VirtualPath);
                //删掉文件
                if (File.Exists(path)) File.Delete(path);
                //删掉记录
                dlAttach.Delete(attGuid);

                // Rebinding after the delete drops the removed row from the control.
                BindGrid();
       
            }
        }
      
        //获取文件路径
        public  string GetFileStorePath(string GroupType, string AttGuid,out string AppPath)
        {
            // Example: with FileSavePath "Files", GroupType "Doc" and AttGuid "g1", the mapped
            // folder is AppPath + "Files/Doc/g1/" and the return value is "Files/Doc/g1", which
            // has no application prefix and no trailing slash.
            string path;
            string virtualPath;

            // AppPath is handed back so the caller can build the physical path from the same
            // prefix.
            AppPath = UrlOp.GetApplicationPath();
            path = AppPath + FileSavePath + "/";
            virtualPath = FileSavePath + @"/";
             

            // A null or empty group type skips the group folder, so the example above would give
            // "Files/g1".
            if (GroupType != "" && GroupType != null)
            {
                

                //确认组目录是否存在
                path = path + GroupType + "/";
                virtualPath = virtualPath + GroupType + @"/";

                if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath(path))) System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath(path));
                }
            
            path = path + AttGuid;
            virtualPath = virtualPath + AttGuid;

            // Each attachment gets its own guid folder, so two uploads with the same file name do
            // not overwrite each other; Directory.CreateDirectory also creates any missing parent
            // folders.
            if (!System.IO.Directory.Exists(System.Web.HttpContext.Current.Server.MapPath(path))) System.IO.Directory.CreateDirectory(System.Web.HttpContext.Current.Server.MapPath(path));

            return virtualPath;
        }

        //存储表示：按组存储，groupguid,groupname关联的作用
        protected void Uploader_FileUploaded(object sender, UploaderEventArgs args)
        {
            // Path.GetFileName keeps only the file name and drops any directory part sent by the
            // client.
            string FileName = Path.GetFileName(args.FileName);
            int FileSize = args.FileSize;
            //获取文件扩展名
            string FileExt = Path.GetExtension(FileName);
            // The new guid is both the record key and the name of the storage folder.
            string AttGuid = RENRELOR.Base.uGuid.NewGuid();

            //返回虚拟路径
            string AppPath = "";
            string VirPath = GetFileStorePath(fileUploader.GroupType, AttGuid,out AppPath);

            // Without FAU in the session, the uploader is stored as "未知" and FAK as empty; FAK is
            // read only when FAU is present.
            string FAU = "未知";
            string FAK = "";
            if (System.Web.HttpContext.Current.Session["FAU"] != null)
            {
                FAU = System.Web.HttpContext.Current.Session["FAU"].ToString();
                FAK = System.Web.HttpContext.Current.Session["FAK"].ToString();
            }

            //文件存储
            args.MoveTo(System.Web.HttpContext.Current.Server.MapPath(AppPath  + VirPath + "/" + FileName)); 
            // The stored path is VirPath + "/" + FileName, relative to the application path;
            // DlAttach_Delete later puts UrlOp.GetApplicationPath() in front of it.
            dlAttach.Insert(AttGuid, FileName, FileSize, FileExt, VirPath + @"/" + FileName, fileUploader.GroupGuid, fileUploader.GroupType, FAU, FAK, System.DateTime.Now );
            //删掉内存文件
            args.Delete();

            // Rebinding shows the new record in the control.
            BindGrid();
        }

        protected void Uploader_ReBind(object sender, EventArgs args)
        {
            BindGrid();
        }
        #endregion

        #region  属性
        [DefaultValue("")]
        [Description("选择按钮的名称")]
        public string InsertButtonText
        {
            set
            {
                // Writes straight to the control, so InitFile must come first.
                fileUploader.InsertButtonText = value;
            }

        }

        [DefaultValue("")]
        [Description("选择按钮的样式")]
        public string InsertButtonCssClass
        {
            set
            {
                fileUploader.InsertButtonCssClass =  value;
            }

        }

        [Description("是否只读，True只读，false 可以上传")]
        public bool ReadOnly
        {
            get
            {
                return fileUploader.ReadOnly;
            }
            set
            {
                fileUploader.ReadOnly = value;
            }

        }


        [Description("上传文件的保存路径,相对于虚拟目录主目录的路径")]
        public string FileSavePath
        {
            get
            {
                // Setting this to "" makes the next get read configuration again; if configuration
                // is also empty, "Files" is used.
                if (_fileSavePath == "")
                {
                    _fileSavePath = F_Config.GetConFigValue("FileSavePath");
                }
                if (_fileSavePath == "")
                {
                    _fileSavePath = @"Files"; //如果配根节点中没有配置,就用默认路径
                }
                return _fileSavePath;
            }
            set
            {
                _fileSavePath = value;
            }
        }

        [Description("文件存放位置，true 专有文件服务器，false 本机存储")]
        public bool FileServer
        {
            get
            {
                return _fileServer;
            }
            set
            {
                _fileServer = value;
            }
        }

        [Description("所有文件上传大小限制，以M为单位")]
        private int FileLmtCapacity
        {
            get
            {
                // While the value stays 0, every get reads configuration again.
                if (_fileLmtCapacity == 0)
                {
                    _fileLmtCapacity = ConvertOp.Convert2Int(F_Config.GetConFigValue("AttachmentCapacity"));
                }
                return _fileLmtCapacity;
            }
            set
            {
                _fileLmtCapacity = value;
            }
        }

        [Description("文件上传上数量限制")]
        public int AllowFileCount
        {
            get
            {
                if (_fileCount == 0)
                {
                    _fileCount = ConvertOp.Convert2Int(F_Config.GetConFigValue("AttachmentCount"));
                }
                return _fileCount;
            }
            set
            {
                // The setter updates both the cached value and the control, but a value that the
                // getter loads from configuration is never pushed to the control.
                _fileCount = value;
                fileUploader.AllowFileCount = value;
            }
        }
        [Description("上传文件类型")]
        public string AllowFileLst
        {
            get
            {
                if (_fileLmtTypes == "")
                {
                    _fileLmtTypes = F_Config.GetConFigValue("AttachmentFileTypes");
                }
                return _fileLmtTypes;
            }
            set
            {
                _fileLmtTypes = value;
                // The same applies here: only set values reach the control.
                fileUploader.AllowFileLst = value;
            }
        }
        [Description("单个文件大小上传限制，以M为单位")]
        public int AllowFileSize
        {
            get
            {
                if (_fileLmtSize == 0)
                {
                    _fileLmtSize = ConvertOp.Convert2Int(F_Config.GetConFigValue("AttachmentSingleFileSize"));
                }
                return _fileLmtSize;
            }
            set
            {
                _fileLmtSize = value;
                // The same applies here: only set values reach the control.
                fileUploader.AllowFileSize = value;
            }
        }
        #endregion


        #region  方法
        /// <summary>
        /// Calling this twice on the same control subscribes the handlers twice, so each event
        /// would run them twice.
        /// </summary>
        public void InitFile(RENRELOR.ServerControl.FileUploader FU, string GroupGuid,string GroupType)
        {
            fileUploader = FU;
            fileUploader.FileUploaded += Uploader_FileUploaded;
            fileUploader.Delete += DlAttach_Delete;
            fileUploader.ReBind += Uploader_ReBind;

            // An empty group guid starts a new group with a fresh guid; null is passed through
            // unchanged.
            if (GroupGuid == "")
            {
                GroupGuid = uGuid.NewGuid();
            }
            fileUploader.GroupGuid = GroupGuid;
            fileUploader.GroupType= GroupType;
                     
            // The first bind fills the control with the group's existing attachments.
            BindGrid();

        }
        #endregion
    }
}
