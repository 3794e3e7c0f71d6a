/*
 * Provides small helpers: an enum of in-app purchase kinds with fixed values 1 to 4, a function
 * that takes the text after the last slash of a URI as a file name, and a log formatter. The
 * formatter prefixes the current time and a three-letter tag for the message type, keeps the
 * result in its local parameter, and returns nothing.
 */
using System;

namespace norriTo
{
    public class ClassUtils
    {
        // Class with general helper functions.

        public enum enuIapType
        {
            Consumable = 1,
            NonConsumable = 2,
            Subscription = 3,
            SubscriptionRenew = 4
        }

        public string GetFilenameFromUri(string strUri)
        {
            // Return the last part of the uri as file name.
            string[] _parts = strUri.Split('/');
            string _filename = "";

            // Example: "a/b/c.mp3" splits into three parts and gives "c.mp3", while a URI ending
            // in a slash gives an empty string.
            if (_parts.Length != 0)
                _filename = _parts[_parts.Length - 1];
            else
                _filename = strUri;

            return _filename;
        }

        public void HandleLogMsg(string strMessage, enuErrMsgType msgType = enuErrMsgType.Info)
        {
            // Format the log message with time stamp and message type.
            if (string.IsNullOrEmpty(strMessage))
                strMessage = " ";

            switch (msgType)
            {
                case enuErrMsgType.Info:
                    strMessage = DateTime.Now.ToString() + " INF: " + strMessage;
                    break;
                case enuErrMsgType.Warning:
                    strMessage = DateTime.Now.ToString() + " WRN: " + strMessage;
                    break;
                case enuErrMsgType.Error:
                    strMessage = DateTime.Now.ToString() + " ERR: " + strMessage;
                    break;
            }
        }
    }
}
