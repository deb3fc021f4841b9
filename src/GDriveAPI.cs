/*
 * Wraps the Google Drive v2 API for the app. OAuthInit authorizes the user and builds the
 * DriveService that nearly every other method uses, so it must succeed before any Drive call.
 * Listing methods build Drive query strings and end in GetFilesUsingQueryStringAsync, which
 * returns one FileList page. Upload, download and update move file content, report to an optional
 * progress form and retry once on failure. The temp-folder download and UpdateFileAsync form the
 * local editing round trip, with MainForm.s_editingFiles shared under a lock, while the remaining
 * methods change metadata: trash, star, rename, move, copy and create.
 */
using System;
using System.Linq;
using System.Diagnostics;
using System.Threading;
using System.Threading.Tasks;
using System.IO;
using System.Net.Http;
using System.Collections.Generic;
using System.Windows.Forms;

using Google;
using Google.Apis.Auth;
using Google.Apis.Auth.OAuth2;
using Google.Apis.Services;
using Google.Apis.Download;
using Google.Apis.Upload;
using Google.Apis.Util.Store;
using Google.Apis.Drive.v2;
using Google.Apis.Drive.v2.Data;

using File = Google.Apis.Drive.v2.Data.File;

namespace GarvaNia
{
	/// <summary>
	/// Holds one authorized DriveService per instance, and all instance methods share it and the
	/// temp folder path.
	/// </summary>
	public class GDriveAPI
	{
		#region Member variables
		
		/// <summary>
		/// Client identity sent to the OAuth flow in OAuthInit; APP_NAME also names the token store
		/// folder and the DriveService application.
		/// </summary>
		private static String CLIENT_ID     = "YOUR_CLIENT_ID.apps.googleusercontent.com";
		private static String CLIENT_SECRET = "YOUR_CLIENT_SECRET";
		private static String APP_NAME      = "GarvaNia";
		/// <summary>
		/// The full Drive scope, which lets the service read and write any of the user's files, as
		/// the upload, trash and delete calls need.
		/// </summary>
		private static String[] SCOPES      = new String[] { DriveService.Scope.Drive };

		/// <summary>
		/// Root folder for downloads made for editing; it stays null when the constructor finds
		/// neither a temp nor a Documents path, and DownloadFileToTmpPathAsync then cannot build
		/// its path.
		/// </summary>
		private String m_tempFolderPathForEditingFiles = null;

		/// <summary>
		/// Null until OAuthInit succeeds; most list and lookup methods return null while it is
		/// null, but the transfer and change methods use it directly.
		/// </summary>
		private DriveService                    m_driveService = null;
        /// <summary>
        /// Created by OAuthInit and cleared by RevokeOAuthToken, so RevokeOAuthToken needs
        /// OAuthInit to have run first.
        /// </summary>
        private FileDataStore                   m_GarvaNiaOauthDataStore = null;
        
        #endregion
        
        #region Properties

        /// <summary>
        /// Form used by UpdateFileAsync to write upload status into its status bar label.
        /// </summary>
        public MainForm mainFormInstance { get; private set; }
        /// <summary>
        /// A snapshot of the access token taken at the end of OAuthInit; only RevokeOAuthToken
        /// changes it afterwards, to null.
        /// </summary>
        public String OAuthAccessToken { get; private set; }

		#endregion

		#region Methods
		
		/// <summary>
		/// Only records the form and works out the editing temp folder; no network call happens
		/// until OAuthInit.
		/// </summary>
		public GDriveAPI(MainForm mainForm)
		{
			mainFormInstance = mainForm;
			OAuthAccessToken = null;			
			
            // Get temp folder path
            String tmpRootFolderPath = String.Empty;
            // GetTempPath can throw when the environment gives no usable temp path; the user's
            // Documents folder is then the fallback root.
            try
            {
                tmpRootFolderPath = Path.GetTempPath();
            }
            catch (Exception)
            {
                tmpRootFolderPath = System.Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments);
            }            
            // Example: a root of C:\Temp\ gives C:\Temp\GarvaNiaTmpFolder; an empty root leaves
            // the field null.
            if (String.IsNullOrEmpty(tmpRootFolderPath) == false)
            {
                m_tempFolderPathForEditingFiles = Path.Combine(tmpRootFolderPath, "GarvaNiaTmpFolder");
            }
             
		}
		
		/// <summary>
		/// Builds the credential and the DriveService; any failure is logged and swallowed, so
		/// callers detect it by m_driveService and OAuthAccessToken staying null.
		/// </summary>
		public async Task OAuthInit()
		{
			try
			{
				UserCredential credential;
				
				// With false as the second argument the name is a folder under the user's
				// application data folder, where tokens persist between runs.
				m_GarvaNiaOauthDataStore = new Google.Apis.Util.Store.FileDataStore(APP_NAME, false);
				var clientSecrets = new ClientSecrets() { ClientId = CLIENT_ID, ClientSecret = CLIENT_SECRET };
				
				// Tokens are stored under the key "user"; if a stored token exists it is reused,
				// otherwise the library starts the interactive browser consent.
				credential = await Google.Apis.Auth.OAuth2.GoogleWebAuthorizationBroker.AuthorizeAsync(
          			                                                                               clientSecrets,
          			                                                                               SCOPES,
          			                                                                               "user",
          			                                                                               CancellationToken.None,
				                                                                               m_GarvaNiaOauthDataStore);
				
				
				// The credential is the HTTP initializer, so every request and the service's
				// HttpClient used by the downloads carry the user's authorization.
				m_driveService = new DriveService(new BaseClientService.Initializer()
				                                  {
				                                  	HttpClientInitializer = credential,
				                                  	ApplicationName = APP_NAME,
				                                  });
				
				OAuthAccessToken = credential.Token.AccessToken;
			}
			catch (Exception exp)
			{
				ErrorLogHelper.LogErrorMsg("OAuth authentication failed.", exp);
			}
		}
		
