using System;
using Xamarin.Forms;

namespace norriTo
{
	/// <summary>
	/// PageAssessmentQuestion
	/// </summary>
	public partial class PageAssessmentQuestion : ContentPage
	{
		/// <summary>
		/// _utils
		/// </summary>
		ClassUtils _utils = new ClassUtils();

		/// <summary>
		/// _dh
		/// </summary>
		DataHandler _dh = new DataHandler();

		/// <summary>
		/// _req
		/// </summary>
		dataRequest _req = new dataRequest();

		/// <summary>
		/// _res
		/// </summary>
		dataResult _res = new dataResult();   

		/// <summary>
		/// _clsAssessment
		/// </summary>
		ClassAssessment _clsAssessment = new ClassAssessment();

		/// <summary>
		/// edtAnswer
		/// </summary>
		Editor edtAnswer = new Editor();

		/// <summary>
		/// PageAssessmentQuestion
		/// </summary>
		/// <param name="clsAssessment">clsAssessment</param>
		public PageAssessmentQuestion(ClassAssessment clsAssessment)
		{
			//Set
			_clsAssessment = clsAssessment;
			//Start init
			InitializeComponent();
			//Set IsBusy true
			IsBusy(true);
			//Load assessments
			LoadNextAssessmentsQuestion();
		}

		/// <summary>
		/// LoadNextAssessmentsQuestion
		/// </summary>
		public async void LoadNextAssessmentsQuestion()
		{
			//Create request clsPerson
			_req.strType = "R0802";
			// The same request object is reused for later saves, so each call sets all the fields
			// it needs before sending.
			_req.clsPerson.strEmail = ClassGlobal.UserDetails.strEmail;
			_req.clsPerson.strPassword = ClassGlobal.UserDetails.strPassword;

			//Set assessment uid
			_req.clsAssessmentQuestion.strPersAssessmentUid = _clsAssessment.strUID;

			//Request Assessments
			await _dh.RequestGenericResponse(_req);

			//Ghost line
			Label lblGhost = new Label
			{
				Text = "",
				HeightRequest = 70
			};
			// A blank 70-unit label at the top and another at the bottom keep the question content
			// clear of the edges of the page.
			LayoutStack1.Children.Add(lblGhost);

			//Local vars
			var questions = ClassGlobal.AssessmentQuestion;

			//Test	if there are no questions
			if( questions.intQuestionsTotal == 0 )
			{
				//Empty Question
				LayoutStack1.Children.Add(new Label
				{
					Text = Resx.AppResources.PageAssessmentQuestion_lblNoQuestions,
					HorizontalOptions = LayoutOptions.CenterAndExpand,
					HorizontalTextAlignment = TextAlignment.Center,
					TextColor = Color.Gray
				});	

				//At last set IsBusy false
				IsBusy(false);
				// With no questions, neither the counter nor any answer controls are added.
				return;
			}

			//Question counter
			LayoutStack1.Children.Add(new Label
			{
				Text = (questions.intQuestionsTotal - (questions.intQuestionsOpen - 1)) + " / " + questions.intQuestionsTotal,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.Gray
			});

			//Question description
			LayoutStack1.Children.Add(new Label
			{
				Text = questions.strRemark,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.Gray
			});	

			//Question title
			LayoutStack1.Children.Add(new Label
			{
				Text = questions.strDescription,
				HorizontalTextAlignment = TextAlignment.Center,
				TextColor = Color.Gray
			});			

			//Render question type
			if ( questions.strType == "option" )
			{
				//Create options for soon as not null
				Button[] cmdOption = new Button[6];

				//Loop trough options 1-5
				for(int i = 1; i <= questions.intOptionMax; i ++)
				{
					// Slots 1 to 5 are used and slot 0 stays empty, so the array holds 6; an
					// intOptionMax above 5 would go past the end of the array.
					cmdOption[i] = new Button();
					//Set value
					if ( i == 1 )
					{
						// Each option sends its own number as a string, which lets the server tell
						// which option was chosen.
						cmdOption[i].Text = questions.strOption1;
						cmdOption[i].Clicked += (object sender, EventArgs e ) =>
						{
							//Evaluate answer and render new question
							SaveAssessmentsQuestion("1");
						};
					}
					else if ( i == 2 )
					{
						// Option 2 sends "2" as its answer.
						cmdOption[i].Text = questions.strOption2;
						cmdOption[i].Clicked += (object sender, EventArgs e ) =>
						{
							//Evaluate answer and render new question
							SaveAssessmentsQuestion("2");
						};						
					}
					else if ( i == 3)
					{
						// Option 3 sends "3" as its answer.
						cmdOption[i].Text = questions.strOption3;
						cmdOption[i].Clicked += (object sender, EventArgs e ) =>
						{
							//Evaluate answer and render new question
							SaveAssessmentsQuestion("3");
						};						
					}
					else if ( i == 4 )
					{
						// Option 4 sends "4" as its answer.
						cmdOption[i].Text = questions.strOption4;
						cmdOption[i].Clicked += (object sender, EventArgs e ) =>
						{
							//Evaluate answer and render new question
							SaveAssessmentsQuestion("4");
						};						
					}
					else if ( i == 5 )
					{
						// Option 5 sends "5" as its answer.
						cmdOption[i].Text = questions.strOption5;
						cmdOption[i].Clicked += (object sender, EventArgs e ) =>
						{
							//Evaluate answer and render new question
							SaveAssessmentsQuestion("5");
						};						
					}
					// The colours are set for every option, whichever branch above ran.
					cmdOption[i].BackgroundColor = Color.Silver;
					cmdOption[i].TextColor = Color.White;

					//Add them to stacklayout
					LayoutStack1.Children.Add(cmdOption[i]);
				}
			} 
			else if ( questions.strType == "text")
			{
				//Set editor properties
				edtAnswer.Text = "";
				//Mark editor background as touched
				edtAnswer.Focused += delegate(object sender, FocusEventArgs args) 
				{
					// Focusing the editor puts back the normal input colour after a blank answer
					// has marked it as wrong.
					edtAnswer.BackgroundColor = ClassGlobal.colorEditorInput;
				};
				// The editor starts in the normal input colour.
				edtAnswer.BackgroundColor = ClassGlobal.colorEditorInput;
				// 250 gives enough height for an answer of several lines.
				edtAnswer.HeightRequest = 250;
				//Add to Layout
				LayoutStack1.Children.Add(edtAnswer);
				//Create send button
				Button cmdSave = new Button
				{
					Text = Resx.AppResources.PageAssessmentQuestion_ButtonSend,
					BackgroundColor = Color.Silver,
					TextColor = Color.White
				};
				//Set commands
				cmdSave.Clicked += (object sender, EventArgs e) => 
				{
					//Evaluate answer and render new question
					SaveAssessmentsQuestion(edtAnswer.Text);
				};

				//Activate editor SQ click	event
				cmdSave.Clicked += OnButtonClicked;
				//Add to Layout
				LayoutStack1.Children.Add(cmdSave);
			}

			//Ghost line
			Label lblGhost2 = new Label
			{
				Text = "",
				HeightRequest = 70
			};
			// Bottom spacer, so the last control is not hidden under the toolbar.
			LayoutStack1.Children.Add(lblGhost2);

			//At last set IsBusy false
			IsBusy(false);

			// The page stays as it is until an answer is chosen or sent.
			return;
		}

