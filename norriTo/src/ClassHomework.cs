/*
 * Holds one homework assignment: the person and lesson ids, a date window, and the planned pace.
 * ViewProgress reads dateFrom, doubleInterval and intNumOfEx from the first homework in
 * ClassGlobal.Homework to size its progress bar.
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
    public class ClassHomework
    {
        public string strUid { get; set; } = "";
        public string strPersonUid { get; set; } = "";
        public string strLessonUid { get; set; } = "";
        public DateTime dateFrom { get; set; } = DateTime.Now;
        public DateTime dateTo { get; set; } = DateTime.Now;
        /// <summary>
        /// Exercises per day: ViewProgress multiplies the whole days since dateFrom by this value.
        /// </summary>
        public double doubleInterval { get; set; }
        public long intNumOfEx { get; set; }
        public string strDescLong { get; set; } = "";
        /// <summary>
        /// Defaults to 1 January 1900, parsed with the invariant culture so the result does not
        /// depend on the device culture.
        /// </summary>
        public DateTime dateInsertDate { get; set; } = System.DateTime.ParseExact("01/01/1900", "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);

        public ClassHomework()
        {
        }
    }
}