		/// <summary>
		/// Deletes the stored tokens so the next OAuthInit asks for consent again; m_driveService
		/// is left as it is.
		/// </summary>
		public async Task RevokeOAuthToken()
		{
			await m_GarvaNiaOauthDataStore.ClearAsync();
			OAuthAccessToken = null;
		}

	    /// <summary>
	    /// Retrieve a page of subfolders.
	    /// </summary>
	    /// <returns>List of Files.</returns>
	    public async Task<FileList> GetSubFoldersAsync(String parentFolderId, String pageToken)
	    {
	    	// Returns one page of up to 100 non-trashed folders; the caller passes back
	    	// FileList.NextPageToken to get the next page.
	    	try
	    	{
	    		if (m_driveService == null)
	    		{
	    			return null;
	    		}	    				    	
	    		
	    		FilesResource.ListRequest request = m_driveService.Files.List();
	    		request.MaxResults = 100;	
	    		request.Q = "mimeType = 'application/vnd.google-apps.folder' and trashed = false";
	    		// Without a parent ID the query matches every folder the user can see. Example:
	    		// parent "abc" gives "... and trashed = false and 'abc' in parents".
	    		if (String.IsNullOrEmpty(parentFolderId) == false)
	    		{
	    			request.Q += " and '"+parentFolderId+"' in parents";
	    		}	    		
	    		request.OrderBy = GlobalVars.ORDERBYTITLE;
	    		
	    		// The field list keeps the response small and covers only what a folder tree
	    		// needs, so these items lack downloadUrl and exportLinks.
	    		request.Fields = "items(id,etag,selfLink,title,mimeType,description,labels,shared),nextLink,nextPageToken,selfLink";
	    		if (String.IsNullOrEmpty(pageToken) == false)
	    		{
	    			request.PageToken = pageToken;
	    		}
	    		
		    	return await request.ExecuteAsync();
	    	}
	    	catch (Exception exp)
	    	{
	    		ErrorLogHelper.LogErrorMsg("An error occurred while retrieving the subfolders.", exp);
	    	}
	    	
	    	return null;
	    }
	    
	    /// <summary>
	    /// One request of at most 999 folders with no page token; only this first page is returned,
	    /// even though nextPageToken is in the field list.
	    /// </summary>
	    public async Task<FileList> GetAllSubFoldersAsync(String parentFolderId)
	    {
	    	try
	    	{
	    		if (m_driveService == null)
	    		{
	    			return null;
	    		}	    				    	
	    		
	    		FilesResource.ListRequest request = m_driveService.Files.List();
	    		request.MaxResults = 999;	
	    		request.Q = "mimeType = 'application/vnd.google-apps.folder' and trashed = false";
	    		if (String.IsNullOrEmpty(parentFolderId) == false)
	    		{
	    			request.Q += " and '"+parentFolderId+"' in parents";
	    		}	    		
	    		request.OrderBy = GlobalVars.ORDERBYTITLE;
	    		
	    		request.Fields = "items(id,etag,selfLink,title,mimeType,description,labels,shared),nextLink,nextPageToken,selfLink";
	    		
		    	return await request.ExecuteAsync();
	    	}
	    	catch (Exception exp)
	    	{
	    		ErrorLogHelper.LogErrorMsg("An error happened while refreshing the folder structure.", exp);
	    	}
	    	
	    	return null;
	    }

        /// <summary>
        /// Turns filter arguments into a Drive query and hands it to GetFilesUsingQueryStringAsync.
        /// A null starred or sharedWithMe adds no clause, while true or false adds an explicit
        /// test.
        /// </summary>
        public async Task<FileList> GetFilesByApiAsync(String parentFolderId,
                                                       String pageToken,
                                                       Boolean trashed = false,
                                                       Nullable<Boolean> starred = null, Nullable<Boolean> sharedWithMe = null, String mimeType = null,
                                                       String orderBy = GlobalVars.ORDERBYTITLE)
        {
            String queryString = String.Empty;

            // Trashed - false by default unless trashed == true
            if (trashed == false)
            {
                queryString = "trashed = false";
            }
            else
            {
                queryString = "trashed = true";
            }

            // Parent Folder ID
            if (String.IsNullOrEmpty(parentFolderId) == false)
            {
                // Example: parent "abc", starred true, mimeType null gives "trashed = false and
                // 'abc' in parents and starred = true".
                queryString += " and '" + parentFolderId + "' in parents";
            }

            // Starred
            if (starred != null)
            {
                if (starred.GetValueOrDefault() == true && starred != null)
                {
                    queryString += " and starred = true";
                }
                else
                {
                    queryString += " and starred = false";
                }
            }

            // Shared with me
            if (sharedWithMe != null)
            {
                if (sharedWithMe.GetValueOrDefault() == true && sharedWithMe != null)
                {
                    queryString += " and sharedWithMe = true";
                }
                else
                {
                    queryString += " and sharedWithMe = false";
                }
            }

            // MimeType
            if (mimeType != null)
            {
                queryString += " and mimeType = '" + mimeType + "'";
            }

            return await GetFilesUsingQueryStringAsync(queryString, pageToken, orderBy);
        }

