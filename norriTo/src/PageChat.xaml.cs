/*
 * Shows a chat with one receiver as a vertical stack of bubbles and sends new messages to the
 * server. Construction shows the busy indicator and starts a chain: a session request, a wait
 * until ClassGlobal.ChatDetail holds a session UID, then a history request whose
 * ClassGlobal.ChatMessages are published as bubbles before the indicator is hidden. Every bubble
 * reaches LayoutStack1 through PublishNewBubble, which inserts a date ruler whenever the send day
 * changes. All requests reuse one dataRequest instance, so fields set by an earlier request stay
 * in place for later ones unless overwritten.
 */
using System;
using System.Threading.Tasks;
using Xamarin.Forms;

namespace norriTo
{
	public partial class PageChat : ContentPage
	{
		private string strChatReceiver = "";
		private string strLessonName = "";

		private ClassUtils _utils = new ClassUtils();
		private DataHandler _dh = new DataHandler();
		private dataRequest _req = new dataRequest();
		private dataResult _res = new dataResult();

		private bool _isLocal = true;
		/// <summary>
		/// Set to false once the session wait times out and never set back to true in this class.
		/// </summary>
		private bool _ok = true;
		/// <summary>
		/// Day of the last published bubble; it starts far in the past so the first bubble gets a
		/// date ruler.
		/// </summary>
		private DateTime _lastDate = Convert.ToDateTime("1900-01-01");

		public PageChat(string _strChatReceiver, string _strLessonName = "")
		{
			if (_strLessonName != ""){
				strLessonName = "@" + _strLessonName + ": ";
			}

			strChatReceiver = _strChatReceiver;
			InitializeComponent();

			// Spacer of height 70 added before any bubble, so it stays at the top of the stack.
			Label tempLabel = new Label();
			tempLabel.Text = "";
			tempLabel.HeightRequest = 70;
			LayoutStack1.Children.Add(tempLabel);

			IsBusy(true);
			// Not awaited: the constructor returns while session and history load, and
			// IsBusy(false) at the end of LoadChatMessagesFromServer hides the indicator.
			LoadSessionUidFromServer();
		}

		/// <summary>
		/// Fills the bubble's text and HH:mm time from its message and picks local or remote layout
		/// by comparing the sender UID with ClassGlobal.UserDetails.strUid; pass false for
		/// boolScrollToObject when adding many bubbles in a row and scroll once at the end.
		/// </summary>
		public void PublishNewBubble(ref ViewChatBubble chatBubble, bool boolScrollToObject = true)
		{
			// add a date ruler between different send dates
			if (_lastDate.Date != chatBubble.clsChatMessage.dateSend.Date){
				// Only days are compared, so messages sent at different times on the same day
				// share one ruler; the ruler shows the current culture's long date pattern ("D").
				Label lblDateRuler = new Label();
				lblDateRuler.FontSize = 10;
				lblDateRuler.TextColor = Color.Silver;
				lblDateRuler.Text = chatBubble.clsChatMessage.dateSend.ToString("D");
				lblDateRuler.HorizontalTextAlignment = TextAlignment.Center;
				LayoutStack1.Children.Add(lblDateRuler);
				_lastDate = chatBubble.clsChatMessage.dateSend.Date;
			}

			chatBubble.SetText(chatBubble.clsChatMessage.strChatText);
			chatBubble.SetMessageDate(chatBubble.clsChatMessage.dateSend.ToString("HH:mm"));

			if (chatBubble.clsChatMessage.strSenderUID == ClassGlobal.UserDetails.strUid)
			{
				chatBubble.SetBubbleType(BubbleType.Local);
				// The type is set before the colour, so the layout is drawn again with the chosen
				// local colour.
				chatBubble.SetBubbleColorLocal(BubbleColorLocal.Pink);
			}else{
				chatBubble.SetBubbleType(BubbleType.Remote);
			}
			LayoutStack1.Children.Add(chatBubble);

			if (boolScrollToObject){
				ScrollToObject(chatBubble);
			}
		}

		public async Task<bool> LoadSessionUidFromServer()
		{
			// send a request
			_req.strType = "R0501";
			_req.strUUID = System.Guid.NewGuid().ToString();
			_req.clsPerson = ClassGlobal.UserDetails;
			_req.clsChatMessage.strReceiverUID = strChatReceiver;

			await _dh.RequestGenericResponse(_req);

			// wait for the server response and then receive
			bool _timeout = false;
			// The counter starts at 30 and times out once it passes 50: 21 delays of 100 ms, about
			// 2.1 seconds, before the wait gives up.
			int _counter = 30;
			do
			{
				_counter++;
				if (_counter > 50){
					_timeout = true;
					_ok = false;
				}

				await Task.Delay(100);
			} while (ClassGlobal.ChatDetail.strSessionUID.Trim() == "" && !_timeout);

			// Also runs after a timeout, in which case the history request carries whatever
			// session UID ClassGlobal.ChatDetail holds.
			LoadChatMessagesFromServer();

			return _ok;
		}

