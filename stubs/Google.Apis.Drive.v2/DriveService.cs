// Stand-in for the Drive v2 client library (Google.Apis.Drive.v2), which NuGet does not serve here:
// the service, its resources and requests that GDriveAPI calls, on the real Google.Apis package.
// The server's address comes from GARVANIA_DRIVE_URL (default https://www.googleapis.com/).
using System;
using System.Collections.Generic;
using System.IO;
using Google.Apis.Discovery;
using Google.Apis.Drive.v2.Data;
using Google.Apis.Requests;
using Google.Apis.Services;
using Google.Apis.Upload;
using Google.Apis.Util;
using File = Google.Apis.Drive.v2.Data.File;

namespace Google.Apis.Drive.v2
{
    public class DriveService : BaseClientService
    {
        private readonly string m_rootUri;

        public DriveService(Initializer initializer) : base(initializer)
        {
            m_rootUri = Environment.GetEnvironmentVariable("GARVANIA_DRIVE_URL") ?? "https://www.googleapis.com/";
            if (!m_rootUri.EndsWith("/"))
            {
                m_rootUri += "/";
            }
            Files = new FilesResource(this);
            Parents = new ParentsResource(this);
            About = new AboutResource(this);
        }

        public FilesResource Files { get; private set; }
        public ParentsResource Parents { get; private set; }
        public AboutResource About { get; private set; }

        public override string Name { get { return "drive"; } }
        public override string BaseUri { get { return m_rootUri + BasePath; } }
        public override string BasePath { get { return "drive/v2/"; } }
        public override IList<string> Features { get { return new string[0]; } }

        /// <summary>
        /// Only the full Drive scope is defined here, unlike the library's Scope class, which lists
        /// several.
        /// </summary>
        public class Scope
        {
            public const string Drive = "https://www.googleapis.com/auth/drive";
        }
    }

    /// <summary>
    /// One Drive v2 call: its method, path and body. Subclasses add their path and query values.
    /// </summary>
    public abstract class DriveRequest<TResponse> : ClientServiceRequest<TResponse>
    {
        private readonly string m_httpMethod;
        private readonly string m_restPath;
        private readonly object m_body;

        protected DriveRequest(IClientService service, string httpMethod, string restPath, object body) : base(service)
        {
            m_httpMethod = httpMethod;
            m_restPath = restPath;
            m_body = body;
            InitParameters();
        }

        /// <summary>
        /// Returns the REST path, such as files/{fileId}/copy, where the library's requests return
        /// a method name such as copy.
        /// </summary>
        public override string MethodName { get { return m_restPath; } }
        public override string HttpMethod { get { return m_httpMethod; } }
        public override string RestPath { get { return m_restPath; } }

        protected override object GetBody()
        {
            return m_body;
        }

        /// <summary>
        /// Only the properties a subclass declares become parameters. The standard ones that the
        /// library's Drive requests carry, such as alt or key, are missing here, so fields exists
        /// on ListRequest alone. Path parameters are marked required and query ones optional, and
        /// none gets a default value.
        /// </summary>
        protected override void InitParameters()
        {
            base.InitParameters();
            // Registers every [RequestParameter] property of the subclass.
            foreach (var property in GetType().GetProperties())
            {
                var attribute = (RequestParameterAttribute)Attribute.GetCustomAttribute(property, typeof(RequestParameterAttribute));
                if (attribute != null)
                {
                    bool inPath = attribute.Type == RequestParameterType.Path;
                    RequestParameters[attribute.Name] = new Parameter
                    {
                        Name = attribute.Name,
                        IsRequired = inPath,
                        ParameterType = inPath ? "path" : "query",
                    };
                }
            }
        }
    }

    public class FilesResource
    {
        private readonly IClientService m_service;

        public FilesResource(IClientService service)
        {
            m_service = service;
        }

        public ListRequest List()
        {
            return new ListRequest(m_service);
        }

        public FileRequest Get(string fileId)
        {
            return new FileRequest(m_service, "GET", "files/{fileId}", fileId, null);
        }

        public InsertRequest Insert(File body)
        {
            return new InsertRequest(m_service, body);
        }

        public InsertMediaUpload Insert(File body, Stream stream, string contentType)
        {
            return new InsertMediaUpload(m_service, body, stream, contentType);
        }

        public UpdateRequest Update(File body, string fileId)
        {
            return new UpdateRequest(m_service, body, fileId);
        }

        public UpdateMediaUpload Update(File body, string fileId, Stream stream, string contentType)
        {
            return new UpdateMediaUpload(m_service, body, fileId, stream, contentType);
        }

        public FileRequest Copy(File body, string fileId)
        {
            return new FileRequest(m_service, "POST", "files/{fileId}/copy", fileId, body);
        }

