/*
 * Collects registration data for a new account and sends it to the server. The constructor limits
 * the birth date picker, takes the passed person and overwrites its birth date, gender, gender
 * identity and trans values with defaults. It then copies the person's fields into the entries and
 * fills the three pickers. On the create button, the entries and picker indices are turned back
 * into a request of type "R0015". A failed result highlights email and password and shows the
 * server's message; success shows a confirmation and replaces the main page with the login page.
 */
using System;
using System.Collections.Generic;
using norriTo.Resx;
using Xamarin.Forms;

namespace norriTo
{
	public partial class PageCreateAccount : ContentPage
	{
        // CREATE OBJCECTS
        private bool _boolCreateAccountSuccesfull;
        /// <summary>
        /// This initial instance is replaced by the constructor's argument before any use.
        /// </summary>
        private ClassPerson _clsPerson = new ClassPerson();

        public PageCreateAccount(ClassPerson clsPerson)
		{
			InitializeComponent ();

            // SET DATE
            dpBirthdate.MinimumDate = DateTime.Now.AddYears(-100);
            // Allowed birth dates run from 100 years ago to 16 years ago, both counted from the
            // moment the page is built; for a page built in year Y, the latest selectable date
            // falls in year Y-16.
            dpBirthdate.MaximumDate = DateTime.Now.AddYears(-16);

            // WORKAROUND
            if (String.IsNullOrEmpty(entEmail.Text)) { entEmail.Text = ""; }

            // PASS PERSON CLASS
            this._clsPerson = clsPerson;

            // INITIAL GENDER SETTINGS
            this._clsPerson.dateBithDate = DateTime.Now;
            // These defaults are written into the passed person before InitializeData runs, so any
            // gender values it arrived with are replaced and the pickers start on these codes.
            this._clsPerson.strGender = "m";
            this._clsPerson.strGenderIdentity = "f";
            this._clsPerson.boolTrans = true;

            // WORKAROUND TO MAKE IT WORK
            InitializeData();

            
            
        }

        /// <summary>
        /// Copies the person into the controls and fills the pickers. Items and handlers are
        /// appended on every call, so calling it twice duplicates the picker entries.
        /// </summary>
        public void InitializeData() {

            // ASSIGN PASSSED CLASS VALUES
			entEmail.Text 		= this._clsPerson.strEmail;
            // ToUpper needs strName to be non-null; a null name throws here.
            entName.Text = this._clsPerson.strName.ToUpper();
            entNameMiddle.Text = this._clsPerson.strMiddleName;
			entNameFirst.Text 	= this._clsPerson.strFirstName;
			dpBirthdate.Date 	= this._clsPerson.dateBithDate;

            

            // PICKER
            // ITEM, VALUE
            Dictionary<string, string> pikGender = new Dictionary<string, string> {
                    { AppResources.PatientDetail_piGenderFemale             , "f" },
                    { AppResources.PatientDetail_piGenderMale               , "m" },
                    { AppResources.PatientDetail_piGenderIntersexual        , "i" },
                    { AppResources.PatientDetail_piGenderUnknown            , "u" }
                };

            // Only the keys are used, as picker labels, so a picker index is the position of its
            // key here. ClassPerson's conversion methods translate between that index and a code,
            // so the entry order and those methods must agree. Two resource strings with the same
            // text would make the dictionary initializer throw.
            Dictionary<string, string> pikGenderIdentity = new Dictionary<string, string> {
                    { AppResources.PatientDetail_piGenderFemale             , "f" },
                    { AppResources.PatientDetail_piGenderMale               , "m" },
                    { AppResources.PatientDetail_piGenderAgender            , "a" },
                    { AppResources.PatientDetail_piGenderBigender           , "b" },
                    { AppResources.PatientDetail_piGenderGenderfluid        , "g" }
                };

            foreach (string strItemValue in pikGender.Keys)
            {
                piGender.Items.Add(strItemValue);
            }

            // CALC SELECTED INDEX
            piGender.SelectedIndex = this._clsPerson.ShortcutToPickerIndexGender(this._clsPerson.strGender);

            // OVERRIDE SELECTED INDEXCHANGE
            piGender.SelectedIndexChanged += (object sender, EventArgs args) =>
            {
                // The index is set before this handler is attached, so the initial assignment does
                // not pass through it. Afterwards, a cleared selection of -1 is turned back into
                // 0, the first label.
                if (piGender.SelectedIndex == -1)
                {
                    piGender.SelectedIndex = 0;     // don't allow -1
                }
            };



            foreach (string strItemValue in pikGenderIdentity.Keys)
            {
                piGenderIdentity.Items.Add(strItemValue);
            }

            // CALC SELECTED INDEX
            piGenderIdentity.SelectedIndex = this._clsPerson.ShortcutToPickerIndexGenderIdentity(this._clsPerson.strGenderIdentity);



            // ITEM, VALUE
            Dictionary<string, bool> pikTrans = new Dictionary<string, bool> {
                    { AppResources.PatientDetail_piTransYes                 , true },
                    { AppResources.PatientDetail_piTransNo                  , false }
                };

            foreach (string strItemValue in pikTrans.Keys)
            {
                piTrans.Items.Add(strItemValue);
            }

            // CALC SELECTED INDEX
            piTrans.SelectedIndex = this._clsPerson.ShortcutToPickerIndexTrans(this._clsPerson.boolTrans);

            // OVERRIDE SELECTED INDEXCHANGE
            piTrans.SelectedIndexChanged += (object sender, EventArgs args) =>
            {
                if (piTrans.SelectedIndex == -1)
                {
                    piTrans.SelectedIndex = 0;     // don't allow -1
                }
            };
        }

