using Xamarin.Forms;

namespace norriTo
{
    /// <summary>
    /// A homework as it was handed in; the header bar shows its progress.
    /// </summary>
    public partial class PageHomeworkDetail : ContentPage
    {
        public PageHomeworkDetail(ClassHomework clsHomework)
        {
            InitializeComponent();

            lblDescLong.Text = clsHomework.strDescLong;
            lblDateFrom.Text = clsHomework.dateFrom.ToString("d");
            lblInterval.Text = clsHomework.doubleInterval.ToString();
            lblNumOfEx.Text = clsHomework.intNumOfEx.ToString();
        }
    }
}
