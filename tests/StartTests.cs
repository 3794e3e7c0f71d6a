/*
 * Drives the app through the scripted phone helpers and checks login from end to end: the page the
 * launcher shows, the package overview reached after a good login, remembered credentials and
 * device registration across a restart, and the alerts for bad input. Each test reads the returned
 * text, where commands are echoed after "> " and pages appear under "== " headers.
 */
using Xamarin.Forms;
using Xunit;
using static norriTo.Tests.Phone;

namespace norriTo.Tests
{
    /// <summary>Start and login.</summary>
    public class StartTests
    {
        [Fact]
        public void LauncherShowsLoginAndLoginShowsPackagesWithTheUsersName()
        {
            var output = Start("type entEmail learner@example.com", "type entPassword learner1", "tap btnLogin");

            // The text before the first echoed command is what the launcher showed before anything
            // was typed.
            var login = output.Substring(0, output.IndexOf("> type"));
            Assert.Contains("== PageLogin", login);
            Assert.Contains("btnLogin Button [Login]", login);
            // Everything from the echoed tap onward is what appears after the login succeeds.
            var packages = output.Substring(output.IndexOf("> tap btnLogin"));
            Assert.Contains("== PageLessonPackageOverview", packages);
            Assert.Contains("lblUsername Label \"KELLER, Lukas", packages);
            Assert.Contains("lblPackageName Label \"Basics\"", packages);
        }

        [Fact]
        public void LoginLoadsTheUsersDataRemembersCredentialsAndRegistersTheDeviceOnce()
        {
            Learner();
            var device = ClassGlobal.DeviceInfo.strDeviceUID;

            Assert.Equal("h-daily", Assert.Single(ClassGlobal.Homework).strUid);
            Assert.Equal(device, Application.Current.Properties["DeviceRegistered"]);
            Assert.Equal(new[] { device }, Server.Devices.Keys);

            // After the restart the test only taps Login without typing anything, and the device
            // UID must stay the same with no second device added on the server.
            var output = Restart();
            Assert.Contains("entEmail Entry \"learner@example.com\"", output);
            Do("tap btnLogin");
            Assert.Equal(device, ClassGlobal.DeviceInfo.strDeviceUID);
            Assert.Single(Server.Devices);
        }

        [Fact]
        public void WrongPasswordOrEmptyFieldsMarkBothFieldsAndAlert()
        {
            var wrong = LogIn("learner@example.com", "nope");

            Assert.Contains("[alert] Info: Unknown email or wrong password.", wrong);
            Assert.EndsWith("background #FFFFF0F0", Line(wrong, "entEmail"));
            Assert.EndsWith("background #FFFFF0F0", Line(wrong, "entPassword"));

            var empty = Start("tap btnLogin");
            Assert.Contains("[alert] Info: Please create an account to use this function", empty);
            Assert.EndsWith("background #FFFFF0F0", Line(empty, "entPassword"));
            // The last "== " header in the output is the page left showing, so a failed login must
            // not navigate away.
            Assert.Contains("== PageLogin", empty.Substring(empty.LastIndexOf("== ")));
        }
    }
}
