/*
 * Finds a folder's node in the drive tree view by id: it locates the single top-level node named
 * "root", then walks its subtree depth-first, comparing each node's Name with the id.
 */
using System;
using System.Linq;
using System.Windows.Forms;

namespace GarvaNia
{
    public class UIHelper
    {
        public static TreeNode GetTreeNodeByFolderId(TreeView driveTreeview, string folderId)
        {
            var rootNode = driveTreeview.Nodes.Cast<TreeNode>().SingleOrDefault(r => r.Name == GlobalVars.ROOT);     //因为treeview不是真正的树，节点不能直接迭代，要有替代方法

            if (folderId == GlobalVars.ROOT)
                return rootNode;

            // Gives null when there is no root node or no match; two top-level nodes named "root"
            // make SingleOrDefault throw.
            return rootNode != null ? searchTreeNodeRecursiveByFolderId(rootNode, folderId) : null;     //因为换根目录了
        }

        private static TreeNode searchTreeNodeRecursiveByFolderId(TreeNode rootNode, string folderId)
        {
            foreach (TreeNode treenode in rootNode.Nodes)
            {
                if (treenode.Name.Equals(folderId))
                {
                    return treenode;
                }

                var rightTreeNode = searchTreeNodeRecursiveByFolderId(treenode, folderId);
                if (rightTreeNode != null)
                {
                    return rightTreeNode;
                }
            }
            return null;
        }
    }
}
