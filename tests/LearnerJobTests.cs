/*
 * Runs the learner's jobs on the screen against the Server stub. They are creating an account,
 * browsing packages and lessons, rating, playing video, and recording and uploading audio. They
 * also cover reading trainer comments, counting homework exercises, and the alerts a user without
 * trainer meets, plus own details and settings. Each test logs in through Start, Learner, Trainer
 * or Solo, taps and types through the pages, then checks the screen text and what the stub stored.
 * Tests that log in a second user pass fresh: false so the first user's data stays on the stub.
 * Media tests wait with Eventually for playback or state changes to end.
 */
using Xamarin.Forms;
using Xunit;
using static norriTo.Tests.Phone;

namespace norriTo.Tests
{
    /// <summary>The learner's jobs, run on the screen against stubs/Server.</summary>
    public class LearnerJobTests
    {
        [Fact]
        public void NewAccountIsCreatedAndLogsIn()
        {
            Start("tap btnCreateAccount", "type entEmail new@example.com", "type entPassword secret", "type entName Neu", "pick piGender 2");

            var created = Do("tap btnCreateAccount");

            // The success text comes in an alert, after which the app is back on the login page.
            Assert.Contains("[alert] Please create an account to use this function: Your account was created!", created);
            Assert.Equal("== PageLogin", Page(created));
            var person = Server.Persons.Single(p => p.Email == "new@example.com");
            // The account is stored with gender "i" and no trainer.
            Assert.Equal(("Neu", "i", ""), (person.Name, person.Gender, person.Trainer));
            // The new credentials log straight in and land on the package overview.
            Assert.Equal("== PageLessonPackageOverview", Page(LogIn("new@example.com", "secret", fresh: false)));
        }

        [Fact]
        public void TakenEmailIsMarkedWithTheServersTextAndCancelReturns()
        {
            Start("tap btnCreateAccount", "type entEmail learner@example.com", "type entPassword other");

            var taken = Do("tap btnCreateAccount");

            Assert.Contains("[alert] Please create an account to use this function: This email is already taken.", taken);
            // Both the email and the password field get the same marking background.
            Assert.EndsWith("background #FFFFF0F0", Line(taken, "entEmail"));
            Assert.EndsWith("background #FFFFF0F0", Line(taken, "entPassword"));
            Assert.Equal("== PageLogin", Page(Do("tap btnBack")));
        }

        [Fact]
        public void PackagesShowActiveTilesThatOpenDetailAndLessons()
        {
            var packages = Learner();

            Assert.Contains("lblPackageName Label \"Advanced\"", packages);
            // Packages that are not active, such as Retired, are left out.
            Assert.DoesNotContain("Retired", packages);
            Assert.Equal("2 imgFlag Image flag_de.png", Line(packages, "imgFlag"));
            Assert.Equal("1 imgCircle Image btn_shopping.png", Line(packages, "imgCircle"));
            Assert.Contains("lblDescShort Label \"Basics\"", Do("tap lblTrainerInfo"));
            // The package's lessons include Humming but not Pitch, which is listed only in the
            // toolbar's list of all lessons.
            var lessons = Do("tap btnLessonOverview", "tap lblPackageName");
            Assert.Equal("== PageLessonOverview", Page(lessons));
            Assert.Contains("\"Humming\"", lessons);
            Assert.DoesNotContain("\"Pitch\"", lessons);
        }

        [Fact]
        public void LockedLessonsIgnoreTapsAndTheToolbarListsAllLessons()
        {
            Learner();

            var all = Do("tap btnAllLessons");

            Assert.Contains("lblLessonName Label \"Pitch\"", all);
            // Only lines after the last "== " heading are counted, so the check covers the latest
            // page; exactly one lesson there is locked.
            Assert.Single(all.Substring(all.LastIndexOf("== ")).Split('\n'), l => l.Contains("isLocked Image"));
            // Tapping the locked third lesson keeps the overview, while the first lesson opens its
            // detail.
            Assert.Equal("== PageLessonOverview", Page(Do("tap " + Number(all, "imgLessonDetail", 2))));
            Assert.Equal("== PageLessonDetail", Page(Do("tap " + Number(all, "imgLessonDetail", 0))));
        }

        [Fact]
        public void LessonRatingIsStoredAndShownAsTheMeanOfAllRatings()
        {
            Learner();
            var detail = Do("tap lblPackageName", "tap imgLessonDetail");
            Assert.Contains("lblDescLong Label \"Breathe from the belly\"", detail);

            Do("tap imgButtonRating4");
            Assert.Equal(4, Server.Ratings[("l-breath", "p-learner")]);
            // With one rating of 4, the lesson row shows the four-star image.
            Assert.Equal("4 imgRating Image rating_four.png", Line(Do("tap btnAllLessons"), "imgRating"));

            Trainer(fresh: false);
            Do("tap btnAllLessons", "tap imgLessonDetail", "tap imgButtonRating2");
            // The trainer's 2 and the learner's 4 average to 3, shown as the three-star image.
            Assert.Equal("4 imgRating Image rating_three.png", Line(Do("tap btnAllLessons"), "imgRating"));
        }

