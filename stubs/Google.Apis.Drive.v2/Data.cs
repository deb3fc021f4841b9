// Stand-in for the Drive v2 client library's data classes (Google.Apis.Drive.v2.Data), which NuGet
// does not serve here: only the members that GarvaNia reads or sets.
using System;
using System.Collections.Generic;
using Google.Apis.Requests;
using Newtonsoft.Json;

namespace Google.Apis.Drive.v2.Data
{
    /// <summary>
    /// Only these fields are mapped, far fewer than the library's File has; Newtonsoft skips any
    /// other field of a response when reading the JSON.
    /// </summary>
    public class File : IDirectResponseSchema
    {
        [JsonProperty("id")]
        public string Id { get; set; }

        [JsonProperty("etag")]
        public string ETag { get; set; }

        [JsonProperty("title")]
        public string Title { get; set; }

        [JsonProperty("mimeType")]
        public string MimeType { get; set; }

        [JsonProperty("parents")]
        public IList<ParentReference> Parents { get; set; }

        [JsonProperty("labels")]
        public LabelsData Labels { get; set; }

        [JsonProperty("modifiedDate")]
        public DateTime? ModifiedDate { get; set; }

        [JsonProperty("fileSize")]
        public long? FileSize { get; set; }

        [JsonProperty("ownerNames")]
        public IList<string> OwnerNames { get; set; }

        [JsonProperty("downloadUrl")]
        public string DownloadUrl { get; set; }

        [JsonProperty("exportLinks")]
        public IDictionary<string, string> ExportLinks { get; set; }

        [JsonProperty("selfLink")]
        public string SelfLink { get; set; }

        public class LabelsData
        {
            [JsonProperty("starred")]
            public bool? Starred { get; set; }
        }
    }

    /// <summary>
    /// Unlike the library's FileList, this one has no ETag and does not implement
    /// IDirectResponseSchema.
    /// </summary>
    public class FileList
    {
        [JsonProperty("items")]
        public IList<File> Items { get; set; }

        [JsonProperty("nextPageToken")]
        public string NextPageToken { get; set; }
    }

    public class ParentReference
    {
        [JsonProperty("id")]
        public string Id { get; set; }
    }

    public class About
    {
        [JsonProperty("user")]
        public User User { get; set; }
    }

    public class User
    {
        [JsonProperty("emailAddress")]
        public string EmailAddress { get; set; }
    }
}
