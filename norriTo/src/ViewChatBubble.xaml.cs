/*
 * Chat bubble view whose look is set by two calls: SetBubbleType chooses local or remote,
 * SetBubbleColorLocal picks the local colour, and each redraws through SetBubbleLayout. Local
 * bubbles align to the end in the local colour; remote bubbles align to the start and always use
 * the fixed remote colour. The public clsChatMessage carries the message data that PageChat reads
 * when publishing.
 */
using Xamarin.Forms;

namespace norriTo
{
	public partial class ViewChatBubble : ContentView
	{
		private BubbleType _bubbleType;

		public ClassChatMessage clsChatMessage = new ClassChatMessage();

		/// <summary>
		/// These hex strings are used both as colours and inside the image file names built in
		/// SetBubbleLayout.
		/// </summary>
		private string _bubbleColorLocal = "9ac8bc";	// 9ac8bc, eecdc5
		private string _bubbleColorRemote = "b5b5b5";

		public ViewChatBubble ()
		{
			InitializeComponent();
		}

		// just set the test of the textarea
		public void SetText(string strText){
			lblChatBubble.Text = strText;
		}

		// just set the test of the textarea
		public void SetMessageDate(string strText){
			lblSendDateTime.Text = strText;
		}

		// set bubble colors via 1 respectively 2 predefined values and set layout corresponding to type
		public void SetBubbleColorLocal(BubbleColorLocal bcLocal)
		{
			// set color theme
			if (bcLocal == BubbleColorLocal.Mint){
				// Any value other than Mint selects the second colour.
				_bubbleColorLocal = "9ac8bc";
			}else{
				_bubbleColorLocal = "eecdc5";
			}

			SetBubbleLayout();
		}

		// set bubble type to local or remote
		public void SetBubbleType(BubbleType bubbleType){
			_bubbleType = bubbleType;
			SetBubbleLayout();
		}

		/// <summary>
		/// Colours tm, ml, mr, bm and the label, and loads images from files named
		/// chat_&lt;hex&gt;_&lt;name&gt;.png, e.g. colour eecdc5 gives chat_eecdc5_tl.png; for
		/// local bubbles br gets no image and a plain fill, for remote bubbles bl does.
		/// </summary>
		private void SetBubbleLayout(){
			if (_bubbleType == BubbleType.Local)
			{
				GridBubble.HorizontalOptions = LayoutOptions.End;

				tm.BackgroundColor = Color.FromHex(_bubbleColorLocal);
				ml.BackgroundColor = Color.FromHex(_bubbleColorLocal);
				mr.BackgroundColor = Color.FromHex(_bubbleColorLocal);
				bm.BackgroundColor = Color.FromHex(_bubbleColorLocal);

				tl.Source = ImageSource.FromFile("chat_"+_bubbleColorLocal+"_tl.png");
				tr.Source = ImageSource.FromFile("chat_"+_bubbleColorLocal+"_tr.png");
				bl.Source = ImageSource.FromFile("chat_"+_bubbleColorLocal+"_bl.png");
				br.Source = null;
				br.BackgroundColor = Color.FromHex(_bubbleColorLocal);

				lblChatBubble.BackgroundColor = Color.FromHex(_bubbleColorLocal);
				lblChatBubble.TextColor = Color.White;

				lblSendDateTime.HorizontalTextAlignment = TextAlignment.End;

			}else{
				// remote part
				GridBubble.HorizontalOptions = LayoutOptions.Start;

				tm.BackgroundColor = Color.FromHex(_bubbleColorRemote);
				ml.BackgroundColor = Color.FromHex(_bubbleColorRemote);
				mr.BackgroundColor = Color.FromHex(_bubbleColorRemote);
				bm.BackgroundColor = Color.FromHex(_bubbleColorRemote);

				tl.Source = ImageSource.FromFile("chat_"+_bubbleColorRemote+"_tl.png");
				tr.Source = ImageSource.FromFile("chat_"+_bubbleColorRemote+"_tr.png");
				br.Source = ImageSource.FromFile("chat_"+_bubbleColorRemote+"_br.png");
				bl.Source = null;
				bl.BackgroundColor = Color.FromHex(_bubbleColorRemote);

				lblChatBubble.BackgroundColor = Color.FromHex(_bubbleColorRemote);
				lblChatBubble.TextColor = Color.White;
				
				lblSendDateTime.HorizontalTextAlignment = TextAlignment.Start;
			}

		}
	}
}
