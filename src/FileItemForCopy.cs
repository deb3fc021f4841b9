using System;

namespace GarvaNia
{
    [Serializable]
    public class FileItemForCopy
    {
        public string FileId;
        public string Title;
        public string MimeType;
        public string ParentFolderId;   // the folder that a cut item leaves
    }
}
