// Stand-in for CuteWebUI.UploaderEventArgs, which no registry serves here:
// the arguments of an upload event over one posted file.
using System;
using System.Web;

namespace CuteWebUI
{
    public class UploaderEventArgs : EventArgs
    {
        private HttpPostedFile file;

        public UploaderEventArgs(HttpPostedFile file)
        {
            this.file = file;
        }

        public string FileName
        {
            get { return file.FileName; }
        }

        public int FileSize
        {
            get { return file.ContentLength; }
        }

        public void MoveTo(string path)
        {
            file.SaveAs(path);
        }

        // Lets go of the posted file; it is gone once the request ends.
        public void Delete()
        {
            file = null;
        }
    }
}
