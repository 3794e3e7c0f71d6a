// The phone's part: the server address as the setting (first argument, default 127.0.0.1:5080), then
// MainActivity started as Android starts a launcher activity. The screen reads its commands from standard input.
norriTo.ClassGlobal.ServerInfo.strUrl = args.Length > 0 ? args[0] : "127.0.0.1:5080";
Android.App.Activity.Launch<norriTo.Droid.MainActivity>();
