/*
 * Holds the app's shared state as public static fields: the name and version strings, two input
 * background colours, an audio URL, a registration flag, the signed-in user, and lists or single
 * objects for lessons, chats, recordings, assessments, homework, exercises and purchases. Every
 * field is mutable and is created when the type is first used, so any class can read or replace
 * it. The lesson overview page, for example, reads Lessons after its server request, and the
 * header bar reads UserDetails and strUrlA3.
 */
using System.Collections.Generic;
using Xamarin.Forms;

namespace norriTo
{
    public static class ClassGlobal
    {
        // Global settings and data of the app.
        public static string strApp = "SltClient";
        public static string strVersion = "2.0.20170724.1";
        public static Color colorWrongInput = Color.FromRgb(255, 240, 240);
        public static Color colorEditorInput = Color.FromRgb(240, 240, 240);
        public static string strUrlA3 = "http://lessons.example/page/audio/A3.mp3";
        public static bool boolDeviceRegistered = false;
        /// <summary>
        /// UserDetails starts as a fresh ClassPerson, so its fields hold ClassPerson's defaults
        /// until they are assigned.
        /// </summary>
        public static ClassPerson UserDetails = new ClassPerson();
        public static List<ClassLesson> Lessons = new List<ClassLesson>();
        public static ClassServerInfo ServerInfo = new ClassServerInfo();
        public static ClassDevice DeviceInfo = new ClassDevice();
        public static ClassChatMessage ChatDetail = new ClassChatMessage();
        public static List<ClassChatMessage> ChatMessages = new List<ClassChatMessage>();
        public static List<ClassChatInfo> ChatInfos = new List<ClassChatInfo>();
        public static List<ClassRecording> Recordings = new List<ClassRecording>();
        public static List<ClassAssessment> Assessments = new List<ClassAssessment>();
        public static ClassAssessmentQuestion AssessmentQuestion = new ClassAssessmentQuestion();
        public static List<ClassHomework> Homework = new List<ClassHomework>();
        public static ClassExercise Exercise = new ClassExercise();
        public static List<ClassInAppPurchase> InAppPurchase = new List<ClassInAppPurchase>();
        public static List<ClassPurchasedItem> PurchasedItem = new List<ClassPurchasedItem>();
    }
}
