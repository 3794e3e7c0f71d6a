using Android.App;
using Microsoft.AspNetCore.Builder;
using Microsoft.Extensions.DependencyInjection;
using norriTo;
using norriTo.Droid;
using Xamarin.Forms.Platform.Android;
using Xunit;

// The app keeps static state, so its tests run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace norriTo.Tests
{
    /// <summary>
    /// The launcher's path for tests: a fresh stubs/Server on a free port of 127.0.0.1, a fresh device
    /// folder, then MainActivity started with the screen's commands; later commands go to the screen.
    /// </summary>
    public static class Phone
    {
        private static WebApplication server;

        public static string Url { get; private set; }

        /// <summary>What the server holds now.</summary>
        public static Store Server => server.Services.GetRequiredService<Store>();

        public static string Start(params string[] commands)
        {
            server?.StopAsync().Wait();
            server = StubServer.Start("--urls", "http://127.0.0.1:0");
            Url = server.Urls.First();
            Environment.SetEnvironmentVariable("DEVICE_DATA_DIR", Directory.CreateTempSubdirectory("device").FullName);
            return Restart(commands);
        }

        /// <summary>The app started again on the same device and server.</summary>
        public static string Restart(params string[] commands)
        {
            ClassGlobal.ServerInfo.strUrl = new Uri(Url).Authority;
            var stdout = Console.Out;
            var output = new StringWriter();
            Console.SetIn(new StringReader(string.Join("\n", commands)));
            Console.SetOut(output);
            try
            {
                Activity.Launch<MainActivity>();
            }
            finally
            {
                Console.SetOut(stdout);
            }
            return output.ToString();
        }

        /// <summary>Logs in on a fresh server, or on the running one when it is not fresh.</summary>
        public static string LogIn(string email, string password, bool fresh = true)
        {
            var commands = new[] { "type entEmail " + email, "type entPassword " + password, "tap btnLogin" };
            return fresh ? Start(commands) : Restart(commands);
        }

        public static string Learner() => LogIn("learner@example.com", "learner1");

        public static string Trainer(bool fresh = true) => LogIn("trainer@example.com", "trainer1", fresh);

        public static string Solo() => LogIn("solo@example.com", "solo1");

        public static string Do(params string[] commands)
        {
            return string.Concat(commands.Select(Screen.Do));
        }

        /// <summary>The number of the nth element (from 0) of that name on the last page the screen printed.</summary>
        public static string Number(string output, string name, int nth)
        {
            return output.Substring(output.LastIndexOf("== ")).Split('\n').Where(l => l.Contains(" " + name)).ElementAt(nth).Split(' ')[0];
        }

        /// <summary>The page the screen printed last.</summary>
        public static string Page(string output)
        {
            return output.Substring(output.LastIndexOf("== ")).Split('\n')[0].Trim();
        }

        /// <summary>Waits until the condition holds, for five seconds at most.</summary>
        public static bool Eventually(Func<bool> condition)
        {
            for (var i = 0; i < 100 && !condition(); i++)
            {
                Thread.Sleep(50);
            }
            return condition();
        }

        /// <summary>The line of the first element of that name on the last page the screen printed.</summary>
        public static string Line(string output, string name)
        {
            return output.Substring(output.LastIndexOf("== ")).Split('\n').First(l => l.Contains(" " + name + " ")).Trim();
        }
    }
}
