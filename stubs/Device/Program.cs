// The phone, for a person: starts the stand-in server, points the proxy at it, launches the app's launcher
// activity on the Android stand-in, then takes one command a line and prints the screen after each.
using System;
using System.Globalization;
using System.IO;
using Android.StandIn;

string data = null, facebookUser = null;
(double, double)? fix = (51.4416, 5.4697);
for (int i = 0; i + 1 < args.Length; i += 2)
{
    switch (args[i])
    {
        case "--data": data = args[i + 1]; break;
        case "--facebook-user": facebookUser = args[i + 1]; break;
        case "--location":
            var at = args[i + 1].Split(',');
            fix = (double.Parse(at[0], CultureInfo.InvariantCulture), double.Parse(at[1], CultureInfo.InvariantCulture));
            break;
    }
}

using var server = new FestivalServer.FestivalServer(data).UseAsProxy();
var folder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".garvilio-device");
var phone = new Phone(typeof(GARVILIO.DashboardActivity).Assembly, folder) { Fix = fix, FacebookUser = facebookUser };

void Run(Action action)
{
    try { action(); }
    catch (Exception e) { Console.WriteLine("crash: " + e); }
    Console.WriteLine(phone.Screen());
}

Console.WriteLine("commands: tap ID, row N, menu ID, back, type ID TEXT, check ID on|off, swipe N, marker N, map, info N, dialog ok|cancel, notification N, screen, quit");
Run(() => phone.Launch());
for (string line; (line = Console.ReadLine()) != null;)
{
    var words = line.Trim().Split(' ', 3, StringSplitOptions.RemoveEmptyEntries);
    if (words.Length == 0) continue;
    string Arg(int n) => words.Length > n ? words[n] : throw new ArgumentException(words[0] + " needs " + n + " argument(s)");
    switch (words[0])
    {
        case "quit": return;
        case "tap": Run(() => phone.Tap(Arg(1))); break;
        case "row": Run(() => phone.Row(int.Parse(Arg(1)))); break;
        case "menu": Run(() => phone.Menu(Arg(1))); break;
        case "back": Run(() => phone.Back()); break;
        case "type": Run(() => phone.Type(Arg(1), words.Length > 2 ? words[2] : "")); break;
        case "check": Run(() => phone.Check(Arg(1), Arg(2) == "on")); break;
        case "swipe": Run(() => phone.Swipe(int.Parse(Arg(1)))); break;
        case "marker": Run(() => phone.Marker(int.Parse(Arg(1)))); break;
        case "map": Run(() => phone.MapTap()); break;
        case "info": Run(() => phone.Info(int.Parse(Arg(1)))); break;
        case "dialog": Run(() => phone.Dialog(Arg(1) == "ok")); break;
        case "notification": Run(() => phone.Notification(int.Parse(Arg(1)))); break;
        case "screen": Run(() => { }); break;
        default: Console.WriteLine("unknown command: " + words[0]); break;
    }
}
