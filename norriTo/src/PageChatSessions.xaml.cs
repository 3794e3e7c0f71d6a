/*
 * Lists the chat partners for the current session. The constructor adds a top spacer, shows the
 * busy indicator and starts a server load without awaiting it. The load sends request R0520 with
 * the stored login and the session and tenant ids. It then builds one ViewChatContainer per entry
 * in ClassGlobal.ChatInfos, adds a bottom spacer, scrolls to it and hides the indicator.
 */
using System;
using Xamarin.Forms;
using norriTo.Resx;

namespace norriTo
{
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification = "Generated code.")]
	public partial class PageChatSessions : ContentPage
	{
        /// <summary>
        /// Passed to every partner view, which forwards it to PageChat when a chat is opened.
        /// </summary>
        private string strLessonName = "";
        ClassUtils _utils = new ClassUtils();
        DataHandler _dh = new DataHandler();
        dataRequest _req = new dataRequest();
        dataResult _res = new dataResult();
        public PageChatSessions (string _strLessonName = "")
		{
            strLessonName = _strLessonName;
			InitializeComponent ();
            var _fieldEmpty = new Label()
            {
                Text = "",
                HeightRequest = 70
            };
            LayoutStack1.Children.Add(_fieldEmpty);
            IsBusy(true);

            LoadChatPartnersFromServer();
		}

        public async void LoadChatPartnersFromServer()
        {
            _req.strType = "R0520";
            _req.clsPerson.strEmail = ClassGlobal.UserDetails.strEmail;
            _req.clsPerson.strPassword = ClassGlobal.UserDetails.strPassword;
            _req.clsChatMessage.strSessionUID = ClassGlobal.ChatDetail.strSessionUID;
            _req.clsChatMessage.strMandantUID = ClassGlobal.UserDetails.strMandantUid;
            // The call's result is ignored; the partners are read from ClassGlobal.ChatInfos once
            // it completes.
            await _dh.RequestGenericResponse(_req);
            foreach(ClassChatInfo clsChatInfo in ClassGlobal.ChatInfos)
            {
                var _chatPartner = new ViewChatContainer(clsChatInfo, strLessonName);
                PublishNewChatPartner(ref _chatPartner);
            }
            var _fieldEmpty = new Label()
            {
                Text = "",
                HeightRequest = 70
            };
            LayoutStack1.Children.Add(_fieldEmpty);
            // Jumps to the bottom spacer without animation so the end of the list is in view.
            await ViewScroll.ScrollToAsync(_fieldEmpty, ScrollToPosition.End, false);
            IsBusy(false);
        }

        public void PublishNewChatPartner(ref ViewChatContainer chatPartner)
        {
            // Name and date come from the view's own clsChatInfo and are set before the view joins
            // the layout.
            chatPartner.SetChatPartnerName(chatPartner.clsChatInfo.strName, chatPartner.clsChatInfo.strNameF );
            chatPartner.SetLastMessageDate(chatPartner.clsChatInfo.dateLastMessage);
            LayoutStack1.Children.Add(chatPartner);
        }

        public void IsBusy(bool busy)
        {
            ActInd.IsVisible = busy;
            ActInd.IsEnabled = busy;
        }

    }
}