        /// <summary>
        /// The single place where file lists are fetched; returns one page of at most 100 items, or
        /// null when there is no service or the request throws, after logging.
        /// </summary>
        public async Task<FileList> GetFilesUsingQueryStringAsync(String queryString,
                                                                  String pageToken,
                                                                  String orderBy = GlobalVars.ORDERBYTITLE)
        {
            try
            {
                if (m_driveService == null)
                {
                    return null;
                }

                FilesResource.ListRequest request = m_driveService.Files.List();
                request.MaxResults = 100;
                request.Q = queryString;
                // A null or empty orderBy leaves the order to the server, as searchFiles does.
                if (String.IsNullOrEmpty(orderBy) == false)
                {
                    request.OrderBy = orderBy;
                }
                // Parents is requested for a move of an item listed in a view or a search, where
                // the caller knows no folder. downloadUrl, exportLinks and selfLink
                // are requested for GetDownloadUrlForCloudFile.
                request.Fields = "items(id,etag,selfLink,thumbnailLink,title,mimeType,parents,labels,ownedByMe,ownerNames,downloadUrl,exportLinks,modifiedDate,sharedWithMeDate,sharingUser,fileSize,alternateLink,quotaBytesUsed,editable),nextLink,nextPageToken,selfLink";
                if (String.IsNullOrEmpty(pageToken) == false)
                {
                    request.PageToken = pageToken;
                }

                return await request.ExecuteAsync();
            }
            catch (Exception exp)
            {
                ErrorLogHelper.LogErrorMsg("An error occurred while getting files data.", exp);
            }

            return null;
        }

        /// <summary>
        /// Non-folder items only, newest changes first; GetFilesAsync drops its NextPageToken so
        /// this view never pages.
        /// </summary>
        public async Task<FileList> GetLatest100Async()
        {
            String queryString = "mimeType != 'application/vnd.google-apps.folder' and trashed = false";

            return await GetFilesUsingQueryStringAsync(queryString, null, GlobalVars.ORDERBYMODIFIEDDATE);
        }

        public async Task<FileList> GetSharedWithMeAsync(String parentFolderId, String pageToken)
        {
            // Ordering by "folder" puts folders ahead of files, then newest shared first.
            return await GetFilesByApiAsync(parentFolderId, pageToken, false, null, true, null, "folder, sharedWithMeDate desc, modifiedDate desc, title");
        }

        public async Task<FileList> GetStarredAsync(String pageToken)
        {
            return await GetFilesByApiAsync(null, pageToken, false, true, null, null, "folder, modifiedDate desc, title");
        }

        public async Task<FileList> GetTrashedAsync(String pageToken)
        {
            // explicitlyTrashed matches only items trashed directly, not items inside a trashed
            // folder.
            String queryString = "explicitlyTrashed = true";

            return await GetFilesUsingQueryStringAsync(queryString, pageToken, "folder, modifiedDate desc, title");
        }

        public async Task<FileList> GetGoogleDocsAsync(String pageToken)
        {
            // The three Google type views share this form: any folder, not trashed, one MIME type,
            // newest changes first.
            return await GetFilesByApiAsync(null, pageToken, false, null, null, DocsMimeType.DOCUMENT, GlobalVars.ORDERBYMODIFIEDDATE);
        }

        public async Task<FileList> GetGoogleSheetsAsync(String pageToken)
        {
            return await GetFilesByApiAsync(null, pageToken, false, null, null, DocsMimeType.SPREADSHEET, GlobalVars.ORDERBYMODIFIEDDATE);
        }

        public async Task<FileList> GetGoogleSlidesAsync(String pageToken)
        {
            return await GetFilesByApiAsync(null, pageToken, false, null, null, DocsMimeType.PRESENTATION, GlobalVars.ORDERBYMODIFIEDDATE);
        }

        /// <summary>
        /// Any real folder's content, folders first then by title; a null parent lists all
        /// non-trashed items.
        /// </summary>
        public async Task<FileList> GetFilesInFolderAsync(String parentFolderId, String pageToken)
        {
            return await GetFilesByApiAsync(parentFolderId, pageToken, false, null, null, null, "folder, title");
        }

        /// <summary>
        /// Maps the virtual view IDs in GlobalVars to their queries; any other value, null
        /// included, is treated as a real folder ID.
        /// </summary>
        public async Task<FileList> GetFilesAsync(String parentFolderId, String pageToken)
        {
            FileList result = null;

            switch (parentFolderId)
            {
                case GlobalVars.SHAREDWITHME:
                    result = await GetSharedWithMeAsync(null, pageToken);
                    break;
                case GlobalVars.STARRED:
                    result = await GetStarredAsync(pageToken);
                    break;
                case GlobalVars.TRASH:
                    result = await GetTrashedAsync(pageToken);
                    break;
                case GlobalVars.GOOGLE_DOCS:
                    result = await GetGoogleDocsAsync(pageToken);
                    break;
                case GlobalVars.GOOGLE_SHEETS:
                    result = await GetGoogleSheetsAsync(pageToken);
                    break;
                case GlobalVars.GOOGLE_SLIDES:
                    result = await GetGoogleSlidesAsync(pageToken);
                    break;
                case GlobalVars.LATEST100:
                    result = await GetLatest100Async();
                    if (result != null)
                    {
                        // Clearing the token marks the Latest 100 view as complete after one page.
                        result.NextPageToken = null;
                    }
                    break;
                default:
                    result = await GetFilesInFolderAsync(parentFolderId, pageToken);
                    break;
            }

            return result;
        }

