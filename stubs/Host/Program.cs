// Stand-in for Android launching the app: creates the [Application], starts the MainLauncher
// activity (or the one named as the first argument), then plays the device and the page from typed
// lines. What the app sends out is printed as it happens.
using System;
using System.Globalization;
using System.Linq;
using Android.Content;
using Android.Views;
using StandIn;

var app = typeof(DemoApp.AndroidMethod).Assembly;
Device.Recorded += what => Console.WriteLine("  " + what);
Device.Launch(app, args.FirstOrDefault());
Console.WriteLine("Commands: NAME [argument] | broadcast ACTION [key=value ...] | location LAT LNG [DESCRIBE] | back | click IDNAME | start ACTIVITY | home");

string line;
while ((line = Console.ReadLine()) != null)
{
    var words = line.Trim().Split(' ', 2);
    var rest = words.Length > 1 ? words[1].Trim() : null;
    try
    {
        switch (words[0])
        {
            case "":
                break;
            case "back":
                Device.FrontActivity.OnBackPressed();
                break;
            case "click":
                Device.FrontActivity.FindViewById<View>(Device.ResourceId(app, "Id", rest)).PerformClick();
                break;
            case "start":
                Device.StartActivity(Device.FindActivity(rest));
                break;
            case "home":
                Device.Home();
                break;
            case "location":
                var position = rest.Split(' ', 3);
                Device.ReportLocation(double.Parse(position[0], CultureInfo.InvariantCulture),
                    double.Parse(position[1], CultureInfo.InvariantCulture), position.ElementAtOrDefault(2));
                break;
            case "broadcast":
                var parts = rest.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var intent = new Intent(parts[0]);
                foreach (var pair in parts.Skip(1).Select(p => p.Split('=', 2)))
                {
                    intent.PutExtra(pair[0], pair.ElementAtOrDefault(1));
                }
                Device.Broadcast(intent);
                break;
            default:
                var page = Device.Page ?? throw new InvalidOperationException("no page on screen");
                var result = page.CallFromPage("AndroidMethod", words[0], rest == null ? new string[0] : new[] { rest });
                Console.WriteLine("= " + (result ?? "(no value)"));
                break;
        }
    }
    catch (Exception e)
    {
        Console.WriteLine("error: " + e.Message);
    }
}
