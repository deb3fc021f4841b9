/*
 * Pairs a folder's identifier with its name; both fields start null until assigned.
 */
namespace GarvaNia
{
    public class FolderIdAndName
    {
        public string FolderId;
        public string FolderName;
    }
}
