/*
 * Downloads a URL over HTTP and returns its whole body as a byte array, setting a ProgressBar to
 * the fraction received as the body arrives. The expected size comes from the Content-Length
 * header. The response stream is read in fixed-size chunks, and each chunk is appended to the
 * result and logged through ClassUtils.
 */
using System;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace norriTo
{
    public class ClassDownload
    {
        // Class to download files from the web.

        // Private objects.
        ClassUtils _utils = new ClassUtils();

        public async Task<byte[]> DownloadFile(string url, ProgressBar pb)
        {
            // Download the file in chunks and show the progress.
            byte[] downloadedFile = new byte[0];
            // Each read asks for at most 16384 bytes, and the buffer is grown back to this size
            // after every append.
            int intBufferLength = 16384;
            int intPreviousLength = 0;
            long receivedBytes = 0L;
            long totalBytes = 0L;

            // ResponseHeadersRead makes GetAsync return once the headers arrive, so the body is
            // read from the stream as it comes in rather than buffered first, which lets progress
            // be reported during the download.
            using (HttpResponseMessage response = await new HttpClient().GetAsync(url, HttpCompletionOption.ResponseHeadersRead))
            using (Stream stream = await response.Content.ReadAsStreamAsync())
            {
                // A network stream has no Length; the total comes from the Content-Length header.
                totalBytes = response.Content.Headers.ContentLength ?? 0;
                _utils.HandleLogMsg("Stream Lenght <" + totalBytes.ToString() + ">", enuErrMsgType.Info);
                byte[] buffer = new byte[intBufferLength];

                while (true)
                {
                    int bytesRead = await stream.ReadAsync(buffer, 0, buffer.Length);

                    // A read of zero bytes marks the end of the stream and is the only way out of
                    // the loop.
                    if (bytesRead == 0)
                    {
                        await Task.Yield();
                        break;
                    }

                    receivedBytes += bytesRead;
                    int intReceived = (int)receivedBytes;
                    int intTotal = (int)totalBytes;
                    // Example: with 32768 of 65536 bytes received, progress is 0.5.
                    double dblProgress = (float)intReceived / (float)intTotal;

                    intPreviousLength = downloadedFile.Length;

                    // Append only the bytes read to the result.
                    Array.Resize(ref buffer, bytesRead);
                    downloadedFile = downloadedFile.Concat(buffer).ToArray();
                    // Trimming to bytesRead before the append matters on a short read: after
                    // reading 1000 bytes, the other 15384 bytes of the buffer still hold the
                    // previous chunk and would otherwise be appended too.
                    Array.Resize(ref buffer, intBufferLength);

                    // The logged difference always equals bytesRead, since the previous length is
                    // taken just before the append.
                    _utils.HandleLogMsg("Recived <" + bytesRead.ToString() +
                                        "> Buffer Difference <" + (downloadedFile.Length - intPreviousLength) +
                                        ">. Buffer Length <" + downloadedFile.Length.ToString() + ">.",
                                        enuErrMsgType.Info);

                    pb.Progress = dblProgress;
                }
            }

            return downloadedFile;
        }
    }
}
