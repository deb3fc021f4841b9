/*
 * Describes a pending cut or copy of remote items: the items, the folder they were taken from, and
 * whether to copy or move.
 */
using System;
using System.Collections.Generic;

namespace GarvaNia
{
    /// <summary>    
    /// data for the cut/copy of remote items.
    /// </summary>
    [Serializable]
    public class DataForClipboard
    {
        public bool isCopy; // when true, need do copy. otherwise, need do the cut
        public string originalParentFolderId;         
        public List<FileItemForCopy> fileList;
    }
}