        [Fact]
        public void LessonVideoPlaysToTheEndAndCloseReturnsToTheLessons()
        {
            Learner();

            var playing = Do("tap lblPackageName", "tap imgPreview");

            Assert.Equal("== PageVideoPlayback", Page(playing));
            // The video source is the server's Url plus the media path.
            Assert.Contains("Source=" + Url + "/media/video.mp4", playing);
            Assert.EndsWith("VideoState=Playing", Line(playing, "videoView"));
            // Playback must stop by itself once the end is reached.
            Assert.True(Eventually(() => Line(Do("show"), "videoView").EndsWith("VideoState=Stopped")));
            var lessons = Do("tap btnClose");
            Assert.Equal("== PageLessonOverview", Page(lessons));
            // Close returns to the package's lessons, which again leave Pitch out.
            Assert.DoesNotContain("\"Pitch\"", lessons);
        }

        [Fact]
        public async Task RecordingIsRecordedPlayedBackAndUploaded()
        {
            Learner();
            Do("tap lblPackageName", "tap imgMicrophone");

            Assert.Contains("btn_record_round_red.png", Line(Do("tap imgButtonRecording"), "imgButtonRecording"));
            // Half a second of recording makes the file exceed 8000 bytes.
            Thread.Sleep(500);
            Assert.Contains("btn_play_round_green.png", Line(Do("tap imgButtonRecording"), "imgButtonRecording"));
            var file = DependencyService.Get<IAudioRecorder>().GetFilePath();
            Assert.True(new FileInfo(file).Length > 8000);
            Assert.Contains("btn_pause_round_green.png", Line(Do("tap imgButtonRecording"), "imgButtonRecording"));
            // The play image returns only after playback of the recording has ended.
            Assert.True(Eventually(() => Line(Do("show"), "imgButtonRecording").Contains("btn_play_round_green.png")));

            Do("type txtEditor Please listen", "tap btnUpload");

            var recording = Server.Recordings.Single(r => r.Remark == "Please listen");
            // The recording's Uid is the file name without extension, and the uploaded bytes match
            // the file.
            Assert.Equal((Path.GetFileNameWithoutExtension(file), "l-breath"), (recording.Uid, recording.Lesson));
            Assert.Equal(File.ReadAllBytes(file), Server.Uploads[recording.Uid]);
            var list = Do("tap btnAllLessons", "tap imgRecordingsOverview");
            Assert.Contains("lblUserRemark Label \"Please listen\"", list);
            // Exactly one recording in the list carries the new-comment marker.
            Assert.Equal(1, list.Split('\n').Count(l => l.Contains("imgSltCommentIsNew")));

            // An empty file is uploaded; a server that refuses the upload gives false.
            var upload = new ClassUpload();
            // An empty stream still uploads, returns true and stores zero bytes; a script the
            // server lacks gives false.
            Assert.True(await upload.UploadFileToServer(ClassGlobal.ServerInfo.GetCompleteHttpPath() + ClassGlobal.ServerInfo.strScriptUpload, "empty.wav", "empty", new MemoryStream()));
            Assert.Empty(Server.Uploads["empty"]);
            Assert.False(await upload.UploadFileToServer(ClassGlobal.ServerInfo.GetCompleteHttpPath() + "none.php", "empty.wav", "none", new MemoryStream()));
        }

        [Fact]
        public void RecordingsPlayAndTheDetailMarksTheCommentRead()
        {
            Learner();
            var list = Do("tap lblPackageName", "tap imgRecordingsOverview");
            // The seeded recording carries an unread trainer comment.
            Assert.Contains("lblRecordingDate Label \"2026-11-02 18:00:00\"", list);
            Assert.Contains("imgSltCommentIsNew", list);

            Assert.Contains("btn_pause_round_green.png", Line(Do("tap imgPlayback"), "imgPlayback"));
            // The playback image turns grey only after playback has ended.
            Assert.True(Eventually(() => Line(Do("show"), "imgPlayback").Contains("btn_play_round_grey.png")));

            var detail = Do("tap lblRecordingDate");
            Assert.Contains("lblUserRemark Label \"First try\"", detail);
            Assert.Contains("lblSltComment Label \"Slower, please\"", detail);
            // Opening the detail sets the comment's read date on the server, so the marker
            // disappears from the list.
            Assert.NotEqual("", Server.Recordings.Single().SltCommentReadDate);
            Assert.DoesNotContain("imgSltCommentIsNew", Do("tap btnAllLessons", "tap imgRecordingsOverview"));
        }

