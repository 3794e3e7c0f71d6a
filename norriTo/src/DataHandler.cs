/*
 * Sends numbered transactions to a server as XML inside a form post and turns each reply into a
 * dataResult, filling shared lists on ClassGlobal along the way. The public request methods fill a
 * dataRequest with a code such as R0100 and hand it to SendTransactionToServer;
 * RequestGenericResponse passes the caller's code through unchanged. SendTransactionToServer
 * writes the user and device identity plus fields for that code into an Object element, posts it,
 * and then checks in turn the HTTP status, the XML prefix, the server's ErrCode and the answer
 * code. A reply is parsed only when its code equals the request code with R changed to A. The
 * matching case then fills the result or clears and refills one of the ClassGlobal collections.
 * Transport and format failures come back as intErrNr, strErrDesc and a cleared boolOk, while an
 * exception raised during parsing leaves the method uncaught.
 */
using System;
using System.IO;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Threading.Tasks;
using System.Xml.Linq;
using Acr.UserDialogs;
using Xamarin.Forms;

namespace norriTo
{
    /// <summary>
    /// Each instance keeps its own endpoint, boolOk flag and progress bar. Apart from that, every
    /// transaction reads the logged-in user, the device and the chat details from ClassGlobal, and
    /// several answer cases overwrite ClassGlobal collections, so two instances share those lists.
    /// </summary>
    public class DataHandler
    {
        public string strHelloWorld = "";

        // Instanz der Utilities Klasse erstellen
        private ClassUtils _utils = new ClassUtils();
        // Instanz der File System Klasse erstellen
        private ClassFS _fs = new ClassFS();
        /// <summary>
        /// Passed unchanged to ClassDownload.DownloadFile when an A0100 image answer is handled.
        /// Nothing else here reads it, so it only needs to be set before RequestImage.
        /// </summary>
        public ProgressBar pb;

        /// <summary>
        /// These are built from ClassGlobal.ServerInfo when the instance is created. Later changes
        /// to the server info are not seen by an existing instance.
        /// </summary>
        string strURL = ClassGlobal.ServerInfo.strProtoHttp + ClassGlobal.ServerInfo.strUrl;
        // die URL wird zusammengesetzt
        string strPath = ClassGlobal.ServerInfo.strBasePath + ClassGlobal.ServerInfo.strScriptDataDispatch;

        /// <summary>
        /// Every failure branch below sets this to false, and nothing shown sets it back to true.
        /// Once false, it stays false for the life of this instance.
        /// </summary>
        public bool boolOk = true;
        public int intQueryTimeout = 300;

        // Instanzieren der Variablen mit Default-Werten

        /// <summary>
        /// Saves the unique id of the last transaction.
        /// </summary>
        public string strUUID = Guid.NewGuid().ToString();

        #region RequestTransaction

        /// <summary>
        /// Requests the generic response.
        /// </summary>
        /// <returns>The generic response.</returns>
        /// <param name="clsDataRequest">Cls data request.</param>
        public async Task<dataResult> RequestGenericResponse(dataRequest clsDataRequest)
        {
            // The caller's type and id go out as they are. A blank strType returns at once with
            // only strErrDesc set. A null strType throws at the Trim call in
            // SendTransactionToServer.
            _utils.HandleLogMsg("Try to send an " + clsDataRequest.strType + " request.", enuErrMsgType.Info);
            return await SendTransactionToServer(clsDataRequest);
        }

        /// <summary>
        /// Ping uses code R0001, so a successful reply is answered as A0001 and logged as version
        /// info.
        /// </summary>
        public async Task<dataResult> RequestPing()
        {
            // No id is set here, so if dataRequest starts with an empty strUUID,
            // SendTransactionToServer makes one and notes it in strErrDesc.
            var request = new dataRequest();

            // R0001 has no case in the request switch, so only ReqUID and the common identity
            // fields are sent.
            request.strType = "R0001";
            _utils.HandleLogMsg("Try to send an " + request.strType + " request.", enuErrMsgType.Info);
            return await SendTransactionToServer(request);
        }

        // IMAGE / VIDEO
        public async Task<dataResult> RequestImage()
        {
            var request = new dataRequest();

            // R0100 also sends only the common fields. The matching A0100 answer names a path that
            // is downloaded, shown and stored on the device.
            request.strType = "R0100";
            // Image and video requests always use this fixed id rather than a fresh one.
            request.strUUID = "00000000-0000-0000-0001-000000000000";
            _utils.HandleLogMsg("Try to send an " + request.strType + " request.", enuErrMsgType.Info);
            return await SendTransactionToServer(request);
        }

        /// <summary>
        /// The A0101 answer carries the video inside the XML as base64 text instead of a path, and
        /// nothing is written to the file system for it.
        /// </summary>
        public async Task<dataResult> RequestVideo()
        {
            var request = new dataRequest();

            request.strType = "R0101";
            request.strUUID = "00000000-0000-0000-0001-000000000000";
            _utils.HandleLogMsg("Try to send an " + request.strType + " request.", enuErrMsgType.Info);
            return await SendTransactionToServer(request);
        }

        // RECORDINGS
        public async Task<dataResult> StoreAudioRecording(dataRequest _request)
        {
            // The R0301 case reads both clsAudioRecording and clsLesson, so both must be set on
            // _request before this call.
            _request.strType = "R0301";
            // The caller's request object is changed in place: its type is forced to R0301, and it
            // gets a new id on every store.
            _request.strUUID = Guid.NewGuid().ToString();
            _utils.HandleLogMsg("Try to send an " + _request.strType + " request.", enuErrMsgType.Info);
            return await SendTransactionToServer(_request);
        }

        #endregion

        #region WEB-SERVER MESSAGING

