using System.Collections;
using System.Windows.Forms;
using Google.Apis.Drive.v2.Data;

namespace GarvaNia
{
    /// <summary>
    /// Compares ListViewItems by the chosen column. With SortOrder.None, every pair compares equal.
    /// </summary>
    public class ListViewColumnSorter : IComparer
    {
        #region Members

        private int columnToSort;
        private SortOrder orderOfSort;
        private readonly CaseInsensitiveComparer objectCompare;

        #endregion Members

        #region Constructor

        public ListViewColumnSorter()
        {
            // Initialize the column to '0'
            columnToSort = 0;

            // Initialize the sort order to 'none'
            orderOfSort = SortOrder.None;

            // Initialize the CaseInsensitiveComparer object
            objectCompare = new CaseInsensitiveComparer();
        }

        #endregion Constructor

        #region IComparer Members

        /// <summary>
        /// This method is inherited from the IComparer interface.  
        /// It compares the two list view items according to the sort column.
        /// </summary>
        /// <param name="x">First object to be compared</param>
        /// <param name="y">Second object to be compared</param>
        /// <returns>The result of the comparison. "0" if equal, negative if 'x' is 
        /// less than 'y' and positive if 'x' is greater than 'y'</returns>
        public int Compare(object x, object y)
        {
            int compareResult;
            // Both arguments must be ListViewItems, or the cast throws.
            var listviewX = (ListViewItem)x;
            var listviewY = (ListViewItem)y;

            //http://stackoverflow.com/questions/9452653/sort-listview-based-on-tag
            //some columns need to be sort according different property, for example, filesize
            switch (columnToSort)
            {
                case 0:
                    string xsubitemtext;
                    // ImageIndex 1 is the folder icon from GetImgIndex.
                    if (listviewX.ImageIndex == 1)
                    {
                        xsubitemtext = "  " + listviewX.Text;      //*》增加folder補償的空格，很重要，不然排序的時候，根本不會正確排序
                    }
                    else
                    {
                        xsubitemtext = listviewX.Text;
                    }

                    string ysubitemtext;
                    if (listviewY.ImageIndex == 1)
                    {
                        ysubitemtext = "  " + listviewY.Text;      //*》增加folder補償的空格，很重要，不然排序的時候，根本不會正確排序
                    }
                    else
                    {
                        ysubitemtext = listviewY.Text;
                    }

                    compareResult = string.Compare(xsubitemtext, ysubitemtext);
                    break;
                case 1:
                    //folders are prefixed with spaces so they sort before files.
                    if (listviewX.ImageIndex == 1)
                    {
                        xsubitemtext = "  " + listviewX.Text;        //*》增加folder补偿的空格，很重要，不然排序的时候，根本不会正确排序
                    }
                    else
                    {
                        // Sizes come from GetEasyReadFileSize. The leading letter orders the
                        // units: A (Bytes, or "-") before X (KB), Y (MB) and Z (GB).
                        // Right-aligning to width 9 makes shorter numbers sort first within a
                        // unit: "9 KB" becomes "X     9 KB" and "10 KB" becomes "X    10 KB", so 9
                        // comes before 10.
                        xsubitemtext = listviewX.SubItems[1].Text;
                        if (xsubitemtext.EndsWith("GB"))
                        {
                            // Folders keep their name with leading spaces instead, so they sort
                            // before every file.
                            xsubitemtext = "Z" + string.Format("{0,9}", xsubitemtext);
                        }
                        else if (xsubitemtext.EndsWith("MB"))
                        {
                            xsubitemtext = "Y" + string.Format("{0,9}", xsubitemtext);
                        }
                        else if (xsubitemtext.EndsWith("KB"))
                        {
                            xsubitemtext = "X" + string.Format("{0,9}", xsubitemtext);      //固定档案大小在9格数中，防止太短导致错乱
                        }
                        else
                        {
                            xsubitemtext = "A" + string.Format("{0,9}", xsubitemtext);
                        }
                    }

                    if (listviewY.ImageIndex == 1)
                    {
                        ysubitemtext = "  " + listviewY.Text;       //*》增加folder補償的空格，很重要，不然排序的時候，根本不會正確排序
                    }
                    else
                    {
                        ysubitemtext = listviewY.SubItems[1].Text;
                        if (ysubitemtext.EndsWith("GB"))
                        {
                            ysubitemtext = "Z" + string.Format("{0,9}", ysubitemtext);
                        }
                        else if (ysubitemtext.EndsWith("MB"))
                        {
                            ysubitemtext = "Y" + string.Format("{0,9}", ysubitemtext);
                        }
                        else if (ysubitemtext.EndsWith("KB"))
                        {
                            ysubitemtext = "X" + string.Format("{0,9}", ysubitemtext);            //固定档案大小在9格数中，防止太短导致错乱
                        }
                        else
                        {
                            ysubitemtext = "A" + string.Format("{0,9}", ysubitemtext);
                        }
                    }

                    compareResult = string.Compare(xsubitemtext, ysubitemtext);
                    break;
                case 3:
                    //這裡有湊合之處：檔案列排序是用DateTime對象比較，而其它的列還是用字串比較
                    //因為原來是字串比較，懶得全部替換成物件比較，就在這裡補償吧！！
                    System.DateTime? xDate = ((File)listviewX.Tag).ModifiedDate;
                    System.DateTime? yDate = ((File)listviewY.Tag).ModifiedDate;

                    compareResult = System.Nullable.Compare(xDate, yDate);
                    break;
                default:
                    // Other columns compare their display text, so SortColumn must be a valid
                    // SubItems index.
                    xsubitemtext = listviewX.SubItems[columnToSort].Text;
                    ysubitemtext = listviewY.SubItems[columnToSort].Text;

                    compareResult = string.Compare(xsubitemtext, ysubitemtext);
                    break;
            }

            // Determine whether the sort order is descending.
            if (orderOfSort == SortOrder.Ascending)
            {
                // Return the result of the comparison.
                return (compareResult);
            }
            if (orderOfSort == SortOrder.Descending)
            {
                // Invert the result of the comparison.
                return (-compareResult);
            }

            // Return '0' to indicate they are equal.
            return 0;
        }

        #endregion IComparer Members

        #region Class Properties

        /// <summary>
        /// Gets or sets the number of the column to which to apply the sorting operation (Defaults to '0').
        /// </summary>
        public int SortColumn
        {
            set
            {
                columnToSort = value;
            }
            get
            {
                return columnToSort;
            }
        }


        /// <summary>
        /// Gets or sets the order of sorting to apply (for example, 'Ascending' or 'Descending').
        /// </summary>
        public SortOrder order
        {
            set
            {
                orderOfSort = value;
            }
            get
            {
                return orderOfSort;
            }
        }

        #endregion Class Properties
    }

}
