/*
 * Holds one chat partner's data for the session list: names, person, trainer and session ids,
 * gender fields and flags, with strings empty by default and dateLastMessage set to the creation
 * time.
 */
using System;

namespace norriTo
{
    public class ClassChatInfo
    {
        public string strName { get; set; } = "";
        public string strNameF { get; set; } = "";
        public string strPersonUID { get; set; } = "";
        public string strTrainerUID { get; set; } = "";
        public string strSessionUID { get; set; } = "";
        public string strGender { get; set; } = "";
        public string strGenderIdentity { get; set; } = "";
        public bool boolIsTrans { get; set; } = false;
        public bool boolIsTrainer { get; set; } = false;

        public DateTime dateLastMessage { get; set; } = DateTime.Now;

        public ClassChatInfo()
        {
        }
    }
}