        public FileRequest Trash(string fileId)
        {
            return new FileRequest(m_service, "POST", "files/{fileId}/trash", fileId, null);
        }

        public FileRequest Untrash(string fileId)
        {
            return new FileRequest(m_service, "POST", "files/{fileId}/untrash", fileId, null);
        }

        public DeleteRequest Delete(string fileId)
        {
            return new DeleteRequest(m_service, fileId);
        }

        public class ListRequest : DriveRequest<FileList>
        {
            public ListRequest(IClientService service) : base(service, "GET", "files", null)
            {
            }

            [RequestParameter("q", RequestParameterType.Query)]
            public string Q { get; set; }

            [RequestParameter("orderBy", RequestParameterType.Query)]
            public string OrderBy { get; set; }

            [RequestParameter("maxResults", RequestParameterType.Query)]
            public int? MaxResults { get; set; }

            [RequestParameter("pageToken", RequestParameterType.Query)]
            public string PageToken { get; set; }

            [RequestParameter("fields", RequestParameterType.Query)]
            public string Fields { get; set; }
        }

        /// <summary>
        /// A call on one file that answers with the file.
        /// </summary>
        public class FileRequest : DriveRequest<File>
        {
            /// <summary>
            /// Get, Copy, Trash and Untrash all build this one type with a fixed fileId, where the
            /// library has a request class for each, with its own optional query parameters.
            /// </summary>
            public FileRequest(IClientService service, string httpMethod, string restPath, string fileId, object body)
                : base(service, httpMethod, restPath, body)
            {
                FileId = fileId;
            }

            [RequestParameter("fileId", RequestParameterType.Path)]
            public string FileId { get; private set; }
        }

        public class InsertRequest : DriveRequest<File>
        {
            public InsertRequest(IClientService service, File body) : base(service, "POST", "files", body)
            {
            }
        }

        public class UpdateRequest : FileRequest
        {
            public UpdateRequest(IClientService service, File body, string fileId)
                : base(service, "PUT", "files/{fileId}", fileId, body)
            {
            }
        }

        public class DeleteRequest : DriveRequest<string>
        {
            public DeleteRequest(IClientService service, string fileId) : base(service, "DELETE", "files/{fileId}", null)
            {
                FileId = fileId;
            }

            [RequestParameter("fileId", RequestParameterType.Path)]
            public string FileId { get; private set; }
        }

        public class InsertMediaUpload : ResumableUpload<File, File>
        {
            public InsertMediaUpload(IClientService service, File body, Stream stream, string contentType)
                : base(service, "/upload/drive/v2/files", "POST", stream, contentType)
            {
                Body = body;
            }
        }

        public class UpdateMediaUpload : ResumableUpload<File, File>
        {
            public UpdateMediaUpload(IClientService service, File body, string fileId, Stream stream, string contentType)
                : base(service, "/upload/drive/v2/files/{fileId}", "PUT", stream, contentType)
            {
                Body = body;
                FileId = fileId;
            }

            [RequestParameter("fileId", RequestParameterType.Path)]
            public string FileId { get; private set; }
        }
    }

    public class ParentsResource
    {
        private readonly IClientService m_service;

        public ParentsResource(IClientService service)
        {
            m_service = service;
        }

        public InsertRequest Insert(ParentReference body, string fileId)
        {
            return new InsertRequest(m_service, body, fileId);
        }

        public DeleteRequest Delete(string fileId, string parentId)
        {
            return new DeleteRequest(m_service, fileId, parentId);
        }

        public class InsertRequest : DriveRequest<ParentReference>
        {
            public InsertRequest(IClientService service, ParentReference body, string fileId)
                : base(service, "POST", "files/{fileId}/parents", body)
            {
                FileId = fileId;
            }

            [RequestParameter("fileId", RequestParameterType.Path)]
            public string FileId { get; private set; }
        }

        public class DeleteRequest : DriveRequest<string>
        {
            public DeleteRequest(IClientService service, string fileId, string parentId)
                : base(service, "DELETE", "files/{fileId}/parents/{parentId}", null)
            {
                FileId = fileId;
                ParentId = parentId;
            }

            [RequestParameter("fileId", RequestParameterType.Path)]
            public string FileId { get; private set; }

            [RequestParameter("parentId", RequestParameterType.Path)]
            public string ParentId { get; private set; }
        }
    }

    public class AboutResource
    {
        private readonly IClientService m_service;

        public AboutResource(IClientService service)
        {
            m_service = service;
        }

        public GetRequest Get()
        {
            return new GetRequest(m_service);
        }

        public class GetRequest : DriveRequest<About>
        {
            public GetRequest(IClientService service) : base(service, "GET", "about", null)
            {
            }
        }
    }
}
