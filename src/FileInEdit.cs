/*
 * Pairs a local copy's path with its remote file id, MIME type, ETag and last write time.
 */
using System;

namespace GarvaNia
{
    public class FileInEdit
    {
        public string FileLocalPath;
        public string FileId;
        public string MimeType;
        public string ETag;
        public DateTime LastWriteTime;
    }
}
