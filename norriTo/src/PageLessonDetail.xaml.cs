using Xamarin.Forms;

namespace norriTo
{
    /// <summary>
    /// A lesson's texts and its rating; a star tap stores the user's rating of the lesson.
    /// </summary>
    public partial class PageLessonDetail : ContentPage
    {
        public PageLessonDetail(ClassLesson clsLesson)
        {
            InitializeComponent();

            imgPreview.Source = clsLesson.imgPreview.Source;
            lblDescShort.Text = clsLesson.strDescShort;
            lblDescLong.Text = clsLesson.strDescLong;

            viewRating.SetObjectUID(clsLesson.strUid);
            viewRating.SetRating(clsLesson.intRating);
        }
    }
}
