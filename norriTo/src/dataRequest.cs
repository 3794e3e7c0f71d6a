/*
 * Carries one request as settable properties with no logic; strings start empty and object
 * properties start as new instances, so a fresh request can be read without null checks until a
 * caller assigns null.
 */
namespace norriTo
{
    public class dataRequest
    {
        public string strUUID { get; set; } = "";
        public string strType { get; set; } = "";
        public string strObjectUID { get; set; } = "";
        public ClassPerson clsPerson { get; set; } = new ClassPerson();
        public ClassAudioRecording clsAudioRecording { get; set; } = new ClassAudioRecording();
        public ClassLesson clsLesson { get; set; } = new ClassLesson();
        public ClassChatMessage clsChatMessage { get; set; } = new ClassChatMessage();
        /// <summary>
        /// This is the only member without an initializer, so it reads 0 until it is set.
        /// </summary>
        public int intRating { get; set; }
        public ClassDevice clsDevice { get; set; } = new ClassDevice();
        public ClassRecording clsRecording { get; set; } = new ClassRecording();
        public ClassAssessmentQuestion clsAssessmentQuestion { get; set; } = new ClassAssessmentQuestion();
        public ClassExercise clsExercise { get; set; } = new ClassExercise();
        public ClassPurchasedItem clsPurchasedItem { get; set; } = new ClassPurchasedItem();
    }
}
