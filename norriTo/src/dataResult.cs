/*
 * Carries one result as settable properties, using the Xamarin.Forms Image type; strings start
 * empty and objects start as new instances, while the error number and login flag default to 0 and
 * false.
 */
using Xamarin.Forms;

namespace norriTo
{
    public class dataResult
    {
        public string strUUID { get; set; } = "";
        public string strType { get; set; } = "";
        public Image imgResult { get; set; } = new Image();
        public int intErrNr { get; set; }
        public string strErrDesc { get; set; } = "";
        public string strResultString { get; set; } = "";
        public ClassPerson clsPerson { get; set; } = new ClassPerson();
        public bool boolLoggedIn { get; set; }
    }
}
