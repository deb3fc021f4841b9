/*
 * Gathers the MIME type strings used to recognise Google Drive folders and native Google file
 * kinds, so callers can compare an item's type against named constants.
 */
namespace GarvaNia
{
    /// <summary>
    /// The mimetype for the Google Docs
    /// </summary>
    public class DocsMimeType
    {
        public const string FOLDER = "application/vnd.google-apps.folder";
        public const string FILE = "application/vnd.google-apps.file";
        public const string DOCUMENT = "application/vnd.google-apps.document";
        public const string SPREADSHEET = "application/vnd.google-apps.spreadsheet";
        public const string PRESENTATION = "application/vnd.google-apps.presentation";
        public const string DRAWING = "application/vnd.google-apps.drawing";
        /// <summary>
        /// PDF is the only entry that is a standard MIME type rather than one under
        /// application/vnd.google-apps.
        /// </summary>
        public const string PDF = "application/pdf";
        public const string SCRIPT = "application/vnd.google-apps.script";
        public const string FORM = "application/vnd.google-apps.form";
        public const string UNKOWN = "application/vnd.google-apps.unknown";
        public const string MAP = "application/vnd.google-apps.map";
    }
}
