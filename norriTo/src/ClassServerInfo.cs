/*
 * Builds the server base addresses by joining a protocol prefix, the host and a base path, all
 * held in public fields.
 */
using Xamarin.Forms;
using System.Xml.Serialization;

namespace norriTo
{
  public class ClassServerInfo
  {
    public string strProtoFtp = "ftp://";
    public string strProtoHttp = "http://";
    public string strUrl = "recordings.example";
    public string strBasePath = "/sysalin/";
    public string strScriptUpload = "upload.php";
    public string strScriptDataDispatch = "dd.php";
    //--------------------------------------------------
    public string GetCompleteFtpPath()
    {
      return (strProtoFtp + strUrl + strBasePath);
    }
    public string GetCompleteHttpPath()
    {
      return (strProtoHttp + strUrl + strBasePath);
    } 
  }
}
