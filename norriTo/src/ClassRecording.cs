using System;
using Xamarin.Forms;

namespace norriTo
{
	/// <summary>
	/// Class recording
	/// </summary>
	public class ClassRecording
	{
		/// <summary>
		/// UID
		/// </summary>
		public String strUid { get; set; } = "";

		/// <summary>
		/// strMandant
		/// </summary>
		public String strMandant { get; set; } = "";

		/// <summary>
		/// strPerson
		/// </summary>
		public String strPerson { get; set; } = "";

		/// <summary>
		/// strLesson
		/// </summary>
		public String strLesson { get; set; } = "";

		/// <summary>
		/// strDescShort
		/// </summary>
		public String strDescShort { get; set; } = "";

		/// <summary>
		/// strRemark
		/// </summary>
		public String strRemark { get; set; } = "";

		/// <summary>
		/// strSltComment
		/// </summary>
		public String strSltComment { get; set; } = "";

		/// <summary>
		/// strRecordingDate
		/// </summary>
		public String strRecordingDate { get; set; } = "";

		/// <summary>
		/// strSltCommentDate
		/// </summary>
		public String strSltCommentDate { get; set; } = "";

		/// <summary>
		/// strSltCommentReadDate
		/// </summary>
		public String strSltCommentReadDate { get; set; } = "";

		/// <summary>
		/// strUrl
		/// </summary>
		public String strUrl { get; set; } = "";

		/// <summary>
		/// boolIsNew
		/// </summary>
		public Boolean boolIsNew { get; set; } = true;
	}
}
