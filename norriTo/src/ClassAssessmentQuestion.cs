/*
 * Holds one question of an assessment together with one person's answer to it, as plain properties
 * without logic. The first group describes the question, its five option slots and its ordering.
 * The second group carries the person-specific answer, comment, insert time and counters. Strings
 * start as empty rather than null.
 */
using System;

namespace norriTo
{
    public class ClassAssessmentQuestion
    {
        //██████╗  █████╗ ████████╗ █████╗ ██╗      ██████╗  ██████╗ ██╗ ██████╗
        //██╔══██╗██╔══██╗╚══██╔══╝██╔══██╗██║     ██╔═══██╗██╔════╝ ██║██╔════╝
        //██████╔╝███████║   ██║   ███████║██║     ██║   ██║██║  ███╗██║██║     
        //██╔═══╝ ██╔══██║   ██║   ██╔══██║██║     ██║   ██║██║   ██║██║██║     
        //██║     ██║  ██║   ██║   ██║  ██║███████╗╚██████╔╝╚██████╔╝██║╚██████╗
        //╚═╝     ╚═╝  ╚═╝   ╚═╝   ╚═╝  ╚═╝╚══════╝ ╚═════╝  ╚═════╝ ╚═╝ ╚═════╝

        //─QUESTION
        public string strAssessmentUid { get; set; } = "";
        public string strQuestion { get; set; } = "";
        public string strRemark { get; set; } = "";
        public string strDescription { get; set; } = "";
        /// <summary>
        /// Starts as "text" rather than empty, unlike the other string properties here.
        /// </summary>
        public string strType { get; set; } = "text";
        public string strOption1 { get; set; } = "";
        public string strOption2 { get; set; } = "";
        public string strOption3 { get; set; } = "";
        public string strOption4 { get; set; } = "";
        public string strOption5 { get; set; } = "";
        public int intSortOrder { get; set; } = 0;
        public int intOptionMax { get; set; } = 0;

        // PERSON ASSESSMENT
        public string strPersAssessmentUid { get; set; } = "";
        public string strPerson { get; set; } = "";
        public string strAnswer { get; set; } = "";
        /// <summary>
        /// Set from the local clock at construction, so an object that is never filled from data
        /// keeps its creation time.
        /// </summary>
        public DateTime dateInsertDate { get; set; } = DateTime.Now;
        public string strSltComment { get; set; } = "";
        public int intQuestionsOpen { get; set; }
        public int intQuestionsTotal { get; set; }

    }
}