		/// <summary>
		/// A new handler and request are created on every click. Success is read from boolLoggedIn
		/// of the result. The gender, identity and trans values come from the picker indices
		/// through the same ClassPerson conversions that preselected them.
		/// </summary>
		public async void CreateAccount_Clicked (object sender, EventArgs e)
		{
            // INSTANCE OF DATA HANDLER
            DataHandler _dh = new DataHandler();
            dataRequest _req = new dataRequest();

            // NEW REQUEST
            _req.strType = "R0015";

            // PREPARE LOGIN DATA
            _req.clsPerson.strEmail = entEmail.Text;
            _req.clsPerson.strPassword = entPassword.Text;
            _req.clsPerson.strName = entName.Text;
            _req.clsPerson.strFirstName = entNameFirst.Text;
            _req.clsPerson.strMiddleName = entNameMiddle.Text;
            _req.clsPerson.dateBithDate = dpBirthdate.Date;
            _req.clsPerson.strGender = this._clsPerson.PickerIndexToShortcutGender(piGender.SelectedIndex);
            _req.clsPerson.strGenderIdentity = this._clsPerson.PickerIndexToShortcutGenderIdentity(piGenderIdentity.SelectedIndex);
            _req.clsPerson.boolTrans = this._clsPerson.PickerIndexToShortcutTrans(piTrans.SelectedIndex);


            // CALL HANDLER
            dataResult res = await _dh.RequestGenericResponse(_req);
            // When false, the server's text in strErrDesc becomes the alert message.
            _boolCreateAccountSuccesfull = res.boolLoggedIn;

            // FEEDBACK
            if (!_boolCreateAccountSuccesfull)
            {
                // USER DATA ERROR HIGHLIGHT
                CreatAccountGoneWrong();

                // DIALOG ALERT OBJECT
                Acr.UserDialogs.AlertConfig myAlert = new Acr.UserDialogs.AlertConfig();

                // INDIVIDUAL SETTINGS
                myAlert.SetTitle(AppResources.Alert_CreateAccount);
                myAlert.SetOkText(AppResources.Alert_Ok);
                myAlert.SetMessage(res.strErrDesc);

                // SHOW DIALOG
                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(myAlert);
            }
            else
            {
                // RESET BACKGROUND COLLOR
                entEmail.BackgroundColor = Color.Default;
                // Clears the highlight that an earlier failed attempt may have left.
                entPassword.BackgroundColor = Color.Default;

                // DIALOG ALERT OBJECT
                Acr.UserDialogs.AlertConfig myAlert = new Acr.UserDialogs.AlertConfig();

                // INDIVIDUAL SETTINGS
                myAlert.SetTitle(AppResources.Alert_CreateAccount);
                myAlert.SetOkText(AppResources.Alert_Ok);
                myAlert.SetMessage(AppResources.Alert_AccountCreated);

                // SHOW DIALOG
                await Acr.UserDialogs.UserDialogs.Instance.AlertAsync(myAlert);

                // Runs only after the alert is dismissed, because AlertAsync is awaited; the new
                // login page receives no account data.
                Application.Current.MainPage = new PageLogin();
            }
        }

        public async void Cancel_Clicked (object sender, EventArgs e)
		{
            // Leaves without a server call, so nothing typed here is sent.
            Application.Current.MainPage = new PageLogin();
        }

        // ####################################
        // FOCUS CONTROL
        // ####################################
        public void UserData_Focused (object sender, EventArgs e)
		{
			// Resets both fields, undoing the highlight set by CreatAccountGoneWrong.
			entEmail.BackgroundColor = Color.Default;
			entPassword.BackgroundColor = Color.Default;
		}

		public void CreatAccountGoneWrong()
		{
			// Both fields are marked on every failure, whatever reason the server gives.
			entEmail.BackgroundColor = ClassGlobal.colorWrongInput;
			entPassword.BackgroundColor = ClassGlobal.colorWrongInput;
		}



    }
}
