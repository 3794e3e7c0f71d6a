using System;
using System.IO;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading.Tasks;

namespace norriTo
{
    public class ClassUpload
    {
        // Class to upload files to the server.

        // Private objects.
        ClassUtils _utils = new ClassUtils();

        /// <summary>
        /// Posts the file as the part "contentFile" plus the fields "FileName" and "UID"; returns
        /// whether the server answered with a success status.
        /// </summary>
        public async Task<bool> UploadFileToServer(string strUrl, string strFileName, string strUID, Stream _uploadContent)
        {
            // Send the file as multipart form data.
            MultipartFormDataContent _content = new MultipartFormDataContent();

            StreamContent _fileContent = new StreamContent(_uploadContent);
            _fileContent.Headers.ContentDisposition = ContentDispositionHeaderValue.Parse("form-data");
            _fileContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("name", "contentFile"));
            _fileContent.Headers.ContentDisposition.Parameters.Add(new NameValueHeaderValue("filename", "\"" + strFileName + "\""));
            _content.Add(_fileContent, "contentFile", strFileName);

            HttpClient _client = new HttpClient();
            // Length needs a seekable stream; the response limit becomes twice the upload size,
            // but never less than HttpClient's own limit, so an empty or small upload still takes
            // the server's reply.
            long _length = _uploadContent.Length;
            _utils.HandleLogMsg("ClassUpload:Stream Length <" + _length + "> " + (2L * _length), enuErrMsgType.Info);
            _client.MaxResponseContentBufferSize = Math.Max(2L * _length, _client.MaxResponseContentBufferSize);
            _utils.HandleLogMsg("ClassUpload:MaxResponseContentBufferSize is now :" + _client.MaxResponseContentBufferSize, enuErrMsgType.Info);

            _content.Add(new StringContent(strFileName), "FileName");
            _content.Add(new StringContent(strUID), "UID");

            HttpResponseMessage _response = await _client.PostAsync(strUrl, _content);
            string _responseText = await _response.Content.ReadAsStringAsync();
            _utils.HandleLogMsg("ClassUpload:HttpResponseMessage <" + _responseText + ">", enuErrMsgType.Info);

            return _response.IsSuccessStatusCode;
        }
    }
}