        /// <summary>
        /// Sends the message to the Sysalin-Server and return the response.
        /// </summary>
        /// <returns>The Message.</returns>
        /// <param name="request">Request.</param>
        private async Task<dataResult> SendTransactionToServer(dataRequest request)
        {
            // "_result" is the data structure our methods return to the calling object
            dataResult _result = new dataResult();

            // is the transaction type set?
            if (request.strType.Trim() == "")
            {
                // A blank type ends the call before any XML or network work. boolOk is left
                // unchanged, and intErrNr and strType keep the values dataResult starts with.
                _result.strErrDesc = "No Transaction type...";
                return _result;
            }
            // is the Unique ID set?
            if (string.IsNullOrEmpty(request.strUUID))
            {
                // The generated id is sent and reported in the result and its strErrDesc.
                // Processing continues, and strErrDesc can be overwritten by later checks.
                request.strUUID = _result.strUUID = Guid.NewGuid().ToString();
                _result.strErrDesc = "strUUID is empty. Setting it to <" + _result.strUUID + ">...";
            }

            // generate the XML to be send to the server

            // create an empty XML document
            XDocument x = new XDocument();
            // add the root node
            XElement objects = new XElement("Object");

            // Children appear in the order they are added, so ReqUID and the identity fields
            // always come before the fields of a given type.
            objects.Add(new XElement("ReqUID", request.strUUID));
            // The credentials and device identity go with every transaction, whatever its type.
            objects.Add(new XElement("Email", ClassGlobal.UserDetails.strEmail));
            objects.Add(new XElement("Pass", ClassGlobal.UserDetails.strPassword));
            objects.Add(new XElement("PersonUID", ClassGlobal.UserDetails.strUid));
            objects.Add(new XElement("MandantUID", ClassGlobal.UserDetails.strMandantUid));
            // This DeviceUID comes from the stored device info. R0020 adds a second DeviceUID
            // element taken from the request.
            objects.Add(new XElement("DeviceUID", ClassGlobal.DeviceInfo.strDeviceUID));
            objects.Add(new XElement("OS", ClassGlobal.DeviceInfo.strOS));

            // Each case adds the fields of its own transaction type and reads its own member of
            // the request (clsPerson, clsLesson, clsChatMessage and so on). That member must be
            // set, or a NullReferenceException is thrown. Types not listed here send only the
            // common fields above.
            switch (request.strType)
            {
                // R0010 adds nothing further and so sends the same body as an unlisted type. Its
                // A0010 answer is the one that reads Login and the person fields.
                case "R0010": // Version Info Admins
                    break;

                case "R0011": // Version Info (Person)
                    // The person's uid is sent under the name PatientUID. The A0011 answer is read
                    // by ExtractPersonDataFromXML.
                    objects.Add(new XElement("PatientUID", request.clsPerson.strUid));
                    break;

                // The new account's address and password go in CreateEmail and CreatePass,
                // separate from the Email and Pass of the user who is logged in. The A0015 answer
                // reads only Login.
                case "R0015": // Create User
                    objects.Add(new XElement("CreateEmail", request.clsPerson.strEmail));
                    objects.Add(new XElement("CreatePass", request.clsPerson.strPassword));
                    objects.Add(new XElement("Name", request.clsPerson.strName));
                    objects.Add(new XElement("NameM", request.clsPerson.strMiddleName));
                    objects.Add(new XElement("NameF", request.clsPerson.strFirstName));
                    // The birth date is sent as date only, e.g. 1985-03-07. The dates in R0932 and
                    // R1010/R1012 use the 24-hour form 2024-05-01 14:30:00, which does not depend
                    // on the device culture.
                    objects.Add(new XElement("Birthdate", request.clsPerson.dateBithDate.ToString("yyyy-MM-dd")));
                    objects.Add(new XElement("Gender", request.clsPerson.strGender));
                    objects.Add(new XElement("GenderIdentity", request.clsPerson.strGenderIdentity));
                    // Booleans are sent as "1"/"0". On the reading side only the exact text "1"
                    // counts as true.
                    if (request.clsPerson.boolTrans)
                    {
                        objects.Add(new XElement("Trans", "1"));
                    }
                    else
                    {
                        objects.Add(new XElement("Trans", "0"));
                    }
                    break;

                case "R0020": // Update Device Info
                    // This DeviceUID is a second element with the same name, filled from
                    // request.clsDevice rather than from ClassGlobal.DeviceInfo. The two may
                    // differ.
                    objects.Add(new XElement("DeviceUID", request.clsDevice.strDeviceUID));
                    objects.Add(new XElement("Token", request.clsDevice.strDeviceToken));
                    objects.Add(new XElement("TokenOld", request.clsDevice.strDeviceTokenOld));
                    objects.Add(new XElement("Version", request.clsDevice.strVersion));
                    objects.Add(new XElement("Model", request.clsDevice.strModel));
                    break;

                case "R0203": // Read Lesson Details
                    // The answer A0203 shares its parsing with A0201 and replaces the whole of
                    // ClassGlobal.Lessons.
                    objects.Add(new XElement("SkuId", request.clsLesson.strSkuId));
                    break;

                case "R0301":
                    // The recording id comes from clsAudioRecording and the lesson id from
                    // clsLesson. The A0301 answer is only logged.
                    objects.Add(new XElement("RecordingUID", request.clsAudioRecording.strRecUid));
                    objects.Add(new XElement("LessonUID", request.clsLesson.strUid));
                    objects.Add(new XElement("Remark", request.clsAudioRecording.strRemark));
                    break;

                case "R0311":
                    // The answer A0311 clears ClassGlobal.Recordings and refills it with the
                    // recordings listed for this lesson.
                    objects.Add(new XElement("LessonUID", request.clsLesson.strUid));
                    break;

                case "R0331":
                    // This reads clsRecording, a different member from the clsAudioRecording that
                    // R0301 reads. The A0331 answer is only logged.
                    objects.Add(new XElement("RecordingUID", request.clsRecording.strUid));
                    break;

                case "R0401":
                    // The rating is sent as the decimal text of intRating, so 4 becomes "4". The
                    // A0401 answer is only logged.
                    objects.Add(new XElement("ObjectUID", request.strObjectUID));
                    objects.Add(new XElement("Rating", request.intRating.ToString()));
                    break;

                case "R0501":
                    // Only the receiver is sent. A non-empty SessionUID in the A0501 answer is
                    // kept in ClassGlobal.ChatDetail for later R0502 calls.
                    objects.Add(new XElement("ReceiverUID", request.clsChatMessage.strReceiverUID));
                    break;

                case "R0502":
                    // R0502 takes the session from ClassGlobal.ChatDetail, not from the request,
                    // so a session must already be stored there (see A0501/A0511).
                    objects.Add(new XElement("SessionUID", ClassGlobal.ChatDetail.strSessionUID));
                    break;

                case "R0511":
                    // The full message goes out with both dates in the 24-hour form. strChatText
                    // must not be null, since ToString is called on it. The A0511 answer may
                    // update the stored session the same way A0501 does.
                    objects.Add(new XElement("SessionUID", request.clsChatMessage.strSessionUID));
                    objects.Add(new XElement("MessageUID", request.clsChatMessage.strMessageUID));
                    objects.Add(new XElement("ReceiverUID", request.clsChatMessage.strReceiverUID));
                    objects.Add(new XElement("StatusID", request.clsChatMessage.intStatus.ToString()));
                    objects.Add(new XElement("DateSend", request.clsChatMessage.dateSend.ToString("yyyy-MM-dd HH:mm:ss")));
                    objects.Add(new XElement("DateReceive", request.clsChatMessage.dateReceive.ToString("yyyy-MM-dd HH:mm:ss")));
                    objects.Add(new XElement("ChatText", request.clsChatMessage.strChatText.ToString()));
                    break;

                case "R0520":
                    // The mandant here comes from the chat details, and it goes in a second
                    // MandantUID element after the user's own.
                    objects.Add(new XElement("MandantUID", ClassGlobal.ChatDetail.strMandantUID));
                    break;

                case "R0802":
                    // The answer A0802 replaces ClassGlobal.AssessmentQuestion with the last
                    // question listed.
                    objects.Add(new XElement("PersAssessmentUID", request.clsAssessmentQuestion.strPersAssessmentUid));
                  break;

                case "R0811":
                    objects.Add(new XElement("PersAssessmentUID", request.clsAssessmentQuestion.strPersAssessmentUid));
                    // QuestionUID takes its value from strQuestion. The A0802 parsing fills that
                    // same field from the Question element, so a question read there can be
                    // answered here.
                    objects.Add(new XElement("QuestionUID", request.clsAssessmentQuestion.strQuestion));
                    objects.Add(new XElement("Answer", request.clsAssessmentQuestion.strAnswer));

                    break;

                case "R0932":
                    // All three ids come from clsExercise. A0932 has no answer case, so a matching
                    // reply falls to the default branch and only logs.
                    objects.Add(new XElement("ExerciseUID", request.clsExercise.strUid));
                    objects.Add(new XElement("HomeworkUID", request.clsExercise.strHomeworkUid));
                    objects.Add(new XElement("LessonUID", request.clsExercise.strLessonUid));
                    objects.Add(new XElement("DateFrom", request.clsExercise.dateFrom.ToString("yyyy-MM-dd HH:mm:ss")));
                    objects.Add(new XElement("DateTo", request.clsExercise.dateTo.ToString("yyyy-MM-dd HH:mm:ss")));
                    break;

                case "R1010":
                    // Every field comes from clsPurchasedItem, which must be set.
                    objects.Add(new XElement("SkuId", request.clsPurchasedItem.strSku));
                    objects.Add(new XElement("PurchaseId", request.clsPurchasedItem.strPurchaseId));
                    objects.Add(new XElement("PurchaseToken", request.clsPurchasedItem.strPurchaseToken));
                    objects.Add(new XElement("PurchaseState", request.clsPurchasedItem.strPurchaseState));
                    // Enum ToString gives the member name when the value is defined and the number
                    // otherwise, so the text sent is not always a number. The A1000 list, by
                    // contrast, reads iaptype as an integer.
                    objects.Add(new XElement("IapType", request.clsPurchasedItem.IapType.ToString()));
                    // The duration is sent as plain decimal text, so 12 months becomes "12".
                    objects.Add(new XElement("DurationInMonth", request.clsPurchasedItem.intSubscriptionDurationInMonth.ToString()));
                    objects.Add(new XElement("DatePurchaseDate", request.clsPurchasedItem.datePurchaseDate.ToString("yyyy-MM-dd HH:mm:ss")));
                    objects.Add(new XElement("DateValidUntil", request.clsPurchasedItem.dateValidUntil.ToString("yyyy-MM-dd HH:mm:ss")));
                    objects.Add(new XElement("ServerMessage", request.clsPurchasedItem.strServerMessage));
                    if (request.clsPurchasedItem.boolPurchaseWasValid)
                    {
                        objects.Add(new XElement("PurchaseWasValid", "1"));
                    }
                    else
                    {
                        objects.Add(new XElement("PurchaseWasValid", "0"));
                    }
                    break;

                case "R1012":
                    // R1012 sends only the SKU, the two dates and the valid flag. No purchase id,
                    // token or state is included, unlike R1010.
                    objects.Add(new XElement("SkuId", request.clsPurchasedItem.strSku));
                    objects.Add(new XElement("DateValidUntil", request.clsPurchasedItem.dateValidUntil.ToString("yyyy-MM-dd HH:mm:ss")));
                    objects.Add(new XElement("DateLastVerified", request.clsPurchasedItem.dateLastVerifiedDate.ToString("yyyy-MM-dd HH:mm:ss")));
                    if (request.clsPurchasedItem.boolPurchaseWasValid)
                    {
                        objects.Add(new XElement("PurchaseWasValid", "1"));
                    }
                    else
                    {
                        objects.Add(new XElement("PurchaseWasValid", "0"));
                    }
                    break;
            }

            // add Object node to x root node
            x.Add(objects);

            // Get the handler
            HttpClient client = new HttpClient();
            // PostAsync resolves strPath against this base by standard URI rules. A strPath that
            // starts with a slash replaces the whole path of strURL, and a strURL without a
            // trailing slash loses its last segment.
            client.BaseAddress = new Uri(strURL);

            // Add a new Response Message
            HttpResponseMessage response = new HttpResponseMessage();

            // XDocument.ToString leaves out the XML declaration, so one is added in front by hand.
            // The form encoding then escapes the whole XML text as a single field value.
            var formContent = new FormUrlEncodedContent(new[]
            {
                new KeyValuePair<string, string>("TransactionType", request.strType),
                new KeyValuePair<string, string>("XmlData", "<?xml version='1.0' standalone='yes'?>" + x),
                new KeyValuePair<string, string>("File", "file"),
                new KeyValuePair<string, string>("App",ClassGlobal.strApp),
                new KeyValuePair<string, string>("Version",ClassGlobal.strVersion),
            });

            // our return string
            string strWebResult = "";
            int intTimeWaitingFor = 0;

            // Any exception from sending or reading the body, including an HttpClient timeout, is
            // caught below. It becomes a 503 response, so every failure goes through the same
            // status check.
            try
            {
                // send the request and read the response
                response = await client.PostAsync(strPath, formContent);
                // A non-success status still has its body read here, but the status check below
                // reports only the status and reason phrase and ignores the body.
                strWebResult = await response.Content.ReadAsStringAsync();
                _utils.HandleLogMsg("HTTP POST Request Form Created and sent...", enuErrMsgType.Info);
            }
            catch (Exception ex)
            {
                // Seems there is no connection...
                _utils.HandleLogMsg("HTTP POST Request could not be sent... Seems there is no connection!", enuErrMsgType.Error);
                // The exception message becomes ReasonPhrase, so the caller receives intErrNr 503
                // with that message as strErrDesc.
                response = new HttpResponseMessage(System.Net.HttpStatusCode.ServiceUnavailable) { ReasonPhrase = ex.Message };
            }

            // the following code is optional... but it can be used to extend the handling of the return values...
            if (!response.IsSuccessStatusCode)
            {
                // This is the first check that fails. For example, a 404 reply gives intErrNr 404
                // and the reason phrase as strErrDesc, and it replaces any note about a generated
                // id.
                boolOk = false;
                _result.intErrNr = (int)response.StatusCode;
                _result.strErrDesc = response.ReasonPhrase;
                _utils.HandleLogMsg(response.ReasonPhrase, enuErrMsgType.Error);
            }
            else if (intTimeWaitingFor >= 30)
            {
                boolOk = false;
                _result.strErrDesc = "Timeout expired...";
                _utils.HandleLogMsg(_result.strErrDesc, enuErrMsgType.Error);
            }
            else if (!strWebResult.StartsWith("<?xml version="))
            {
                // The body must begin exactly with this text. An HTML error page fails here, and
                // so does a body with leading whitespace or a byte-order mark. The whole body is
                // copied into strErrDesc.
                boolOk = false;
                _result.strErrDesc = "No valid XML Response... <" + strWebResult + ">";
                _utils.HandleLogMsg(_result.strErrDesc, enuErrMsgType.Error);
            }
            else
            {
                // strResultString holds the raw body inside a message text and is also logged. It
                // is not a parsed payload.
                _result.strResultString = "Seems to be valid XML Response. <" + strWebResult + ">. Let's parse the response...";
                _utils.HandleLogMsg(_result.strResultString, enuErrMsgType.Info);
                // now lets check the result...
                // load the XML
                XDocument xmlData = XDocument.Parse(strWebResult);
                // The root must be named Object; otherwise xmlObj is null and the next read
                // throws.
                XElement xmlObj = xmlData.Element("Object");

                // the type of transaction answered by the server
                string strAnswerTransactionType = xmlObj.Element("TransactionType").Value.ToString().Trim();
                _utils.HandleLogMsg("Transaction Type in Answer from Server is <" + strAnswerTransactionType + ">", enuErrMsgType.Info);

                // parse "ErrCode"
                int intErrCode = 0;
                // If ErrCode is not an integer, intErrNr becomes -1 and ErrDesc is not read. Only
                // intErrNr 0 goes on to parse the payload.
                if (int.TryParse(xmlObj.Element("ErrCode").Value.Trim(), out intErrCode))
                {
                    // A numeric ErrCode requires an ErrDesc element, since its Value is read
                    // without a check.
                    _result.intErrNr = intErrCode;
                    // get the ErrDesc section
                    _result.strErrDesc = xmlObj.Element("ErrDesc").Value.ToString().Trim();
                }
                else
                {
                    _result.intErrNr = -1;
                    _result.strErrDesc = "Could not parse Server Error.";
                }
                _utils.HandleLogMsg("Errorcode from Server was: <" + _result.intErrNr + "> <" + _result.strErrDesc + ">", enuErrMsgType.Info);

                // A non-zero server code skips payload parsing and leaves boolOk unchanged,
                // because only transport and format failures clear that flag.
                if (_result.intErrNr == 0)
                {
                    //
                    // the server acknowledged our request with an "OK"
                    //
                    if ((request.strType.Replace("R", "A") == strAnswerTransactionType) && (_result.intErrNr == 0))
                    {
                        // set the result transaction type and start the parsing...
                        _result.strType = strAnswerTransactionType;
                        // Each case reads from xmlObj or from xmlData.Element("Object"), which are
                        // the same element. Most cases also throw on the first missing child,
                        // because Element returns null.
                        switch (strAnswerTransactionType)
                        {
                            // This case is reached only when the request type was R0000.
                            case "A0000":
                                _utils.HandleLogMsg("Server Ping is terribly fine.", enuErrMsgType.Info);
                                break;

                            // The version text is only logged and is not stored in the result.
                            case "A0001": // Version Info (Admin)
                                string strDispatcherVersion = xmlObj.Element("Version").Value.ToString().Trim();
                                _utils.HandleLogMsg("Version from Server is: <" + strDispatcherVersion + ">", enuErrMsgType.Info);
                                break;


                            // Login is read outside the inner try, so a missing Login element
                            // leaves the method uncaught. Missing person fields inside the try are
                            // only logged.
                            case "A0010":
                                string strLogin = xmlObj.Element("Login").Value.ToString().Trim();
                                // person information
                                try
                                {
                                    // Fields are set in order. At the first missing element the
                                    // rest keep their defaults, but unlike A0011 an unreadable
                                    // birth date does not stop the read.
                                    _result.clsPerson.strUid = xmlObj.Element("Uid").Value.ToString().Trim();
                                    _result.clsPerson.strName = xmlObj.Element("Name").Value.ToString().Trim();
                                    _result.clsPerson.strMiddleName = xmlObj.Element("NameM").Value.ToString().Trim();
                                    _result.clsPerson.strFirstName = xmlObj.Element("NameF").Value.ToString().Trim();
                                    _result.clsPerson.strMandantUid = xmlObj.Element("Mandant").Value.ToString().Trim();
                                    try
                                    {
                                        // Convert.ToDateTime parses with the current culture, so
                                        // "03/04/2000" reads differently on different devices. An
                                        // unparsable or empty date falls back to 1 January 1900.
                                        _result.clsPerson.dateBithDate = Convert.ToDateTime(xmlObj.Element("Birthdate").Value.ToString().Trim());
                                    }
                                    catch (Exception)
                                    {
                                        _result.clsPerson.dateBithDate = DateTime.ParseExact("01/01/1900", "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    _result.clsPerson.strGender = xmlObj.Element("Gender").Value.ToString().Trim();
                                    _result.clsPerson.strGenderIdentity = xmlObj.Element("GenderIdentity").Value.ToString().Trim();
                                    _result.clsPerson.boolTrans = "1" == xmlObj.Element("Trans").Value.ToString().Trim();
                                    _result.clsPerson.strTrainerUid = xmlObj.Element("Trainer").Value.ToString().Trim();
                                    _result.clsPerson.boolIsTrainer = "1" == xmlObj.Element("IsTrainer").Value.ToString().Trim();
                                    _result.clsPerson.boolIsAdmin = "1" == xmlObj.Element("IsAdmin").Value.ToString().Trim();
                                    _result.clsPerson.boolIsActive = "1" == xmlObj.Element("IsActive").Value.ToString().Trim();
                                    _result.clsPerson.boolIsSelfCreated = "1" == xmlObj.Element("IsSelfCreated").Value.ToString().Trim();
                                    _result.clsPerson.boolIsValidated = "1" == xmlObj.Element("IsValidated").Value.ToString().Trim();

                                }
                                catch (Exception e)
                                {
                                    _utils.HandleLogMsg("Error while reading Person Details from Response... " + e.ToString(), enuErrMsgType.Error);
                                }
                                _utils.HandleLogMsg("Login response from Server is: <" + strLogin + ">", enuErrMsgType.Info);
                                bool boolLoginResponse = false;
                                // bool.TryParse accepts only "true"/"false" in any case, not "1".
                                // Any other text leaves boolLoggedIn false.
                                bool.TryParse(strLogin, out boolLoginResponse);
                                _result.boolLoggedIn = boolLoginResponse;
                                break;

                            case "A0011": // Version Info (Person)
                                // Unlike A0010, there is no birth-date fallback here. A bad date
                                // stops the whole read at that field.
                                ExtractPersonDataFromXML(ref _result, ref xmlObj);
                                break;

                            case "A0015": // Create User
                                // A0015 fills no person data. boolLoggedIn follows the same
                                // true/false text rule as A0010.
                                string strCreateLogin = xmlObj.Element("Login").Value.ToString().Trim();
                                _utils.HandleLogMsg("Login response from Server is: <" + strCreateLogin + ">", enuErrMsgType.Info);
                                bool boolCreateLoginResponse = false;
                                bool.TryParse(strCreateLogin, out boolCreateLoginResponse);
                                _result.boolLoggedIn = boolCreateLoginResponse;
                                break;
                            case "A0100":
                                _utils.HandleLogMsg("Trying to parse the Image from the XML Result.", enuErrMsgType.Info);
                                // The same ImagePath text is used for the download and, through
                                // GetFilenameFromUri, for the stored file name.
                                var _strImgPath = xmlObj.Element("ImagePath").Value.ToString().Trim();

                                // DownLoad the File as a byte Array
                                ClassDownload _download = new ClassDownload();
                                // The download is awaited before anything is assigned, so
                                // imgResult.Source is set only once the bytes are in memory.
                                byte[] _imageBytes = await _download.DownloadFile(_strImgPath, pb);

                                // assign the downloaded image to the image control
                                // FromStream calls the lambda each time the source is loaded, and
                                // each call wraps the same byte array in a new MemoryStream, so
                                // the image can be loaded more than once.
                                _result.imgResult.Source = ImageSource.FromStream(() => new MemoryStream(_imageBytes));

                                // Store the Image in The file System
                                string _strFilename = _utils.GetFilenameFromUri(_strImgPath);
                                // The image is stored under the file name taken from its URL, so
                                // two URLs that end in the same name write to the same file.
                                bool _boolRes = await _fs.StoreImage(_strFilename, _imageBytes);
                                // The save result is only logged. A failed save changes neither
                                // intErrNr nor boolOk, and the image is still returned.
                                _utils.HandleLogMsg("The result for saving the image was <" + _boolRes.ToString() + ">", enuErrMsgType.Info);
                                break;
                            case "A0101":
                                _utils.HandleLogMsg("Trying to parse the Video from the XML Result.", enuErrMsgType.Info);
                                // The whole video is carried as text in the reply. Its decoded
                                // bytes are used only in memory and, unlike the A0100 image, are
                                // not stored on the device.
                                var _strVid = xmlObj.Element("Video").Value.ToString().Trim();
                                // Invalid base64 throws FormatException, which is not caught here.
                                byte[] _videoBytes = Convert.FromBase64String(_strVid);

                                // assign the decoded video bytes to the image control
                                _result.imgResult.Source = ImageSource.FromStream(() => new MemoryStream(_videoBytes));
                                break;

                            // A0201 answers R0201, which has no request case and so sends only the
                            // common fields, while A0203 answers a lookup by SkuId. Both replace
                            // the same list.
                            case "A0201":
                            case "A0203":
                                _utils.HandleLogMsg("Trying to parse the Lesson from the XML <" + strAnswerTransactionType + "> Result.", enuErrMsgType.Info);
                                // Each list is cleared before it is refilled. If an element is
                                // missing or a number will not convert, the exception leaves the
                                // method with the list only partly filled.
                                ClassGlobal.Lessons.Clear();
                                // Lessons are added in the order they appear in the reply, and no
                                // sorting by intOrder is done here.
                                foreach (var lesson in xmlData.Element("Object").Elements("Lessons").Elements("Lesson"))
                                {
                                    ClassLesson _objLesson = new ClassLesson();
                                    _objLesson.strUid = lesson.Element("Uid").Value;
                                    _objLesson.strMandant = lesson.Element("Mandant").Value;
                                    _objLesson.strSkuId = lesson.Element("SkuId").Value;
                                    _objLesson.strLanguage = lesson.Element("Language").Value;
                                    // Convert.ToInt32 reads the text with the current culture. "3"
                                    // gives 3, and an empty Order throws FormatException.
                                    _objLesson.intOrder = Convert.ToInt32(lesson.Element("Order").Value);
                                    _objLesson.strDescShort = lesson.Element("DescShort").Value;
                                    _objLesson.strDescLong = lesson.Element("DescLong").Value;
                                    // The value is trimmed before the comparison, so " 1 " counts
                                    // as true and "true" counts as false.
                                    _objLesson.boolIsActive = "1" == lesson.Element("IsActive").Value.ToString().Trim();
                                    _objLesson.boolIsLocked = "1" == lesson.Element("IsLocked").Value.ToString().Trim();
                                    _objLesson.boolIsFree = "1" == lesson.Element("IsFree").Value.ToString().Trim();
                                    // LastDone is kept as raw text and is not parsed as a date, so
                                    // any value is accepted.
                                    _objLesson.strLastDone = lesson.Element("LastDone").Value;
                                    // The implicit string-to-ImageSource conversion loads the
                                    // preview from the URL itself; nothing is downloaded here.
                                    _objLesson.imgPreview.Source = lesson.Element("ImageUrl").Value;
                                    _objLesson.strImageUrl = lesson.Element("ImageUrl").Value;
                                    _objLesson.strVideoUrl = lesson.Element("VideoUrl").Value;
                                    _objLesson.boolHasNewComment = "1" == lesson.Element("HasNewComment").Value.ToString().Trim();
                                    var strRating = lesson.Element("Rating").Value;
                                    // Invariant culture makes "3.7" read as 3.7 on any device,
                                    // giving 4. Math.Round rounds halves to even, so "2.5" gives 2
                                    // and "3.5" gives 4.
                                    _objLesson.intRating = Convert.ToInt32(Math.Round(double.Parse(strRating, System.Globalization.CultureInfo.InvariantCulture)));
                                    ClassGlobal.Lessons.Add(_objLesson);
                                }
                                break;

                            case "A0301": // Store Audio Recording
                                _utils.HandleLogMsg("Trying to parse Recording response Data from the XML <" + strAnswerTransactionType + "> Result.", enuErrMsgType.Info);
                                break;

                            case "A0311": // Recording(s) of specific lesson
                                _utils.HandleLogMsg("Trying to parse the Audio Recodrings from the XML <" + strAnswerTransactionType + "> Result.", enuErrMsgType.Info);
                                // The recordings list is cleared and refilled in reply order.
                                ClassGlobal.Recordings.Clear();
                                foreach (var recording in xmlData.Element("Object").Elements("Recordings").Elements("Recording"))
                                {
                                    ClassRecording _objRec = new ClassRecording();
                                    // Every field except the flags is kept as raw text, so the
                                    // date fields here never fail on format. Only a missing
                                    // element stops the list.
                                    _objRec.strUid = recording.Element("Uid").Value;
                                    _objRec.strMandant = recording.Element("Mandant").Value;
                                    _objRec.strPerson = recording.Element("Person").Value;
                                    _objRec.strLesson = recording.Element("Lesson").Value;
                                    _objRec.strDescShort = recording.Element("DescShort").Value;
                                    _objRec.strRemark = recording.Element("Remark").Value;
                                    _objRec.strRecordingDate = recording.Element("RecordingDate").Value;
                                    _objRec.strSltComment = recording.Element("SltComment").Value;
                                    _objRec.strSltCommentDate = recording.Element("SltCommentDate").Value;
                                    _objRec.strSltCommentReadDate = recording.Element("SltCommentReadDate").Value;
                                    _objRec.boolIsNew = "1" == recording.Element("IsNewRecording").Value.ToString().Trim();
                                    _objRec.boolIsNew = "1" == recording.Element("IsNewComment").Value.ToString().Trim();
                                    _objRec.strUrl = recording.Element("RecordingUrl").Value;
                                    ClassGlobal.Recordings.Add(_objRec);
                                }
                                break;

                            case "A0331": // set SLT comments as read
                                _utils.HandleLogMsg("Trying to parse the SLT Comment Read Notification from the XML <" + strAnswerTransactionType + "> Result.", enuErrMsgType.Info);
                                break;

                            case "A0401":
                                _utils.HandleLogMsg("Trying to parse Rating response Data from the XML <" + strAnswerTransactionType + "> Result.", enuErrMsgType.Info);
                                break;


                            case "A0501":
                                // The session id is trimmed before it is checked and stored.
                                string strSessionUid = xmlObj.Element("SessionUID").Value.ToString().Trim();
                                _utils.HandleLogMsg("Trying to parse the Chat Session UID from the XML <" + strSessionUid + ">.", enuErrMsgType.Info);
                                // An empty SessionUID keeps the session already stored, so a blank
                                // answer does not drop an open chat.
                                if (strSessionUid.Trim() != "")
                                {
                                    ClassGlobal.ChatDetail.strSessionUID = strSessionUid;
                                }
                                break;

                            case "A0511":
                                // The A0511 reply to a sent message follows the same session rule
                                // as A0501.
                                string strSessionUidMessage = xmlObj.Element("SessionUID").Value.ToString().Trim();
                                _utils.HandleLogMsg("Trying to parse the Chat Session UID from the XML <" + strSessionUidMessage + ">.", enuErrMsgType.Info);
                                if (strSessionUidMessage.Trim() != "")
                                {
                                    ClassGlobal.ChatDetail.strSessionUID = strSessionUidMessage;
                                }
                                break;

                            case "A0502":
                                _utils.HandleLogMsg("Trying to parse the Chat Message List from the XML <" + strAnswerTransactionType + "> Result.", enuErrMsgType.Info);
                                // The message list is cleared before parsing. A bad date in any
                                // message ends the refill there.
                                ClassGlobal.ChatMessages.Clear();
                                foreach (var chatMessage in xmlData.Element("Object").Elements("Messages").Elements("Message"))
                                {
                                    ClassChatMessage _objMessage = new ClassChatMessage();
                                    _objMessage.strMessageUID = chatMessage.Element("Uid").Value;
                                    _objMessage.strSessionUID = chatMessage.Element("Session").Value;
                                    _objMessage.strSenderUID = chatMessage.Element("Sender").Value;
                                    // The status is parsed with Convert.ToInt32, so a non-numeric
                                    // Status throws.
                                    _objMessage.intStatus = Convert.ToInt32(chatMessage.Element("Status").Value);
                                    // Both dates are read with the current culture and have no
                                    // fallback, unlike LastMessage in the A0520 list.
                                    _objMessage.dateSend = Convert.ToDateTime(chatMessage.Element("DateSend").Value.ToString().Trim());
                                    _objMessage.dateReceive = Convert.ToDateTime(chatMessage.Element("DateReceive").Value.ToString().Trim());
                                    _objMessage.strChatText = chatMessage.Element("ChatText").Value;
                                    ClassGlobal.ChatMessages.Add(_objMessage);
                                }
                                break;

                            case "A0520":
                                _utils.HandleLogMsg("Trying to parse the Chat Partner List from the XML <" + strAnswerTransactionType + "> Result.", enuErrMsgType.Info);
                                // The chat partner list is replaced in reply order.
                                ClassGlobal.ChatInfos.Clear();
                                foreach (var chatPerson in xmlData.Element("Object").Elements("Persons").Elements("Person"))
                                {
                                    ClassChatInfo _objPerson = new ClassChatInfo();
                                    _objPerson.strPersonUID = chatPerson.Element("PersonUid").Value;
                                    _objPerson.strName = chatPerson.Element("Name").Value;
                                    _objPerson.strNameF = chatPerson.Element("NameF").Value;
                                    // Each partner's Session is kept per person. It does not
                                    // change ClassGlobal.ChatDetail.
                                    _objPerson.strSessionUID = chatPerson.Element("Session").Value;
                                    try
                                    {
                                        _objPerson.dateLastMessage = Convert.ToDateTime(chatPerson.Element("LastMessage").Value.ToString().Trim());
                                    }
                                    catch (Exception)
                                    {
                                        // The raw LastMessage text is logged before the fallback
                                        // is applied.
                                        _utils.HandleLogMsg("We got an invalid or empty date from Server < " + chatPerson.Element("LastMessage").Value.ToString() + ">.", enuErrMsgType.Info);
                                        // DateTime.MinValue marks a chat partner with no valid
                                        // last-message date.
                                        _objPerson.dateLastMessage = DateTime.MinValue;
                                    }
                                    _objPerson.strGender = chatPerson.Element("Gender").Value;
                                    _objPerson.strGenderIdentity = chatPerson.Element("GenderIdentity").Value;
                                    // IsTrans uses the same rule: only the trimmed text "1" is
                                    // true.
                                    _objPerson.boolIsTrans = "1" == chatPerson.Element("IsTrans").Value.ToString().Trim();
                                    _objPerson.strTrainerUID = chatPerson.Element("TrainerUid").Value;
                                    _objPerson.boolIsTrainer = "1" == chatPerson.Element("IsTrainer").Value.ToString().Trim();
                                    ClassGlobal.ChatInfos.Add(_objPerson);
                                }
                                break;

                            case "A0801":
                                _utils.HandleLogMsg("Trying to parse the Assessment List from the XML <" + strAnswerTransactionType + "> Result.", enuErrMsgType.Info);
                                // The assessment list is cleared before parsing.
                                ClassGlobal.Assessments.Clear();
                                foreach (var assessment in xmlData.Element("Object").Elements("Assessments").Elements("Assessment"))
                                {
                                    ClassAssessment _objAssessment = new ClassAssessment();
                                    _objAssessment.strUID = assessment.Element("Uid").Value;
                                    _objAssessment.strPerson = assessment.Element("Person").Value;
                                    _objAssessment.strAssessment = assessment.Element("Assessment").Value;
                                    _objAssessment.strSltComment = assessment.Element("SltComment").Value;
                                    // InsertDate has no fallback, so an empty or unreadable date
                                    // stops the list at that assessment.
                                    _objAssessment.dateInsertDate = Convert.ToDateTime(assessment.Element("InsertDate").Value.ToString().Trim());
                                    _objAssessment.strDescShort = assessment.Element("DescShort").Value;
                                    _objAssessment.strLanguage = assessment.Element("Language").Value;
                                    // Both counts must be whole numbers. A value such as "2.0"
                                    // throws FormatException.
                                    _objAssessment.intQuestionsOpen = Convert.ToInt32(assessment.Element("QuestionsOpen").Value);
                                    _objAssessment.intQuestionsTotal = Convert.ToInt32(assessment.Element("QuestionsTotal").Value);
                                    ClassGlobal.Assessments.Add(_objAssessment);
                                }
                                break;

                            case "A0802":
                                _utils.HandleLogMsg("Trying to parse the Assessment Question from the XML <" + strAnswerTransactionType + "> Result.", enuErrMsgType.Info);
                                // questions is evaluated lazily, so the elements are read only
                                // when the loop runs.
                                var questions = xmlData.Element("Object").Elements("Questions").Elements("Question");

                                // Only the last question in the answer is kept in
                                // AssessmentQuestion. The counter lets an empty answer reset it to
                                // a blank question instead of keeping the previous one.
                                var intNum = 0;
                                foreach (var avaQuestion in questions)
                                {
                                    ClassAssessmentQuestion _objQuestion = new ClassAssessmentQuestion();
                                    intNum++;
                                    // PamUid fills strPersAssessmentUid, which R0802 and R0811
                                    // later send back as PersAssessmentUID.
                                    _objQuestion.strPersAssessmentUid = avaQuestion.Element("PamUid").Value;
                                    _objQuestion.strAssessmentUid = avaQuestion.Element("AsmUid").Value;
                                    // The Question element fills strQuestion, the value R0811
                                    // sends as QuestionUID.
                                    _objQuestion.strQuestion = avaQuestion.Element("Question").Value;
                                    _objQuestion.strRemark = avaQuestion.Element("Remark").Value;
                                    _objQuestion.strDescription = avaQuestion.Element("Description").Value;
                                    try
                                    {
                                        // A missing or non-numeric SortOrder or OptionMax becomes
                                        // 0 instead of aborting the question.
                                        _objQuestion.intSortOrder = Convert.ToInt32(avaQuestion.Element("SortOrder").Value);
                                    }
                                    catch (Exception)
                                    {
                                        _objQuestion.intSortOrder = 0;
                                    }
                                    _objQuestion.strType = avaQuestion.Element("Type").Value;
                                    try
                                    {
                                        _objQuestion.intOptionMax = Convert.ToInt32(avaQuestion.Element("OptionMax").Value);
                                    }
                                    catch (Exception)
                                    {
                                        _objQuestion.intOptionMax = 0;
                                    }
                                    // All five option elements must exist, even when OptionMax is
                                    // smaller. A missing one throws.
                                    _objQuestion.strOption1 = avaQuestion.Element("Option1").Value;
                                    _objQuestion.strOption2 = avaQuestion.Element("Option2").Value;
                                    _objQuestion.strOption3 = avaQuestion.Element("Option3").Value;
                                    _objQuestion.strOption4 = avaQuestion.Element("Option4").Value;
                                    _objQuestion.strOption5 = avaQuestion.Element("Option5").Value;
                                    // These two counts have no fallback, so a bad value throws.
                                    _objQuestion.intQuestionsOpen = Convert.ToInt32(avaQuestion.Element("QuestionsOpen").Value);
                                    _objQuestion.intQuestionsTotal = Convert.ToInt32(avaQuestion.Element("QuestionsTotal").Value);
                                    ClassGlobal.AssessmentQuestion = _objQuestion;
                                }
                                if (intNum == 0)
                                {
                                    ClassGlobal.AssessmentQuestion = new ClassAssessmentQuestion();
                                }
                                break;

                            case "A0902":
                                _utils.HandleLogMsg("Trying to parse the HomeWork List from the XML <" + strAnswerTransactionType + "> Result.", enuErrMsgType.Info);
                                // The homework list is cleared before parsing.
                                ClassGlobal.Homework.Clear();
                                foreach (var homeworkList in xmlData.Element("Object").Elements("HomeworkList").Elements("Homework"))
                                {
                                    ClassHomework _objHomework = new ClassHomework();
                                    _objHomework.strUid = homeworkList.Element("Uid").Value;
                                    _objHomework.strPersonUid = homeworkList.Element("Person").Value;
                                    // DateFrom has no fallback and is read with the current
                                    // culture.
                                    _objHomework.dateFrom = Convert.ToDateTime(homeworkList.Element("DateFrom").Value.ToString().Trim());
                                    try
                                    {
                                        _objHomework.doubleInterval = double.Parse(homeworkList.Element("Interval").Value.ToString().Trim(), System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    catch (Exception)
                                    {
                                        // A missing or unparsable interval defaults to 1. The
                                        // invariant culture makes "0.5" parse the same on every
                                        // device.
                                        _objHomework.doubleInterval = 1;
                                    }
                                    _objHomework.strDescLong = homeworkList.Element("DescLong").Value;
                                    _objHomework.dateInsertDate = Convert.ToDateTime(homeworkList.Element("InsertDate").Value.ToString().Trim());
                                    // NumOfEx must be a whole number, or the refill stops here.
                                    _objHomework.intNumOfEx = Convert.ToInt32(homeworkList.Element("NumOfEx").Value);
                                    ClassGlobal.Homework.Add(_objHomework);
                                }
                                break;

                            case "A1000":
                                _utils.HandleLogMsg("Trying to parse the App Purchase List from the XML <" + strAnswerTransactionType + "> Result.", enuErrMsgType.Info);
                                // Element names in this list are lower case. XML names are
                                // case-sensitive, so "Uid" would not match "uid".
                                ClassGlobal.InAppPurchase.Clear();
                                foreach (var iapList in xmlData.Element("Object").Elements("IapList").Elements("Iap"))
                                {
                                    ClassInAppPurchase _objIap = new ClassInAppPurchase();
                                    _objIap.strUid = iapList.Element("uid").Value;
                                    _objIap.strSku = iapList.Element("sku").Value;
                                    _objIap.strMandantUid = iapList.Element("mandant").Value;
                                    // The integer is cast straight to the enum, and a value with
                                    // no named member is kept as it is.
                                    _objIap.IapType = (ClassUtils.enuIapType)Convert.ToInt32(iapList.Element("iaptype").Value);
                                    // The duration is kept as a whole number of months, the same
                                    // value R1010 sends as DurationInMonth.
                                    _objIap.intSubscriptionDurationInMonth = Convert.ToInt32(iapList.Element("duration").Value);
                                    _objIap.strLanguage = iapList.Element("language").Value;
                                    _objIap.strTrainerUid = iapList.Element("traineruid").Value;
                                    _objIap.strTrainerName = iapList.Element("trainername").Value;
                                    _objIap.strTrainerNameF = iapList.Element("trainernamef").Value;
                                    // Sortorder is stored as read, and the list keeps reply order
                                    // rather than sorting by it.
                                    _objIap.intSortorder = Convert.ToInt32(iapList.Element("sortorder").Value);
                                    _objIap.strDescShort = iapList.Element("descshort").Value;
                                    _objIap.strDescLong = iapList.Element("desclong").Value;
                                    _objIap.boolIsActive = "1" == iapList.Element("isactive").Value.ToString().Trim();
                                    _objIap.boolIsFree = "1" == iapList.Element("isfree").Value.ToString().Trim();
                                    // The insert date has no fallback; an empty value throws and
                                    // ends the list.
                                    _objIap.dateInsertDate = Convert.ToDateTime(iapList.Element("insertdate").Value.ToString().Trim());
                                    var strRating = iapList.Element("rating").Value;
                                    // The rating is rounded the same way as lesson ratings, so
                                    // "4.5" gives 4 and "4.6" gives 5.
                                    _objIap.intRating = Convert.ToInt32(Math.Round(double.Parse(strRating, System.Globalization.CultureInfo.InvariantCulture)));
                                    ClassGlobal.InAppPurchase.Add(_objIap);
                                }
                                break;

                            case "A1002":
                                _utils.HandleLogMsg("Trying to parse the Purchase List from the XML <" + strAnswerTransactionType + "> Result.", enuErrMsgType.Info);
                                // The purchase list is cleared before parsing.
                                ClassGlobal.PurchasedItem.Clear();
                                foreach (var purchaseList in xmlData.Element("Object").Elements("PurchaseList").Elements("Purchase"))
                                {
                                    ClassPurchasedItem _objPurchase = new ClassPurchasedItem();
                                    _objPurchase.strSku = purchaseList.Element("skuid").Value;
                                    _objPurchase.strOS = purchaseList.Element("os").Value;
                                    // Only the trimmed text "1" marks a purchase as valid.
                                    _objPurchase.boolPurchaseWasValid = "1" == purchaseList.Element("isvalid").Value.ToString().Trim();
                                    _objPurchase.dateValidUntil = Convert.ToDateTime(purchaseList.Element("validuntildate").Value.ToString().Trim());
                                    _objPurchase.strPurchaseId = purchaseList.Element("purchaseid").Value;
                                    // valid-until and no-change-until must be parsable dates. Only
                                    // the last-verified date falls back to 1 January 1900.
                                    _objPurchase.dateNoChangeUntilDate = Convert.ToDateTime(purchaseList.Element("nochangeuntildate").Value.ToString().Trim());
                                    try
                                    {
                                        _objPurchase.dateLastVerifiedDate = Convert.ToDateTime(purchaseList.Element("lastverifieddate").Value.ToString().Trim());
                                    }
                                    catch (Exception)
                                    {
                                        _objPurchase.dateLastVerifiedDate = DateTime.ParseExact("01/01/1900", "dd/MM/yyyy", System.Globalization.CultureInfo.InvariantCulture);
                                    }
                                    ClassGlobal.PurchasedItem.Add(_objPurchase);
                                }
                                break;

                            // Answer types not handled here still return with intErrNr 0 and
                            // strType set.
                            default:
                                // The reply is kept as a success with strType set, but nothing is
                                // parsed into the result.
                                _utils.HandleLogMsg("TransactionType Answer <" + strAnswerTransactionType + "> from Server is not supported right now.", enuErrMsgType.Info);
                                break;
                        }
                    }
                    else
                    {
                        // intErrNr stays 0 here and strType keeps its initial value, so strErrDesc
                        // is the only sign of the mismatch. For example, an R0311 request answered
                        // with A0301 ends here.
                        _result.strErrDesc = "Ivalid TransactionType in XML Response... <" + strAnswerTransactionType + ">";
                        _utils.HandleLogMsg(_result.strErrDesc, enuErrMsgType.Error);
                    }
                }
                else
                {
                    // The payload is ignored. intErrNr is the server code, or -1 when ErrCode was
                    // not a number.
                    _utils.HandleLogMsg("Errorcode from Server was: <" + _result.intErrNr + "> <" + _result.strErrDesc + ">", enuErrMsgType.Info);
                }
            }
            // Every handled path returns through here. An exception thrown during parsing skips
            // this return, so the caller gets no dataResult for that call.
            return _result;
        }

        /// <summary>
        /// This fills _result.clsPerson from the person elements of the answer. Any missing element
        /// or bad date ends the read there, and the fields already set remain.
        /// </summary>
        public void ExtractPersonDataFromXML(ref dataResult _result, ref XElement xmlObj)
        {
            // Both parameters are passed by ref, but neither is reassigned. Only fields of
            // _result.clsPerson are written.
            _utils.HandleLogMsg("Try to extract Person Data from XML Response.", enuErrMsgType.Info);

            // Any exception is caught and logged with its full text, and the method returns
            // normally, so the caller cannot tell a partial read from a full one.
            try
            {
                _result.clsPerson.strUid = xmlObj.Element("Uid").Value.ToString().Trim();
                _result.clsPerson.strName = xmlObj.Element("Name").Value.ToString().Trim();
                _result.clsPerson.strMiddleName = xmlObj.Element("NameM").Value.ToString().Trim();
                _result.clsPerson.strFirstName = xmlObj.Element("NameF").Value.ToString().Trim();
                _result.clsPerson.strMandantUid = xmlObj.Element("Mandant").Value.ToString().Trim();
                // An empty or unreadable Birthdate throws here. Gender and every field after it
                // then keep their earlier values, while the uid, names and mandant are already
                // set.
                _result.clsPerson.dateBithDate = Convert.ToDateTime(xmlObj.Element("Birthdate").Value.ToString().Trim());
                _result.clsPerson.strGender = xmlObj.Element("Gender").Value.ToString().Trim();
                _result.clsPerson.strGenderIdentity = xmlObj.Element("GenderIdentity").Value.ToString().Trim();
                _result.clsPerson.boolTrans = "1" == xmlObj.Element("Trans").Value.ToString().Trim();
                _result.clsPerson.strTrainerUid = xmlObj.Element("Trainer").Value.ToString().Trim();
                _result.clsPerson.boolIsTrainer = "1" == xmlObj.Element("IsTrainer").Value.ToString().Trim();
                _result.clsPerson.boolIsAdmin = "1" == xmlObj.Element("IsAdmin").Value.ToString().Trim();
                _result.clsPerson.boolIsActive = "1" == xmlObj.Element("IsActive").Value.ToString().Trim();
                _result.clsPerson.boolIsSelfCreated = "1" == xmlObj.Element("IsSelfCreated").Value.ToString().Trim();
                _result.clsPerson.boolIsValidated = "1" == xmlObj.Element("IsValidated").Value.ToString().Trim();

            }
            catch (Exception e)
            {
                // The logged text includes the exception type and stack trace.
                _utils.HandleLogMsg("Error while reading Person Details from Response... " + e.ToString(), enuErrMsgType.Error);
            }
        }
        #endregion
    }
}
