/*
 * Holds one exercise entry: its own id, the homework, person and lesson ids it links to, a from/to
 * time window that starts at creation time, and an in-progress flag.
 */
using System;
using Plugin.DeviceInfo;
using PCLStorage;
using System.Reflection.Emit;
using System.Xml.Serialization;
using Acr.UserDialogs;
using System.Net.Http;

namespace norriTo
{
    public class ClassExercise
    {
        public string strUid { get; set; } = "";
        public string strHomeworkUid { get; set; } = "";
        public string strPersonUid { get; set; } = "";
        public string strLessonUid { get; set; } = "";
        public DateTime dateFrom { get; set; } = DateTime.Now;
        public DateTime dateTo { get; set; } = DateTime.Now;
        public bool boolInProgress { get; set; }

        public ClassExercise()
        {
        }
    }
}
