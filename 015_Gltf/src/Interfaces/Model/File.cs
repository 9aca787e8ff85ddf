using System;
using System.Collections.Generic;

namespace ElviDex.Public.Interfaces.Model
{
    public interface ISdFileInput
    {
        // The maximum file size in bytes
        int MaximumFileSize { get; }

        // List of selected content types. If a filetype matches one of the entries, it is accepted, otherwise rejected
        List<string> SelectedContentTypes { get; }

        // URI of the file to be uploaded
        string CustomUri { get; set; }

        // The custom stream to be uploaded.
        System.IO.Stream CustomStream { get; set; }

        // The custom stream content type.
        string CustomStreamContentType { get; set; }

        // The file name of the custom stream (from the download's content disposition).
        string CustomFilename { get; set; }

        void Expire();

        // Id of the parameter.
        Guid ParameterId { get; }
    }
}
