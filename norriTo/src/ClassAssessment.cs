/*
 * Holds one assessment record as plain properties with no logic; its string properties start as
 * empty strings rather than null, and its two counters start at zero.
 */
using System;

namespace norriTo
{
    public class ClassAssessment
    {
        //██████╗  █████╗ ████████╗ █████╗ ██╗      ██████╗  ██████╗ ██╗ ██████╗
        //██╔══██╗██╔══██╗╚══██╔══╝██╔══██╗██║     ██╔═══██╗██╔════╝ ██║██╔════╝
        //██████╔╝███████║   ██║   ███████║██║     ██║   ██║██║  ███╗██║██║     
        //██╔═══╝ ██╔══██║   ██║   ██╔══██║██║     ██║   ██║██║   ██║██║██║     
        //██║     ██║  ██║   ██║   ██║  ██║███████╗╚██████╔╝╚██████╔╝██║╚██████╗
        //╚═╝     ╚═╝  ╚═╝   ╚═╝   ╚═╝  ╚═╝╚══════╝ ╚═════╝  ╚═════╝ ╚═╝ ╚═════╝

        public string strUID { get; set; } = "";
        public string strPerson { get; set; } = "";
        public string strAssessment { get; set; } = "";
        public string strSltComment { get; set; } = "";
        /// <summary>
        /// Set from the local clock when the object is constructed, so it keeps its creation time
        /// until a caller assigns another value.
        /// </summary>
        public DateTime dateInsertDate { get; set; } = DateTime.Now;
        public string strLanguage { get; set; } = "";
        public string strDescShort { get; set; } = "";
        public string strDescLong { get; set; } = "";
        public int intQuestionsOpen { get; set; }
        public int intQuestionsTotal { get; set; }
    }
}
