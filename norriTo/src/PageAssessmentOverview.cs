/*
 * Shows the signed-in user's assessments as a vertical list of containers. The constructor builds
 * the page, shows the activity indicator and starts the load without awaiting it, so the
 * constructor returns while the server request is still running. The load sends request type
 * "R0801" with the stored email and password. It then reads ClassGlobal.Assessments and appends
 * either a placeholder label or one ViewAssessmentContainer per assessment to LayoutStack1, and
 * finally hides the indicator.
 */
using System;
using norriTo.Resx;
using Xamarin.Forms;

namespace norriTo
{
    public partial class PageAssessmentOverview : ContentPage
    {

        //    ██████  ██       █████  ███████ ███████ ███████ 
        //    ██   ██ ██      ██   ██ ██      ██      ██      
        //    ██████  ██      ███████ ███████ ███████ █████   
        //    ██      ██      ██   ██      ██      ██ ██      
        //    ██      ███████ ██   ██ ███████ ███████ ███████ 
            
        ClassUtils _utils = new ClassUtils();
        DataHandler _dh = new DataHandler();
        dataRequest _req = new dataRequest();
        dataResult _res = new dataResult();
        

        //     ██████  ██████  ███    ██ ███████ ████████ ██████  
        //    ██      ██    ██ ████   ██ ██         ██    ██   ██ 
        //    ██      ██    ██ ██ ██  ██ ███████    ██    ██████  
        //    ██      ██    ██ ██  ██ ██      ██    ██    ██   ██ 
        //     ██████  ██████  ██   ████ ███████    ██    ██   ██ 
                
        public PageAssessmentOverview()
        {
            InitializeComponent();

            // The indicator is shown before the load starts, so it stays visible for the whole
            // request.
            this.IsBusy(true);

            // This is an async void call that is not awaited, so an exception thrown inside it
            // cannot be caught here.
            this.LoadAssessmentsForPatientFromServer();
        }

        //    ███    ███ ███████ ████████ ██   ██  ██████  ██████  ███████ 
        //    ████  ████ ██         ██    ██   ██ ██    ██ ██   ██ ██      
        //    ██ ████ ██ █████      ██    ███████ ██    ██ ██   ██ ███████               
        //    ██  ██  ██ ██         ██    ██   ██ ██    ██ ██   ██      ██ 
        //    ██      ██ ███████    ██    ██   ██  ██████  ██████  ███████ 
        //                                                            
        
        // ################################
        // GET ASSESSMENTS FROM SERVER
        // ################################
        public async void LoadAssessmentsForPatientFromServer()
        {
            // NEW REQUEST
            _req.strType = "R0801";

            // PREPARE LOGIN DATA
            _req.clsPerson.strEmail = ClassGlobal.UserDetails.strEmail;
            // The credentials come from ClassGlobal.UserDetails, so they must be set before this
            // page is built.
            _req.clsPerson.strPassword = ClassGlobal.UserDetails.strPassword;

            // CALL HANDLER
            await _dh.RequestGenericResponse(_req);

            // CREATE SPACER LABEL
            Label lblSpacer = new Label();
            // The call's result is not read; the list is taken from ClassGlobal.Assessments
            // afterwards, and if the request throws, nothing below runs and the indicator stays
            // visible. The 50-unit spacer is added in both branches, and children are only
            // appended, so a second load adds a second spacer and a second list.
            lblSpacer.Text = "";
            lblSpacer.HeightRequest = 50;
            this.LayoutStack1.Children.Add(lblSpacer);

            // IF THERE ARE NO ASSESSMENTS FOR THIS PERSON
            if (ClassGlobal.Assessments.Count == 0)
            {
                Label lblNoAssessment = new Label();
                lblNoAssessment.Text = AppResources.PageAssessmentOverview_lblNoAssessment;
                lblNoAssessment.HorizontalOptions = LayoutOptions.CenterAndExpand;
                lblNoAssessment.HorizontalTextAlignment = TextAlignment.Center;
                lblNoAssessment.TextColor = Color.Gray;
                this.LayoutStack1.Children.Add(lblNoAssessment);
            }

            // IF THERE ARE ASSESSMENTS FOR THIS PERSON
            else
            {
                // CREATE ASSESSMENT CONTAINER
                foreach (ClassAssessment clsAssessment in ClassGlobal.Assessments)
                {
                    // Containers are created in the order of ClassGlobal.Assessments, and each one
                    // receives the assessment object itself.
                    ViewAssessmentContainer constructControlsContainer = new ViewAssessmentContainer(clsAssessment);
                    this.LayoutStack1.Children.Add(constructControlsContainer);
                }
            }

            // HIDE ACTIVITY INDICATOR VIEW
            this.IsBusy(false);
        }

        // ################################
        // REFRESH ACTIVITY INDICATOR
        // ################################
        public void IsBusy(bool busy)
        {
            // Visibility and enabled state always change together.
            this.ActInd.IsVisible = busy;
            this.ActInd.IsEnabled = busy;
        }
    }
}
