/*
 * Shows one chat partner as a row. The constructor colours the trainer box by whether the
 * logged-in user is this chat's trainer, and picks gender and identity images from single-letter
 * codes. Tapping the row requests a chat session (R0501), polls
 * ClassGlobal.ChatDetail.strSessionUID and opens PageChat. Tapping info requests the person
 * (R0011), polls and opens PagePatientDetail. Both handlers reuse the single _req field,
 * overwriting its type and uuid on each call.
 */
using System;
using Xamarin.Forms;
using System.Diagnostics;
using norriTo.Resx;
namespace norriTo
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code.")]
	public partial class ViewChatContainer : ContentView
	{
        private string strLessonName = "";
        public ClassChatInfo clsChatInfo = new ClassChatInfo();
        DataHandler _dh = new DataHandler();
        dataRequest _req = new dataRequest();
        dataResult _res = new dataResult();
        public ViewChatContainer(ClassChatInfo clsChatInfoParameter, string _strLessonName = "")
		{
            strLessonName = _strLessonName;
            clsChatInfo = clsChatInfoParameter;
			InitializeComponent ();
            
            // One box colour is used when the chat's trainer uid equals the current user's uid,
            // and the other colour otherwise.
            if(clsChatInfo.strTrainerUID == ClassGlobal.UserDetails.strUid)
            {
                boxTrainer.BackgroundColor = Color.FromHex("9ac8bc");
            } else
            {
                boxTrainer.BackgroundColor = Color.FromHex("eecdc5");
            }

            // Codes are lower-cased first, so M and m match; an empty or unknown code falls
            // through to the grey image.
            switch (clsChatInfo.strGender.ToLower())
            {
                case "m":
                    imgUserColor.Source = ImageSource.FromFile("gender_circle_green.png");
                    break;
                case "f":
                    imgUserColor.Source = ImageSource.FromFile("gender_circle_pink.png");
                    break;
                case "i":
                    imgUserColor.Source = ImageSource.FromFile("gender_circle_greentopink.png");
                    break;
                case "u":
                    imgUserColor.Source = ImageSource.FromFile("gender_circle_grey.png");
                    break;
                default:
                    imgUserColor.Source = ImageSource.FromFile("gender_circle_grey.png");
                    break;


            }


            // An unknown or empty identity code gets the same image as a.
            switch (clsChatInfo.strGenderIdentity.ToLower())
            {
                case "m":
                    imgUserSign.Source = ImageSource.FromFile("gender_sign_male.png");
                    break;
                case "f":
                    imgUserSign.Source = ImageSource.FromFile("gender_sign_female.png");
                    break;
                case "b":
                    imgUserSign.Source = ImageSource.FromFile("gender_sign_bisexual.png");
                    break;
                case "g":
                    imgUserSign.Source = ImageSource.FromFile("gender_sign_genderfluid.png");
                    break;
                case "a":
                    imgUserSign.Source = ImageSource.FromFile("gender_sign_asexual.png");
                    break;

                default:
                    imgUserSign.Source = ImageSource.FromFile("gender_sign_asexual.png");
                    break;
            }
        }

        public void SetChatPartnerName(string strName, string strNameFirst)
        {
            // strName is upper-cased, followed by a space and strNameFirst, so abc and Xy give ABC
            // Xy.
            lblUserName.Text = strName.ToUpper() + " " + strNameFirst;
        }

        public void SetLastMessageDate(DateTime lastMessageDate)
        {
            // Shows the stored dateLastMessage in the current culture's default format.
            lblLastChat.Text = clsChatInfo.dateLastMessage.ToString();
        }

        public void OnTapStartChat(object sender, EventArgs e)
        {
            // The returned task is not awaited, so its success flag is discarded.
            LoadSessionUidFromServer();
        }

        public async void OnTapInfo(object sender, EventArgs e)
        {
            _req.strType = "R0011";
            _req.strUUID = System.Guid.NewGuid().ToString();
            _req.clsPerson.strUid = clsChatInfo.strPersonUID;
            _res = await _dh.RequestGenericResponse(_req);
            bool _timeout = false;
            int _counter = 30;
            // The counter starts at 30 and flags a timeout once it passes 50, so the loop waits at
            // most 21 rounds of 100 ms (about 2.1 s) before the detail page opens either way.
            do
            {
                _counter++;
                if (_counter > 50)
                {
                    _timeout = true;
                }
                await System.Threading.Tasks.Task.Delay(100);
            } while (_res.clsPerson.strUid.Trim() == "" && _timeout == false);
            Application.Current.MainPage = new PagePatientDetail(_res.clsPerson);
        }

        public async System.Threading.Tasks.Task<bool> LoadSessionUidFromServer()
        {
            var _ok = true;
            _req.strType = "R0501";
            _req.strUUID = System.Guid.NewGuid().ToString();
            // The request carries the logged-in user's details together with the partner's uid as
            // receiver.
            _req.clsPerson = ClassGlobal.UserDetails;
            _req.clsChatMessage.strReceiverUID = clsChatInfo.strPersonUID;
            await _dh.RequestGenericResponse(_req);
            bool _timeout = false;
            int _counter = 30;
            do
            {
                _counter++;
                Debug.WriteLine("Waiting New Chat");
                if (_counter > 50)
                {
                    _timeout = true;
                    _ok = false;
                }
                await System.Threading.Tasks.Task.Delay(100);
            } while (ClassGlobal.ChatDetail.strSessionUID.Trim() == "" & _timeout == false);
            Application.Current.MainPage = new PageChat(clsChatInfo.strPersonUID, strLessonName);
            return _ok;
        }
    }
}
