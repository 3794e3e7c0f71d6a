// Stand-in for the Android platform's main thread and renderers: the app's pages shown as text on a
// console, driven by commands from standard input.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Text;
using System.Threading;
using Xamarin.Forms.Internals;

namespace Xamarin.Forms.Platform.Android
{
    /// <summary>The main thread: runs posted work in order, and counts the async void methods it started.</summary>
    public sealed class MainLooper : SynchronizationContext, IObserver<DiagnosticListener>, IObserver<KeyValuePair<string, object>>
    {
        private static readonly MainLooper Instance = new MainLooper();
        private static readonly BlockingCollection<Action> Queue = new BlockingCollection<Action>();
        private static readonly Thread Thread = new Thread(Loop) { IsBackground = true, Name = "main" };
        private static int pending;
        private static int operations;
        private static int requests;

        static MainLooper()
        {
            DiagnosticListener.AllListeners.Subscribe(Instance);
            Thread.Start();
        }

        public static bool IsMainThread => Thread.CurrentThread == Thread;

        public static void Post(Action action)
        {
            Interlocked.Increment(ref pending);
            Queue.Add(action);
        }

        /// <summary>Runs the action on the main thread, then waits until the work it started has settled.</summary>
        public static void Run(Action action)
        {
            ExceptionDispatchInfo error = null;
            Post(() =>
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    error = ExceptionDispatchInfo.Capture(e);
                }
            });
            Settle();
            error?.Throw();
        }

        /// <summary>Settled: nothing queued, no async void method and no HTTP request running, for 300 ms.</summary>
        public static void Settle()
        {
            var quietSince = DateTime.Now;
            var deadline = quietSince.AddSeconds(30);
            while (DateTime.Now < deadline && DateTime.Now - quietSince < TimeSpan.FromMilliseconds(300))
            {
                if (pending > 0 || operations > 0 || requests > 0)
                {
                    quietSince = DateTime.Now;
                }
                Thread.Sleep(10);
            }
        }

        public override void Post(SendOrPostCallback d, object state)
        {
            Post(() => d(state));
        }

        public override void Send(SendOrPostCallback d, object state)
        {
            if (IsMainThread)
            {
                d(state);
                return;
            }
            using (var done = new ManualResetEventSlim())
            {
                Post(() =>
                {
                    d(state);
                    done.Set();
                });
                done.Wait();
            }
        }

        public override void OperationStarted()
        {
            Interlocked.Increment(ref operations);
        }

        public override void OperationCompleted()
        {
            Interlocked.Decrement(ref operations);
        }

        private static void Loop()
        {
            SetSynchronizationContext(Instance);
            foreach (var action in Queue.GetConsumingEnumerable())
            {
                try
                {
                    action();
                }
                catch (Exception e)
                {
                    // An exception from posted work is printed and the loop goes on; on Android an
                    // uncaught exception on the main thread ends the app.
                    Screen.Write("[error] " + e);
                }
                finally
                {
                    Interlocked.Decrement(ref pending);
                }
            }
        }

        void IObserver<DiagnosticListener>.OnNext(DiagnosticListener listener)
        {
            if (listener.Name == "HttpHandlerDiagnosticListener")
            {
                listener.Subscribe(this);
            }
        }

        void IObserver<KeyValuePair<string, object>>.OnNext(KeyValuePair<string, object> value)
        {
            if (value.Key == "System.Net.Http.HttpRequestOut.Start")
            {
                Interlocked.Increment(ref requests);
            }
            else if (value.Key == "System.Net.Http.HttpRequestOut.Stop")
            {
                Interlocked.Decrement(ref requests);
            }
        }

        void IObserver<DiagnosticListener>.OnCompleted()
        {
        }

        void IObserver<DiagnosticListener>.OnError(Exception error)
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnCompleted()
        {
        }

        void IObserver<KeyValuePair<string, object>>.OnError(Exception error)
        {
        }
    }

    /// <summary>The screen: the current MainPage as numbered lines of text, and the commands a person gives it.</summary>
    public static class Screen
    {
        private static readonly Dictionary<Element, IElementRenderer> Renderers = new Dictionary<Element, IElementRenderer>();
        private static readonly StringBuilder Transcript = new StringBuilder();
        private static Application application;

        public static void Write(string line)
        {
            lock (Transcript)
            {
                Transcript.AppendLine(line);
            }
            Console.Out.WriteLine(line);
        }

        internal static void Show(Application app)
        {
            application = app;
            app.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Application.MainPage))
                {
                    Attach(app.MainPage);
                }
            };
            Attach(app.MainPage);
        }

        /// <summary>Reads commands from standard input until quit or its end.</summary>
        public static void ReadCommands()
        {
            Do("show");
            string line;
            while ((line = Console.In.ReadLine()) != null && line.Trim() != "quit")
            {
                if (line.Trim() != "")
                {
                    Do(line);
                }
            }
        }

        /// <summary>Carries out one command, waits until its work has settled, shows the page and returns all it printed.</summary>
        public static string Do(string command)
        {
            lock (Transcript)
            {
                Transcript.Clear();
            }
            Write("> " + command);
            MainLooper.Run(() => Execute(command.Trim().Split(new[] { ' ' }, 3)));
            MainLooper.Run(Print);
            lock (Transcript)
            {
                return Transcript.ToString();
            }
        }

        private static void Attach(Element element)
        {
            if (element == null)
            {
                return;
            }
            if (element is Page page)
            {
                page.DescendantAdded += (sender, e) => Attach(e.Element);
            }
            if (element is VisualElement visual)
            {
                visual.IsPlatformEnabled = true;
                var rendererType = Registrar.Registered.GetHandlerTypeForObject(visual);
                if (!Renderers.ContainsKey(visual) && rendererType != null && typeof(IElementRenderer).IsAssignableFrom(rendererType))
                {
                    var renderer = (IElementRenderer)Activator.CreateInstance(rendererType);
                    Renderers[visual] = renderer;
                    renderer.SetElement(visual);
                }
            }
            if (element is ScrollView scroll)
            {
                scroll.ScrollToRequested -= ScrollFinished;
                scroll.ScrollToRequested += ScrollFinished;
            }
            foreach (var child in ((IElementController)element).LogicalChildren.ToList())
            {
                Attach(child);
            }
        }

        private static void ScrollFinished(object sender, ScrollToRequestedEventArgs e)
        {
            ((IScrollViewController)sender).SendScrollFinished();
        }

        private static List<VisualElement> Visible()
        {
            var list = new List<VisualElement>();
            Collect(application?.MainPage, list);
            return list;
        }

        private static void Collect(Element element, List<VisualElement> list)
        {
            if (element is VisualElement visual && !visual.IsVisible)
            {
                return;
            }
            if (element is View view && (Describe(view) != null || view.GestureRecognizers.Count > 0))
            {
                list.Add(view);
            }
            foreach (var child in ((IElementController)element)?.LogicalChildren ?? Enumerable.Empty<Element>())
            {
                Collect(child, list);
            }
        }

        private static void Print()
        {
            var page = application?.MainPage;
            Write("== " + page?.GetType().Name);
            var index = 0;
            foreach (var element in Visible())
            {
                index++;
                Write(index + " " + (element.StyleId != null ? element.StyleId + " " : "") + element.GetType().Name + " " + (Describe(element) ?? "(tap)"));
            }
        }

        /// <summary>What a person sees of a view, or null where it shows nothing of its own.</summary>
        private static string Describe(VisualElement element)
        {
            switch (element)
            {
                case Label label:
                    return string.IsNullOrEmpty(label.Text) && element.StyleId == null ? null : "\"" + label.Text + "\"";
                case Button button:
                    return "[" + button.Text + "]" + (button.IsEnabled ? "" : " disabled");
                case Entry entry:
                    return (string.IsNullOrEmpty(entry.Text) ? "(" + entry.Placeholder + ")" : entry.IsPassword ? "\"" + new string('*', entry.Text.Length) + "\"" : "\"" + entry.Text + "\"") + Background(entry);
                case Editor editor:
                    return "\"" + editor.Text + "\"" + Background(editor);
                case Picker picker:
                    return string.Join(" | ", picker.Items.Select((item, i) => i == picker.SelectedIndex ? "[" + item + "]" : item));
                case DatePicker datePicker:
                    return datePicker.Date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture);
                case Image image:
                    return image.Source is FileImageSource file ? file.File : image.Source is UriImageSource uri ? uri.Uri.ToString() : image.Source == null ? "(none)" : "(picture)";
                case ActivityIndicator indicator:
                    return indicator.IsRunning ? "running" : "stopped";
                case ProgressBar progress:
                    return progress.Progress.ToString(CultureInfo.InvariantCulture);
                case Grid grid:
                    return grid.StyleId == null || grid.ColumnDefinitions.Count == 0 ? null : "columns " + string.Join(" ", grid.ColumnDefinitions.Select(c => c.Width.IsAuto ? "auto" : c.Width.Value + (c.Width.IsStar ? "*" : "")));
                case Layout _:
                    return null;
                default:
                    // Views of other libraries: the values of the properties their own type declares.
                    return element.GetType().Assembly == typeof(View).Assembly ? null : string.Join(" ", element.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly).Select(p => p.Name + "=" + p.GetValue(element)));
            }
        }

        private static string Background(VisualElement element)
        {
            return element.BackgroundColor == Color.Default ? "" : " background " + element.BackgroundColor.ToHex();
        }

        private static void Execute(string[] words)
        {
            if (words[0] == "show")
            {
                return;
            }
            var element = words.Length > 1 ? Find(words[1]) : null;
            if (element == null || (words[0] != "tap" && words.Length < 3))
            {
                Write("No such element or command: " + string.Join(" ", words));
                return;
            }
            switch (words[0])
            {
                case "tap":
                    Tap(element);
                    break;
                case "type" when element is Entry entry:
                    entry.Text = words[2];
                    ((IEntryController)entry).SendCompleted();
                    break;
                case "type" when element is Editor editor:
                    editor.Text = words[2];
                    ((IEditorController)editor).SendCompleted();
                    break;
                case "pick" when element is Picker picker:
                    picker.SelectedIndex = int.Parse(words[2], CultureInfo.InvariantCulture);
                    break;
                case "date" when element is DatePicker datePicker:
                    datePicker.Date = DateTime.ParseExact(words[2], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                    break;
                default:
                    Write("Not possible: " + string.Join(" ", words));
                    break;
            }
        }

        private static VisualElement Find(string numberOrName)
        {
            var visible = Visible();
            if (int.TryParse(numberOrName, out var number))
            {
                return number >= 1 && number <= visible.Count ? visible[number - 1] : null;
            }
            return visible.FirstOrDefault(e => e.StyleId == numberOrName);
        }

        /// <summary>A touch: a button's click, else the tap recognizer of the view or of the nearest view around it.</summary>
        private static void Tap(Element element)
        {
            if (element is Button button)
            {
                if (button.IsEnabled)
                {
                    ((IButtonController)button).SendClicked();
                }
                return;
            }
            for (var e = element; e != null; e = e.Parent)
            {
                var tap = (e as View)?.GestureRecognizers.OfType<TapGestureRecognizer>().FirstOrDefault();
                if (tap != null)
                {
                    tap.SendTapped((View)e);
                    return;
                }
            }
            Write("Nothing happens.");
        }
    }
}