		/// <summary>
		/// Searches titles and full text without a trashed filter, so trashed items can match; no
		/// order is requested.
		/// </summary>
		public async Task<FileList> searchFiles(String searchText, String pageToken) 
		{
            // Backslashes are doubled before quotes are escaped so the added escapes aren't
            // doubled again. Example: a\b' becomes a\\b\'.
            String escapedText = (searchText ?? String.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            String queryString = "title contains '" + escapedText + "' or fullText contains '" + escapedText + "'";

            return await GetFilesUsingQueryStringAsync(queryString, pageToken, null);
		}		

		/// <summary>
		/// Creates a folder under the one parent given and returns the created item, or null after
		/// logging a failure.
		/// </summary>
		public async Task<File> CreateFolderAsync(String folderName, String parentFolderId)
		{
			try
			{
				if (m_driveService == null)
	    		{
	    			return null;
	    		}	    				    			   

                File body = new File();
                body.Title = folderName;
                body.MimeType = DocsMimeType.FOLDER;
                List<ParentReference> parents = new List<ParentReference>();
                ParentReference parent = new ParentReference();
                parent.Id = parentFolderId;
                parents.Add(parent);
                body.Parents = parents;

                FilesResource.InsertRequest createFolderRequest = m_driveService.Files.Insert(body);
                return await createFolderRequest.ExecuteAsync();
			}
			catch (Exception exp)
			{
				ErrorLogHelper.LogErrorMsg("An error occurred while creating a new folder.", exp);
			}
			
			return null;
		}

        /// <summary>
        /// Uploads with at most one retry. A convert upload that throws or returns null is repeated
        /// once without conversion. A plain upload that throws waits, then is repeated once as it
        /// was. A plain null result is returned without retry, and exceptions from a retry reach
        /// the caller.
        /// </summary>
        public async Task<File> UploadFileAsync(String localFilePath, String targetFolderId, bool isConvert = false, UploadDownloadProgressForm progressForm = null)
		{
            File retFile = null;
            bool needReTry = false;
            bool needReTryWithPlainNormal = false;

            try
            {                
                retFile = await UploadFileAsyncInternal(localFilePath, targetFolderId, isConvert, progressForm);
            }
            catch (OperationCanceledException exp)
            {
                // Cancellation from the progress handler skips both retries and goes to the
                // caller.
                throw exp;
            }
            catch (Exception)
            {
                if (isConvert)
                {
                    needReTryWithPlainNormal = true;
                }
                else
                {
                    needReTry = true;
                }
            }
						
            if (retFile == null && isConvert)
            {
                needReTryWithPlainNormal = true;
            }
            if (needReTryWithPlainNormal == true) // Retry with isConvert == false
            {                              
                retFile = await UploadFileAsyncInternal(localFilePath, targetFolderId, false, progressForm);
            }
            
            if (needReTry == true) // Retry process
            {
                // Random.Next(1, 1000) gives 1 to 999, so the pause is 2.001 to 2.999 s.
                int ranNum = (new Random()).Next(1, 1000);
                await TaskEx.Delay(2000 + ranNum);

                // Retry with the original isConvert
                retFile = await UploadFileAsyncInternal(localFilePath, targetFolderId, isConvert, progressForm);
            }
            
            return retFile;
		}

        /// <summary>
        /// Returns null when the local file is missing or the server sends no response body; other
        /// failures surface as exceptions for UploadFileAsync to handle.
        /// </summary>
        private async Task<File> UploadFileAsyncInternal(String localFilePath, String targetFolderId, bool isConvert = false, UploadDownloadProgressForm progressForm = null)
        {
            if (System.IO.File.Exists(localFilePath) == false)
            {
                return null;
            }

            if (progressForm != null)
            {
                progressForm.UpdateFileDisplayInfo(Path.GetFileName(localFilePath));
            }

            File body = new File();
            body.Title = Path.GetFileName(localFilePath);
            List<ParentReference> parents = new List<ParentReference>();
            ParentReference parent = new ParentReference();
            parent.Id = targetFolderId;
            parents.Add(parent);
            body.Parents = parents;
            // body.MimeType is the type Drive should store; with conversion it is the type Drive
            // converts into, while the content is always sent with the registry type read below.
            String mimeType = "application/octet-stream";
            if (isConvert)
            {
                mimeType = HelperUtilities.GetMimeTypeWithConversion(localFilePath);
            }
            else
            {
                mimeType = HelperUtilities.GetMimeTypeFromRegistry(localFilePath);
            }
            body.MimeType = mimeType;

            String uploadMimeType = HelperUtilities.GetMimeTypeFromRegistry(localFilePath);
            // FileShare.Read lets other programs keep reading the file while it is sent.
            using (System.IO.FileStream mstream = new System.IO.FileStream(localFilePath,
                                                                            FileMode.Open,
                                                                            FileAccess.Read,
                                                                            FileShare.Read))
            {
                // Insert a file
                FilesResource.InsertMediaUpload request = m_driveService.Files.Insert(body, mstream, uploadMimeType);
                // 512 KiB chunks; each finished chunk raises ProgressChanged.
                request.ChunkSize = 524288;                    
                if (progressForm != null )
                {
                    progressForm.ShowFileSize(new FileInfo(localFilePath).Length);
                    // Byte counts are posted to the form's UI context rather than set directly;
                    // the handler throws to end the transfer when the form's token is cancelled.
                    request.ProgressChanged += progress =>
                    {
                        UploadDownloadProgressForm.SynContext.Post(progressForm.UpdateProgressBar, progress.BytesSent);
                        if (progressForm.m_cancelTokenSource.Token.IsCancellationRequested == true)
                        {
                            throw new OperationCanceledException(progressForm.m_cancelTokenSource.Token);
                        }
                    };
                }

                await request.UploadAsync();

                if (progressForm != null)
                {                       
                    progressForm.SetValueOfProgressBar(100);
                }
                await TaskEx.Delay(20);

                // A null body is treated as failure; with conversion it makes UploadFileAsync try
                // a plain upload.
                if (request.ResponseBody == null)
                {
                    GlobalVars.ErrorLogger.Error("An error occurred when uploading file " + localFilePath + ".   The upload result is NULL.");
                    return null;
                }

                return request.ResponseBody;
			}
		}

        /// <summary>
        /// Gives the URL that yields the content. Google-native types have no stored bytes, so the
        /// export link for an Office or image format is used. These names agree with
        /// GetNormalizedNameWithRightExt for documents, sheets, slides and drawings.
        /// </summary>
        public String GetDownloadUrlForCloudFile(File file)
        {
            // Folders have no content and return null.
            String fileMimeType = file.MimeType;

            if (fileMimeType == DocsMimeType.FOLDER)
            {
                return null;
            }

            String downloadUrl = null;
            switch (fileMimeType)
            {
                case DocsMimeType.DOCUMENT:
                    // Needs exportLinks in the File's fields, which GetFilesUsingQueryStringAsync
                    // requests and the folder listings don't.
                    downloadUrl = file.ExportLinks["application/vnd.openxmlformats-officedocument.wordprocessingml.document"];
                    break;
                case DocsMimeType.SPREADSHEET:
                    downloadUrl = file.ExportLinks["application/vnd.openxmlformats-officedocument.spreadsheetml.sheet"];
                    break;
                case DocsMimeType.PRESENTATION:
                    downloadUrl = file.ExportLinks["application/vnd.openxmlformats-officedocument.presentationml.presentation"];
                    break;
                case DocsMimeType.DRAWING:
                    {
                        downloadUrl = file.ExportLinks["image/jpeg"];
                    }
                    break;
                case DocsMimeType.SCRIPT:
                    downloadUrl = file.ExportLinks["application/vnd.google-apps.script+json"];
                    break;
                default:
                    // Ordinary files use downloadUrl when present, otherwise the item's own link
                    // with alt=media, which asks for the content instead of the metadata.
                    if (String.IsNullOrEmpty(file.DownloadUrl) == false)
                    {
                        downloadUrl = file.DownloadUrl;
                    }
                    else
                    {
                        downloadUrl = file.SelfLink + "?alt=media";
                    }
                    break;
            }

            return downloadUrl;
        }

        // Reference: https://code.google.com/p/google-api-dotnet-client/wiki/FileDownload#Downloading_a_File_Asynchronously
        public async Task<bool> DownloadFileAsync(File file, String destFilePath, UploadDownloadProgressForm progressForm = null)
        {
            // Returns true when either the first attempt or the fallback writes the file; a folder
            // returns false without any request.
            String fileMimeType = file.MimeType;
            if (fileMimeType == DocsMimeType.FOLDER)
            {                                        
                return false;
            }

            // This call is outside the try, so an error while choosing the URL reaches the caller.
            String downloadUrl = GetDownloadUrlForCloudFile(file);

            try
            {                
                /// Process non-progressform cases
                if (progressForm == null)
                {
                    // Without a form, one GET through the authorized HttpClient streams into the
                    // file, which File.Create creates or overwrites.
                    using (Stream responseContent = await m_driveService.HttpClient.GetStreamAsync(downloadUrl))
                    {
                        using (FileStream fileStream = System.IO.File.Create(destFilePath))
                        {
                            // Copy the response file and close the streams
                            await responseContent.CopyToAsync(fileStream);
                        }
                    }

                    return true;
                }

                /// Process-progress form specific cases 
                // Download the file
                var downloader = new MediaDownloader(m_driveService);
                // With a form, the download runs in 512 KiB chunks so progress and cancellation
                // are checked between chunks.
                downloader.ChunkSize = 524288;
                downloader.ProgressChanged += p =>
                {
                    UploadDownloadProgressForm.SynContext.Post(progressForm.UpdateProgressBar, p.BytesDownloaded);
                    if (progressForm.m_cancelTokenSource.Token.IsCancellationRequested == true)
                    {
                        throw new OperationCanceledException(progressForm.m_cancelTokenSource.Token);
                    }
                };

                // FileMode.Create truncates an existing file at the destination before writing.
                using (FileStream fileStream = new System.IO.FileStream(destFilePath, FileMode.Create, FileAccess.Write)) // FileStream to save
                {
                    var progress = await downloader.DownloadAsync(downloadUrl, fileStream);
                    if (progress.Status == DownloadStatus.Completed)
                    {
                        if (progressForm != null)
                        {
                            progressForm.SetValueOfProgressBar(100);
                        }
                        await TaskEx.Delay(20);
                    }
                    else
                    {
                        // The downloader reports a failure through its status; the fallback below takes it.
                        throw progress.Exception;
                    }
                }
            }
            catch (Exception exp)
            {
                // Cancellation from the progress handler is passed to the caller, as for uploads.
                if (exp is OperationCanceledException)
                {
                    throw;
                }
                // Any other failure of the first attempt lands here. The fallback waits 1.001 to
                // 1.999 s, then makes one plain GET without progress or cancellation.
                int ranNum = (new Random()).Next(1, 1000);
                await TaskEx.Delay(1000 + ranNum);

                // For the plain file type the fallback always uses the item's alt=media link
                // instead of its downloadUrl.
                if (file.MimeType == DocsMimeType.FILE)
                {
                    downloadUrl = file.SelfLink + "?alt=media";
                }
                else
                {
                    downloadUrl = GetDownloadUrlForCloudFile(file);
                }

                try
                {
                    // The fallback blocks on Result; a failed request is then wrapped in
                    // AggregateException, which the catch below still takes.
                    using (Task<Stream> responseContent = m_driveService.HttpClient.GetStreamAsync(downloadUrl))
                    {
                        using (Stream rspStream = responseContent.Result)
                        using (FileStream fileStream = System.IO.File.Create(destFilePath))
                        {
                            rspStream.CopyTo(fileStream);
                        }
                    }
                }
                catch (Exception fallbackExp)
                {
                    ErrorLogHelper.LogErrorMsg("File downloading failed. ", fallbackExp);
                    return false;
                }
            }

            return true;

        }

        /// <summary>
        /// Downloads into &lt;temp root&gt;\&lt;normalized file ID&gt;\&lt;normalized title with
        /// extension&gt;. A per-ID folder keeps files with equal titles apart. Returns the local
        /// path, or null on bad input, a locked file or a failed download.
        /// </summary>
        public async Task<String> DownloadFileToTmpPathAsync(File theFile)
        {
            if (theFile == null ||
                String.IsNullOrEmpty(theFile.Id))
            {
                return null;
            }

            String tmpFolderPath = Path.Combine(m_tempFolderPathForEditingFiles, HelperUtilities.GetNormalizedFolderName(theFile.Id));
            // CreateDirectory does nothing when the folder already exists.
            Directory.CreateDirectory(tmpFolderPath);

            String tmpfileName = this.GetNormalizedNameWithRightExt(theFile);
            String filePath = Path.Combine(tmpFolderPath, tmpfileName);
            
            // File already exists
            if (System.IO.File.Exists(filePath))
            {
                try
                {
                    // The delete and the removal of editing records for this ID happen under the
                    // lock on the shared list, so no other holder of the lock sees one without the
                    // other.
                    lock (MainForm.s_editingFiles)
                    {
                        // Check editing list and remove editing record
                        var deletingItems = (from d in MainForm.s_editingFiles
                                    where d.FileId == theFile.Id
                                    select d).ToList();
                        // Remove inside the ForEach loop won't work because "because it is being enumerated by a running foreach statement."
                        System.IO.File.Delete(filePath);
                        // The delete comes first, so if it throws, the editing records for this
                        // file stay in the list.
                        if (deletingItems != null && deletingItems.Count > 0)
                        {
                            MainForm.s_editingFiles.RemoveAll(x => deletingItems.Contains(x));
                        }
                    }
                }
                catch (Exception)
                {
                    // If the file is being used, cancel the process and notify the user by a message box.
                    MessageBox.Show("The file '" + theFile.Title + "' is in use by another application or is syncing with Google Drive. Please close the application or wait a few seconds to reopen it.", "Cannot open", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // The earlier local copy is kept and nothing is downloaded.
                    return null; 
                }
            }
            
            bool bSuccess = await DownloadFileAsync(theFile, filePath, null); // No progress for temp location editing mode, which differs from user downloads folder editing mode
            if (bSuccess == true)
            {
                return filePath;
            }

            return null;
        }

        /// <summary>
        /// Creates the target folder if needed and returns the result of DownloadFileAsync; null
        /// file or empty ID gives false.
        /// </summary>
        public async Task<bool> DownloadFileToLocalFolderWithProgress(File theFile, String localParentFolderPath, UploadDownloadProgressForm progressForm = null)
        {
            if (theFile == null ||
                String.IsNullOrEmpty(theFile.Id))
            {
                return false;
            }
        
            Directory.CreateDirectory(localParentFolderPath);
        
            String tmpfileName = this.GetNormalizedNameWithRightExt(theFile);
            String filePath = Path.Combine(localParentFolderPath, tmpfileName);

            // Unlike the temp-folder path, this never overwrites; an existing name is replaced by
            // an unconflicting one. The download result is handed on.
            filePath = HelperUtilities.GetUnconflictFileNameIfNameExist(filePath);
            return await DownloadFileAsync(theFile, filePath, progressForm);
        }

        /// <summary>
        /// Adds the extension the export in GetDownloadUrlForCloudFile produces, unless the title
        /// already ends with it, compared case-insensitively. Example: "Report" as a document gives
        /// "Report.docx", "Report.DOCX" stays as it is, and a sheet "Budget.xls" gives
        /// "Budget.xls.xlsx". Forms get .xlsx.
        /// </summary>
        public String GetNormalizedNameWithRightExt(File theFile)
        {
            String fileName = HelperUtilities.GetNormalizedFileName(theFile.Title);

            String fileNameExt = Path.GetExtension(fileName).ToUpper();

            if (theFile.MimeType == DocsMimeType.DOCUMENT && fileNameExt != ".DOCX")
            {
                fileName += ".docx";
            }

            if (theFile.MimeType == DocsMimeType.SPREADSHEET && fileNameExt != ".XLSX")
            {
                fileName += ".xlsx";
            }

            if (theFile.MimeType == DocsMimeType.PRESENTATION && fileNameExt != ".PPTX")
            {
                fileName += ".pptx";
            }

            if (theFile.MimeType == DocsMimeType.FORM && fileNameExt != ".XLSX")
            {
                fileName += ".xlsx";
            }

            if (theFile.MimeType == DocsMimeType.DRAWING && fileNameExt != ".JPG")
            {
                fileName += ".jpg";
            }

            return fileName;
        }

        /// <summary>
        /// Uploads a local file's bytes as new content for an existing Drive item. Empty arguments
        /// count as nothing to do and return true. Returns true only when one of the two attempts
        /// completes.
        /// </summary>
        public async Task<Boolean> UpdateFileAsync(String localFilePath, String fileId)
        {
            Boolean bRetVal = false;

            if (String.IsNullOrEmpty(localFilePath))
            {
                return true;
            }
            if (String.IsNullOrEmpty(fileId))
            {
                return true;
            }

            // Copy the file to avoid "The process cannot access the file because it is being used by another process." error
            String tmpFilePath = null;
            try
            {
                // Get a GUID to replace the file name
                String guid = System.Guid.NewGuid().ToString();

                // Keep in the same file location
                String parentPath = Path.GetDirectoryName(localFilePath);
                // The copy sits next to the original with a bare GUID as its name. Example:
                // C:\t\a.docx is read through C:\t\<guid>.
                tmpFilePath = Path.Combine(parentPath, guid);

                System.IO.File.Copy(localFilePath, tmpFilePath);
            }
            catch (Exception)
            {
                tmpFilePath = localFilePath; // When edit a local temp file, the above copy may fail because the file may be already removed from the Editing App list
            }
            if (String.IsNullOrEmpty(tmpFilePath))
            {
                return false;
            }

            System.IO.FileStream stream = null;
            try
            {
                // Opening fails, for example, when another program holds the file exclusively;
                // false is returned before any network call.
                stream = new System.IO.FileStream(tmpFilePath,
                                             FileMode.Open,
                                             FileAccess.Read);
            }
            catch (Exception)
            {
                if (stream != null)
                {
                    stream.Dispose();
                }
                return false;
            }
            if (stream == null)
            {
                return false;
            }

            using (stream)
            {                    
                // Get a new File object in case if the caller invokes this method from different threads, it may cause the file version conflict error
                File file = null;
                try
                {
                    // Metadata is read fresh on each call, and its MimeType is reused as the
                    // content type, so the item keeps its type.
                    file = await m_driveService.Files.Get(fileId).ExecuteAsync();

                    var request = m_driveService.Files.Update(file, fileId, stream, file.MimeType);
                    // The first attempt uses 1 MiB chunks. On any exception or failed status a
                    // synchronous retry with 256 KiB chunks reuses the same stream.
                    request.ChunkSize = 1048576;
                    request.ProgressChanged += progress =>
                    {
                        // While uploading, the status label is written only when it is empty, so a
                        // message already shown there is left in place. Completion clears it.
                        if (String.IsNullOrEmpty(mainFormInstance.TransferStatusBarLabel.Text))
                        {
                            if (progress.Status == UploadStatus.Uploading)
                            {
                                mainFormInstance.TransferStatusBarLabel.Text = "Uploading " + file.Title + "...";
                            }
                        }                            
                        if (progress.Status == UploadStatus.Completed)
                        {
                            mainFormInstance.TransferStatusBarLabel.Text = String.Empty;
                        }
                    };
                    // A failed upload is reported through its status; the retry below takes it.
                    var uploadProgress = await request.UploadAsync();
                    if (uploadProgress.Status != UploadStatus.Completed)
                    {
                        throw uploadProgress.Exception;
                    }
                }
                catch (Exception)
                {
                    try
                    {
                        // The retry is synchronous and blocks the calling thread until the upload
                        // ends.
                        file = m_driveService.Files.Get(fileId).Execute();

                        var request = m_driveService.Files.Update(file, fileId, stream, file.MimeType);
                        request.ChunkSize = 262144;
                        if (request.Upload().Status != UploadStatus.Completed)
                        {
                            return false;
                        }
                    }
                    catch (Exception)
                    {
                        return false;
                    }
                }
                finally
                {
                    // The stream is closed before the copy is deleted, because an open stream
                    // would block the delete; returns inside the catch still run this block.
                    if (stream != null)
                    {
                        stream.Close();
                    }
                    // The GUID-named copy has been read; the original stays.
                    if (tmpFilePath != localFilePath)
                    {
                        System.IO.File.Delete(tmpFilePath);
                    }
                }

                // A FileStream may be closed more than once, so this and the using block's Dispose
                // have no further effect.
                if (stream != null)
                {
                    stream.Close();
                }

                bRetVal = true;
            }

            return bRetVal;
        }

        /// <summary>
        /// Returns the signed-in account's email address, or null without a service or on any
        /// error.
        /// </summary>
        public async Task<String> GetUserAccountAsync()
        {
            try
            {
                if (m_driveService == null)
                {
                    return null;
                }

                var aboutService = await m_driveService.About.Get().ExecuteAsync();

                return aboutService.User.EmailAddress;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Moves the item to the trash; unlike the listing methods, request errors are not caught
        /// and reach the caller.
        /// </summary>
        public async Task<File> TrashFileAsync(String fileId)
        {
            if (String.IsNullOrEmpty(fileId))
            {
                return null;
            }

            return await m_driveService.Files.Trash(fileId).ExecuteAsync();
        }

        /// <summary>
        /// Restores a trashed item and returns it; errors reach the caller.
        /// </summary>
        public async Task<File> UnTrashFileAsync(String fileId)
        {
            if (String.IsNullOrEmpty(fileId))
            {
                return null;
            }

            return await m_driveService.Files.Untrash(fileId).ExecuteAsync();
        }


        // Reference: https://developers.google.com/drive/web/delete
        public async Task DeleteFilePermanentlyAsync(String fileId)
        {
            if (String.IsNullOrEmpty(fileId))
            {
                return;
            }

            // Deletes without going through the trash; errors reach the caller.
            await m_driveService.Files.Delete(fileId).ExecuteAsync();
        }

        /// <summary>
        /// Sets the starred label on the given object and sends the whole object as the update.
        /// Labels must be present, which the listing fields provide. The local object keeps the new
        /// value even when the call fails and null is returned.
        /// </summary>
        public async Task<File> StarFileAsync(File theFile, bool starOrUnstar)
        {
            try
            {
                if (theFile == null)
                {
                    return null;
                }

                if (starOrUnstar == true)
                {
                    theFile.Labels.Starred = true;
                }
                else
                {
                    theFile.Labels.Starred = false;
                }

                FilesResource.UpdateRequest updateRequest = m_driveService.Files.Update(theFile, theFile.Id);

                return await updateRequest.ExecuteAsync();
            }
            catch (Exception)
            {
                return null;
            }
        }


        /// <summary>
        /// Sets the title on the given object before sending it, so the failure log shows the new
        /// title, and the object keeps it after a failure.
        /// </summary>
        public async Task<File> RenameFileAsync(File theFile, String newTitle)
        {
            try
            {
                if (theFile == null)
                {
                    return null;
                }

                theFile.Title = newTitle;

                FilesResource.UpdateRequest updateRequest = m_driveService.Files.Update(theFile, theFile.Id);

                return await updateRequest.ExecuteAsync();
            }
            catch (Exception exp)
            {
                ErrorLogHelper.LogErrorMsg("Rename '" + theFile.Title + "' failed.", exp);
                return null;
            }
        }

        /// <summary>
        /// Reads the current metadata first, so callers with only an ID rename a fresh object.
        /// </summary>
        public async Task<File> RenameFileAsync(String fileId, String newTitle)
        {
            try
            {
                if (String.IsNullOrEmpty(fileId))
                {
                    return null;
                }

                File theFile = await m_driveService.Files.Get(fileId).ExecuteAsync();
                if (theFile == null)
                {
                    return null;
                }

                return await RenameFileAsync(theFile, newTitle);
            }
            catch (Exception exp)
            {
                ErrorLogHelper.LogErrorMsg("Rename file failed.", exp);
                return null;
            }
        }

        // https://developers.google.com/drive/v2/reference/files/insert
        private String GetRightURLPrefixForNewFile(String mimeType)
        {
            // Unknown types fall back to the document prefix. Example: a spreadsheet with ID x
            // gives the spreadsheets prefix plus "d/x/edit".
            switch (mimeType)
            {
                // Google Docs
                case DocsMimeType.DOCUMENT:
                    return "https://docs.google.com/document/";
                // Google Sheets
                case DocsMimeType.SPREADSHEET:
                    return "https://docs.google.com/spreadsheets/";
                // Google Slides
                case DocsMimeType.PRESENTATION:
                    return "https://docs.google.com/presentation/";
                // Google Forms
                case DocsMimeType.FORM:
                    return "https://docs.google.com/forms/";
                // Google Drawings
                case DocsMimeType.DRAWING:
                    return "https://docs.google.com/drawings/";
                default:
                    break;
            }

            return "https://docs.google.com/document/";
        }

        public async Task<File> CreateNewFileAsync(String mimeType, String parentFolderId)
        {
            try
            {
                // Only the five Google types can be created empty here; any other type returns
                // null without a request.
                if (mimeType != DocsMimeType.DOCUMENT &&
                    mimeType != DocsMimeType.SPREADSHEET &&
                    mimeType != DocsMimeType.PRESENTATION &&
                    mimeType != DocsMimeType.FORM &&
                    mimeType != DocsMimeType.DRAWING)
                {
                    return null;
                }               
                
                // Create the file body
                File body = new File();
                // No title and no parent are set, so the item is created in the root, and the
                // parent built below is attached only after creation.
                body.MimeType = mimeType;
                
                // Set the parent folder
                ParentReference parent = new ParentReference();
                parent.Id = parentFolderId;
                
                // Creation then two parent changes: drop root, add the target. The item only
                // exists in the target folder after both succeed.
                File newCreatedFile = await m_driveService.Files.Insert(body).ExecuteAsync();
                if (newCreatedFile != null)
                {
                    // Remove the "root"
                    await m_driveService.Parents.Delete(newCreatedFile.Id, GlobalVars.ROOT).ExecuteAsync();
                    // Move the file to the parent folder
                    await m_driveService.Parents.Insert(parent, newCreatedFile.Id).ExecuteAsync();
                    // Opening the editor in the default browser, so the user works on the new item
                    // there.
                    String mustOpenInBrowserUrlToPerpareFileData = GetRightURLPrefixForNewFile(mimeType) + "d/" + newCreatedFile.Id + "/edit";
                    // Open the url
                    System.Diagnostics.Process.Start(mustOpenInBrowserUrlToPerpareFileData);
                }
                else
                {
                    // With no item returned, the browser opens the type's create page and null is
                    // returned.
                    String rightUrlForCreation = GetRightURLPrefixForNewFile(mimeType) + "create";
                    System.Diagnostics.Process.Start(rightUrlForCreation);

                    return null;
                }
                
                return newCreatedFile;              
            }
            catch (Exception exp)
            {
                ErrorLogHelper.LogErrorMsg("Create new file failed.", exp);
                return null;
            }
        } 

        /// <summary>
        /// A null file gives false; otherwise this is a move that drops the given original parent.
        /// </summary>
        public async Task<Boolean> MoveFileToAnotherFolderAsync(File theFile, String originalParentFolderId, String targetFolderId)
        {
            if (theFile == null)
            {
                return false;
            }

            return await MoveFileToAnotherFolderAsync(theFile.Id, originalParentFolderId, targetFolderId, false);
        }

        // https://developers.google.com/drive/v2/reference/parents/insert
        public async Task<Boolean> MoveFileToAnotherFolderAsync(String fileId, 
                                                                String originalParentFolderId, String targetFolderId, 
                                                                Boolean bKeepInOriginalFolder)
        {
            try
            {
                if (String.IsNullOrEmpty(fileId))
                {
                    return false;
                }
                if (String.IsNullOrEmpty(targetFolderId))
                {
                    return false;
                }
                // The virtual view IDs are not real folders and cannot take items.
                if (targetFolderId == GlobalVars.LATEST100 ||
                    targetFolderId == GlobalVars.SHAREDWITHME ||
                    targetFolderId == GlobalVars.STARRED ||
                    targetFolderId == GlobalVars.TRASH ||
                    targetFolderId == GlobalVars.GOOGLE_DOCS ||
                    targetFolderId == GlobalVars.GOOGLE_SHEETS ||
                    targetFolderId == GlobalVars.GOOGLE_SLIDES)
                {
                    return false;
                }
                
                // Moving into the same folder is refused, and so is any empty ID; these return
                // false without a request.
                if (originalParentFolderId == targetFolderId)
                {
                    return false;
                }
                
                ParentReference parent = new ParentReference();
                parent.Id = targetFolderId;

                // The new parent is added before the old one is removed, so a failed removal
                // leaves the item in both folders and returns false.
                await m_driveService.Parents.Insert(parent, fileId).ExecuteAsync();

                // With bKeepInOriginalFolder set, or no original folder given, the item only gains
                // the target folder, as a copy into a second folder.
                if (bKeepInOriginalFolder == false && String.IsNullOrEmpty(originalParentFolderId) == false)
                {
                    // Remove the original folder
                    await m_driveService.Parents.Delete(fileId, originalParentFolderId).ExecuteAsync();
                }

                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }

        /// <summary>
        /// Makes a server-side copy titled "Copy of " plus the given name; an empty name is
        /// accepted and gives "Copy of ", while null or an empty ID gives null.
        /// </summary>
        public async Task<File> CopyAFile(String fileId, String orgFileName)
		{
            try
            {
				if (String.IsNullOrEmpty(fileId))
				{
					return null;
				}
                if (orgFileName == null)
				{
					return null;
				}
				
                File copyFile = new File();
				copyFile.Title = "Copy of " + orgFileName;
				return await m_driveService.Files.Copy(copyFile, fileId).ExecuteAsync();
			}
			catch (Exception exp)
			{
				ErrorLogHelper.LogErrorMsg("File copy failed. File name: " + orgFileName, exp);
				return null;
			}
		}
		
		#endregion
	}
}