		/// <summary>
		/// SaveAssessmentsQuestion wins the tasks for answer saving and loading the next question
		/// </summary>
		public async void SaveAssessmentsQuestion(string strAnswer)
		{
			//Test if editor is blank
			if ( ClassGlobal.AssessmentQuestion.strType == "text" &&
                edtAnswer.Text == "")
			{
				//Mark editor background as touched
				edtAnswer.BackgroundColor = ClassGlobal.colorWrongInput;
				// A blank text answer is not sent; the editor turns to the wrong-input colour and
				// the page stays on the same question.
				return;
			}

			//Set this isbusy to avoid forwarding
			IsBusy(true);

			//Create request clsPerson
			_req.strType = "R0811";
			// The request is sent with the stored email and password, in the same way as the load
			// request.
			_req.clsPerson.strEmail =	ClassGlobal.UserDetails.strEmail;
			_req.clsPerson.strPassword = ClassGlobal.UserDetails.strPassword;

			//Set assessment uid
			_req.clsAssessmentQuestion.strPersAssessmentUid = _clsAssessment.strUID;    

			//Copy local ...
			_req.clsAssessmentQuestion.strQuestion = ClassGlobal.AssessmentQuestion.strQuestion;
			// The question id comes from the global question last loaded, so it matches the
			// question shown on this page.
			_req.clsAssessmentQuestion.strAnswer = strAnswer;

			//Request!
			await _dh.RequestGenericResponse(_req);

			//Set this isbusy done
			IsBusy(false);

			//Load next question     
			Application.Current.MainPage = new PageAssessmentQuestion(_clsAssessment);
		}

		/// <summary>
		/// OnButtonClicked
		/// </summary> 
		void OnButtonClicked(object sender, EventArgs e)
		{ 
		}

		/// <summary>
		/// IsBusy
		/// </summary>
		public void IsBusy(bool busy)
		{   
			//Activity indicator icon
			ActInd.IsVisible = busy;
			// Visible and enabled are switched together, so the indicator shows only while a
			// request is in progress.
			ActInd.IsEnabled = busy;
		}
	}
}
