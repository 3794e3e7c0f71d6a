/*
 * Carries one chat message with its tenant, message, session, sender and receiver ids, a numeric
 * status, send and receive times (both defaulting to creation time) and the text, which starts
 * empty.
 */
using System;

namespace norriTo
{
    public class ClassChatMessage
    {
        public string strMandantUID { get; set; } = "";
        public string strMessageUID { get; set; } = "";
        public string strSessionUID { get; set; } = "";
        public string strSenderUID { get; set; } = "";
        public string strReceiverUID { get; set; } = "";
        public int intStatus { get; set; }
        public DateTime dateSend { get; set; } = System.DateTime.Now;
        public DateTime dateReceive { get; set; } = System.DateTime.Now;
        public string strChatText { get; set; } = "";


        public ClassChatMessage()
        {

        }

    }
}
