/*
 * Calls DataHandler's requests directly and checks the returned transaction type, error number,
 * error text and media bytes. Answering starts an in-process ASP.NET Core server on a free
 * loopback port that answers the app's dd.php path with fixed text and status. Its host and port
 * are written into ClassGlobal.ServerInfo.strUrl, so the next DataHandler request goes there. The
 * error test changes that address step by step to cover refusal, non-XML, a wrong transaction
 * type, an HTTP error and an unreachable port.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Http;
using Microsoft.Extensions.Hosting;
using Xamarin.Forms;
using Xunit;
using static norriTo.Tests.Phone;

namespace norriTo.Tests
{
    /// <summary>DataHandler's public calls and their results against stubs/Server and broken servers.</summary>
    public class DataHandlerTests
    {
        /// <summary>
        /// Reads an image result into a byte array so it can be compared with Media.Files. Any
        /// source that is not a StreamImageSource makes the cast throw.
        /// </summary>
        private static async Task<byte[]> Bytes(ImageSource source)
        {
            using var stream = await ((StreamImageSource)source).Stream(CancellationToken.None);
            using var bytes = new MemoryStream();
            await stream.CopyToAsync(bytes);
            return bytes.ToArray();
        }

        /// <summary>A server at the app's address that answers every transaction with this text.</summary>
        private static string Answering(string text, int status = 200)
        {
            // Port 0 lets the system choose a free port; the real address is read from app.Urls
            // once Start has run.
            var app = WebApplication.Create(new[] { "--urls", "http://127.0.0.1:0" });
            app.MapPost("/sysalin/dd.php", () => Results.Text(text, "text/xml", statusCode: status));
            app.Start();
            return new Uri(app.Urls.First()).Authority;
        }

        [Fact]
        public async Task PingAndVideoAnswer()
        {
            Learner();

            var ping = await new DataHandler().RequestPing();
            var video = await new DataHandler().RequestVideo();

            // A ping is answered by transaction A0001 with error number 0.
            Assert.Equal(("A0001", 0), (ping.strType, ping.intErrNr));
            Assert.Equal("A0101", video.strType);
            Assert.Equal(Media.Files["video.mp4"], await Bytes(video.imgResult.Source));
        }

        [Fact]
        public async Task ImageIsDownloadedWithProgressAndStoredByClassFS()
        {
            Learner();
            // The ProgressBar is set before the request so the download can report into it; it
            // ends at 1.0.
            var handler = new DataHandler { pb = new ProgressBar() };

            var image = await handler.RequestImage();

            Assert.Equal("A0100", image.strType);
            Assert.Equal(1.0, handler.pb.Progress);
            Assert.Equal(Media.Files["image.png"], await Bytes(image.imgResult.Source));
            // ClassFS must load the stored copy under the same file name with identical bytes.
            Assert.Equal(Media.Files["image.png"], await Bytes((await new ClassFS().LoadImage("image.png")).Source));
        }

        [Fact]
        public async Task ErrorResultsTellWhatWentWrong()
        {
            Learner();
            // A wrong password makes the server answer error 10 with its text, and the result's
            // type stays empty.
            ClassGlobal.UserDetails.strPassword = "wrong";
            var refused = await new DataHandler().RequestGenericResponse(new dataRequest { strType = "R0902" });
            Assert.Equal((10, "Unknown email or wrong password.", ""), (refused.intErrNr, refused.strErrDesc, refused.strType));

            ClassGlobal.ServerInfo.strUrl = Answering("<html>down</html>");
            var handler = new DataHandler();
            var notXml = await handler.RequestPing();
            // A body that is not XML is quoted inside angle brackets after the message, and boolOk
            // turns false.
            Assert.Equal("No valid XML Response... <<html>down</html>>", notXml.strErrDesc);
            Assert.False(handler.boolOk);

            ClassGlobal.ServerInfo.strUrl = Answering("<?xml version=\"1.0\"?><Object><TransactionType>A0002</TransactionType><ErrCode>0</ErrCode><ErrDesc/></Object>");
            var otherType = await new DataHandler().RequestPing();
            // Well-formed XML of the wrong transaction type is reported and the type left empty.
            Assert.Equal(("Ivalid TransactionType in XML Response... <A0002>", ""), (otherType.strErrDesc, otherType.strType));

            ClassGlobal.ServerInfo.strUrl = Answering("<html>failed</html>", 500);
            var failed = await new DataHandler().RequestPing();
            // Status 500 becomes intErrNr 500 with the HTTP reason phrase as text; the body is
            // ignored.
            Assert.Equal((500, "Internal Server Error", ""), (failed.intErrNr, failed.strErrDesc, failed.strType));

            // Nothing listens on loopback port 1, so the refused connection is reported as 503.
            ClassGlobal.ServerInfo.strUrl = "127.0.0.1:1";
            var none = await new DataHandler().RequestPing();
            Assert.Equal((503, ""), (none.intErrNr, none.strType));
            Assert.Contains("refused", none.strErrDesc);
        }
    }
}
