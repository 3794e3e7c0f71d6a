/*
 * Holds one lesson's data for ViewLessonContainer, which copies its texts, preview, rating and
 * comment flag into the view and uses its uid and lock flag for navigation and exercise tracking.
 */
using Xamarin.Forms;

namespace norriTo
{
	public class ClassLesson
	{
		public int intOrder { get; set; }
		public string strUid { get; set; } = "";
		public string strMandant { get; set; } = "";
		public string strSkuId { get; set; } = "";
		public string strLanguage { get; set; } = "";
		public string strDescShort { get; set; } = "";
		public string strDescLong { get; set; } = "";
		public Image imgPreview { get; set; } = new Image();
		public string strVideoUrl { get; set; } = "";
		public string strImageUrl { get; set; } = "";
		/// <summary>
		/// Defaults to true, so most taps in ViewLessonContainer are ignored until this is cleared.
		/// </summary>
		public bool boolIsLocked { get; set; } = true;
		public bool boolIsFree { get; set; } = true;
		public string strLastDone { get; set; } = "";
		public int intRating { get; set; } = 0;
		public bool boolHasNewComment { get; set; } = true;
		public bool boolIsActive { get; set; } = false;
	}
}