		public async void LoadChatMessagesFromServer()
		{
			// send a request
			_req.strType = "R0502";
			_req.clsPerson.strEmail = ClassGlobal.UserDetails.strEmail;
			_req.clsPerson.strPassword = ClassGlobal.UserDetails.strPassword;
			_req.clsChatMessage.strSessionUID = ClassGlobal.ChatDetail.strSessionUID;
			await _dh.RequestGenericResponse(_req);

			// If ClassGlobal.ChatMessages is empty, this bubble is never added to the layout but
			// is still passed to ScrollToObject.
			ViewChatBubble lastBubble = new ViewChatBubble();

			foreach (ClassChatMessage item in ClassGlobal.ChatMessages)
			{
				ViewChatBubble newViewChatBubble = new ViewChatBubble();
				newViewChatBubble.clsChatMessage.strMessageUID = item.strMessageUID;
				newViewChatBubble.clsChatMessage.strSessionUID = item.strSessionUID;
				newViewChatBubble.clsChatMessage.strSenderUID = item.strSenderUID;
				newViewChatBubble.clsChatMessage.intStatus = item.intStatus;
				newViewChatBubble.clsChatMessage.dateSend = item.dateSend;
				newViewChatBubble.clsChatMessage.dateReceive = item.dateReceive;
				newViewChatBubble.clsChatMessage.strChatText = item.strChatText;
				// Published without scrolling; one scroll after the loop replaces a scroll per
				// message.
				PublishNewBubble(ref newViewChatBubble, false);

				lastBubble = newViewChatBubble;
			}
			// scroll to last message
			ScrollToObject(lastBubble);

			IsBusy(false);
		}

		// event handling of send button
		public void ButtonSend_Clicked(object sender, EventArgs e)
		{
			// don't send empty messages
			if (entryText.Text.Trim() == ""){
				return;
			}

			// send the message request
			ViewChatBubble tempBubble = new ViewChatBubble();
			tempBubble.clsChatMessage.strSenderUID = ClassGlobal.UserDetails.strUid;
			tempBubble.clsChatMessage.strChatText = strLessonName + entryText.Text;
			PublishNewBubble(ref tempBubble);

			// send the chat request
			_utils.HandleLogMsg("PageChat:ButtonSend_Clicked... Try to send data to the server.", enuErrMsgType.Info);
			// SendMsgRequestToServer reads entryText.Text before its first await, and that part
			// runs synchronously here, so clearing the entry below does not empty the sent text.
			SendMsgRequestToServer("R0511");

			//clear the entry area
			entryText.Text = "";
			
			ScrollToObject(tempBubble);
		}

		public async void SendMsgRequestToServer(string strReqType)
		{
			// send a request
			_req.strType = strReqType;	//"R0511"
			_req.strUUID = System.Guid.NewGuid().ToString();
			_req.clsPerson = ClassGlobal.UserDetails;
			_req.clsChatMessage.strMessageUID = System.Guid.NewGuid().ToString();
			_req.clsChatMessage.strReceiverUID = strChatReceiver;
			_req.clsChatMessage.strSessionUID = ClassGlobal.ChatDetail.strSessionUID;
			_req.clsChatMessage.strMessageUID = System.Guid.NewGuid().ToString();
			_req.clsChatMessage.strChatText = strLessonName + entryText.Text;
			_res = await _dh.RequestGenericResponse(_req);
		}

		public void IsBusy(bool busy){
			ActInd.IsVisible = busy;
			ActInd.IsEnabled = busy;
		}

		/// <summary>
		/// Task.Yield lets this call return first, so the scroll runs after the caller has finished
		/// adding the bubble; a failed scroll is only logged.
		/// </summary>
		public async void ScrollToObject(ViewChatBubble obj){
			await Task.Yield();
				try
				{
					await ViewScroll.ScrollToAsync(obj, ScrollToPosition.End, false);
				}
				catch (Exception ex)
				{
					_utils.HandleLogMsg("PageChat:ScrollToObject "+ex.Message, enuErrMsgType.Info);
				}

		}
	}
}