        [Fact]
        public void StopwatchCountsAnExerciseOfTheHomework()
        {
            Learner();
            Do("tap lblPackageName");

            // The first tap starts the stopwatch and the second stops it, counting one exercise.
            Assert.Contains("stopwatch_started_60x60.png", Line(Do("tap imgStopwatch"), "imgStopwatch"));
            Assert.Contains("stopwatch_60x60.png", Line(Do("tap imgStopwatch"), "imgStopwatch"));

            // The seeded 4 exercises become 5, both in ClassGlobal and on the server.
            Assert.Equal(5, ClassGlobal.Homework[0].intNumOfEx);
            Assert.Equal(5, Server.Homework[0].NumOfEx);
            Assert.Equal("l-breath", Server.Exercises.Single().Lesson);
            Assert.DoesNotContain("\"\"", Line(Do("tap btnAllLessons"), "lblLastDoneDate"));
        }

        [Fact]
        public void HomeworkDetailAndHeaderProgressShowTheFirstHomework()
        {
            Learner();

            var homework = Do("tap btnHomework");

            Assert.Contains("lblDescLong Label \"Breathe every day\"", homework);
            Assert.Contains("lblNumOfEx Label \"4\"", homework);
            // 4 exercises of one a day since 2026-12-01
            var ratio = Math.Clamp((int)Math.Round(400.0 / (DateTime.Now - new DateTime(2026, 12, 1)).Days), 1, 99);
            Assert.EndsWith("columns " + ratio + "* " + (100 - ratio) + "*", Line(homework, "UserProgressBar"));

            // A bar hidden before the homework came shows once it is there.
            var progress = new ViewProgress();
            var loaded = ClassGlobal.Homework.ToList();
            // With the homework cleared the bar stays hidden; the second UpdateProgress after
            // refilling must show it.
            ClassGlobal.Homework.Clear();
            progress.UpdateProgress();
            ClassGlobal.Homework.AddRange(loaded);
            progress.UpdateProgress();
            Assert.True(progress.FindByName<StackLayout>("ProgressControls").IsVisible);
        }

        [Fact]
        public void TrainerToolsAlertForAUserWithoutTrainer()
        {
            var packages = Solo();
            // A user without trainer gets no progress bar.
            Assert.DoesNotContain("UserProgressBar", packages);

            Do("tap lblPackageName");
            // Every trainer tool alerts and leaves the user on the lesson overview.
            foreach (var tool in new[] { "imgMicrophone", "imgRecordingsOverview", "imgStopwatch", "imgChat", "btnHomework", "btnChat", "btnAssessment", "btnShoppingCart" })
            {
                var output = Do("tap " + tool);
                Assert.Contains("[alert] Info: Only with connection to the SLT server", output);
                Assert.Equal("== PageLessonOverview", Page(output));
            }
        }

        [Fact]
        public void OwnDetailsShowTheLoggedInUser()
        {
            Learner();

            var details = Do("tap btnPatientDetail");

            Assert.Contains("entPatId Entry \"p-learner\"", details);
            Assert.Contains("entBirthdate Entry \"30.09.1990\"", details);
            // Pickers list their options with the chosen one in brackets.
            Assert.Contains("piGender Picker female | [male] |", details);
            Assert.Contains("piTrans Picker yes | [no]", details);
        }

        [Fact]
        public void SettingsKeepTheLanguageForTheNextStartAndResetTheAccount()
        {
            Learner();
            Assert.Contains("lblAppVersionNumber Label \"2.0.20170724.1\"", Do("tap btnSettings"));

            Do("pick piAppLanguage 2");
            // The picked language is kept in Application properties and must survive Restart,
            // after which the localizer uses it.
            Restart();

            Assert.Equal("nl", Application.Current.Properties["piAppLanguage"]);
            Assert.Equal("nl", DependencyService.Get<ILocalize>().GetCurrentCultureInfo().TwoLetterISOLanguageName);
            // Resetting the account returns to login, with an empty email field showing its
            // placeholder and the stored password cleared.
            var login = Do("tap btnLogin", "tap btnSettings", "tap btnResetAccount");
            Assert.Equal("== PageLogin", Page(login));
            Assert.Equal("2 entEmail Entry (Tragen Sie Ihren Nutzernamen ein)", Line(login, "entEmail"));
            Assert.Equal("", Application.Current.Properties["entPassword"]);
        }

        [Fact]
        public void HeaderTapPlaysTheSampleAudio()
        {
            Learner();
            var player = DependencyService.Get<IAudioPlayer>();
            var over = false;
            // The handler is attached before the tap so the end of playback cannot be missed.
            player.PlaybackIsOver += (sender, e) => over = true;

            Do("tap lblUsername");

            // Tapping the header name plays the sample at strUrlA3.
            Assert.Equal(ClassGlobal.strUrlA3, player.GetFilePath());
            Assert.True(Eventually(() => over));
        }
    }
}
