/*
 * Header view that shows the stored user's name as the surname in capitals, a comma and the first
 * name. It also calls Progress.UpdateProgress and sets up the platform audio player with strUrlA3.
 * Each audio call sits in its own empty catch, so a missing service or a player failure leaves the
 * view usable.
 */
using System;
using Xamarin.Forms;


namespace norriTo
{
    public partial class ViewHeaderBar : ContentView
    {
        // Public Objects
        public string Username = "";
       
        // Private Objects
        private bool              _boolPlayInProgress;
        ClassUtils                _utils = new ClassUtils();
        
        public ViewHeaderBar() 
        {  
            // Take over binadble properties
            InitializeComponent();

            Progress.UpdateProgress();   

            // Display User details at header bar
            SetUserNameDefault();      

            try{       
                // Initialize Audio    
                DependencyService.Get<IAudioPlayer>().PlayerInitialize();
                DependencyService.Get<IAudioPlayer>().SetFilePathAndName(ClassGlobal.strUrlA3);
            }
            catch(Exception) 
            {
            }  
        }


        public void SetUserName(string strUsername) 
        {
            // Show user name in user name display.
            lblUsername.Text = strUsername;
        }


        public void SetUserNameDefault() 
        {
            // Show user name in user name display.
            SetUserName(ClassGlobal.UserDetails.strName.ToUpper() + ", " + ClassGlobal.UserDetails.strFirstName+"  ");
        }


        public void OnTapTogglePlayback(object sender, EventArgs e) 
        {
            _utils.HandleLogMsg("OnTapTogglePlayback tapped.", enuErrMsgType.Info);
            // Stop runs before start, each in its own try, so a failed stop still lets the start
            // run.
            try
            {
                DependencyService.Get<IAudioPlayer>().PlayStop();          
            }
            catch(Exception) 
            { 
            }

            try
            {
                DependencyService.Get<IAudioPlayer>().PlayStart();          
            }
            catch(Exception) 
            { 
            } 
        }
    }
}
