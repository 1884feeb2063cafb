using System;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

[assembly: Xunit.CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A fresh stand-in server and an empty local storage folder for each test.</summary>
    public class Stand : IDisposable
    {
        protected FestivalServer.FestivalServer server;
        protected readonly string home = Directory.CreateTempSubdirectory("garvilio").FullName;
        /// <summary>
        /// Locale changes process-wide defaults, so both are kept here and restored in Dispose.
        /// </summary>
        readonly CultureInfo culture = CultureInfo.CurrentCulture, threadCulture = CultureInfo.DefaultThreadCurrentCulture;

        public Stand() : this(null) { }

        protected Stand(Action<JObject> changeData)
        {
            // This variable is process-wide. It is one reason the assembly runs tests one at a
            // time.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", home);
            Start(changeData);
        }

        /// <summary>Starts the server on the shipped data, changed first by the test if it asks.</summary>
        protected void Start(Action<JObject> changeData)
        {
            // The old server goes first. On the first call there is none.
            server?.Dispose();
            string file = null;
            if (changeData != null)
            {
                // Changes always start from the shipped file, so they never build up across
                // restarts.
                var data = JObject.Parse(File.ReadAllText(FestivalServer.FestivalServer.DefaultDataFile));
                changeData(data);
                File.WriteAllText(file = Path.Combine(home, "festival.json"), data.ToString());
            }
            server = new FestivalServer.FestivalServer(file).UseAsProxy();
        }

        /// <summary>Sets the locale, as a device set to it would have it, until the test ends.</summary>
        protected static void Locale(string name) => CultureInfo.DefaultThreadCurrentCulture = CultureInfo.CurrentCulture = new CultureInfo(name);

        /// <summary>Moves the given events' dates to today.</summary>
        protected static Action<JObject> Today(params int[] ids) => data =>
        {
            foreach (var e in data["events"].Where(e => ids.Contains((int)e["id"])))
                e["dates"] = new JArray(new JObject(new JProperty("startTime", DateTime.Today.AddHours(10)), new JProperty("endTime", DateTime.Today.AddHours(18))));
        };

        public virtual void Dispose()
        {
            server.Dispose();
            // The server is disposed before its data folder is deleted.
            Directory.Delete(home, true);
            CultureInfo.CurrentCulture = culture;
            CultureInfo.DefaultThreadCurrentCulture = threadCulture;
        }
    }
}
