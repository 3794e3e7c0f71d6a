using System;
using Xamarin.Forms;

namespace norriTo
{
    /// <summary>
    /// Plays the lesson's video; closing stops it and goes back to the lessons of its package.
    /// </summary>
    public partial class PageVideoPlayback : ContentPage
    {
        ClassLesson _clsLesson = new ClassLesson();

        public PageVideoPlayback(ClassLesson clsLesson)
        {
            _clsLesson = clsLesson;
            InitializeComponent();

            videoView.Source = _clsLesson.strVideoUrl;
        }

        public void Close_Clicked(object sender, EventArgs e)
        {
            videoView.Stop();
            Application.Current.MainPage = new PageLessonOverview(_clsLesson.strSkuId);
        }
    }
}
