using System;
using Xamarin.Forms;

namespace norriTo
{
    /// <summary>
    /// One assessment of the overview with its open and total questions; a tap opens its next question.
    /// </summary>
    public partial class ViewAssessmentContainer : ContentView
    {
        ClassAssessment _clsAssessment = new ClassAssessment();

        public ViewAssessmentContainer(ClassAssessment clsAssessment)
        {
            _clsAssessment = clsAssessment;
            InitializeComponent();

            lblAssessmentName.Text = _clsAssessment.strDescShort;
            lblQuestions.Text = _clsAssessment.intQuestionsOpen + " / " + _clsAssessment.intQuestionsTotal;
        }

        public void OnTapShowQuestion(object sender, EventArgs e)
        {
            Application.Current.MainPage = new PageAssessmentQuestion(_clsAssessment);
        }
    }
}
