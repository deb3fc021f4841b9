/*
 * Holds process-wide shared values: a named log4net error logger, the signed-in user's email once
 * it is set, and fixed strings used as view labels, the root folder id, sort-order expressions and
 * list-view decoration.
 */
using System.Windows.Forms;
using log4net;


namespace GarvaNia
{
    public class GlobalVars
    {
        public static readonly ILog ErrorLogger = LogManager.GetLogger("ErrorLogger");

        public static string UserAccountEmail = null;   //put the login user's Google email here after loggedin

        public const string LATEST100 = "Latest 100 items";
        public const string SHAREDWITHME = "Shared with me";
        public const string STARRED = "Starred";
        public const string TRASH = "Trash";

        public const string GOOGLE_DOCS = "Google Docs";
        public const string GOOGLE_SHEETS = "Google Sheets";
        public const string GOOGLE_SLIDES = "Google Slides";
        public const string MYDRIVE = "My Drive";

        /// <summary>
        /// UIHelper compares this with tree node names to find the root folder node.
        /// </summary>
        public const string ROOT = "root";

        public const string ORDERBYTITLE = "title";
        public const string ORDERBYMODIFIEDDATE = "modifiedDate desc";

        public const string STARSUFFIX = "     ★";     //用在listview中的填充后缀

        public const string LISTVIEW_CLIPBOARD_FORMAT = "LISTVIEWITMESFORCLIPBOARD";
    }
}
