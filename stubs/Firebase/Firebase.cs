// Stands in for the Firebase SDK (namespaces Firebase and Firebase.Analytics). src/Solrelio/GameLoggic.cs only
// imports them; the project's own Tack.GoogleFirebase.AnalyticsWrapper.sendEvent calls
// FirebaseAnalytics.LogEvent(string, params Parameter[]). Nothing is sent anywhere: each event is printed as
// "[analytics] name {param=value, ...}".
using System;
using System.Globalization;
using System.Linq;

namespace Firebase
{
    /// <summary>Placeholder so the namespace exists (imported by src, no member used).</summary>
    public sealed class FirebaseApp
    {
        FirebaseApp() { }
    }
}

namespace Firebase.Analytics
{
    /// <summary>A named event parameter with a string or integer value.</summary>
    public class Parameter
    {
        public string Name { get; }
        public object Value { get; }

        public Parameter(string parameterName, string parameterValue) { Name = parameterName; Value = parameterValue; }
        public Parameter(string parameterName, long parameterValue) { Name = parameterName; Value = parameterValue; }

        public override string ToString() =>
            Name + "=" + (Value is IFormattable f ? f.ToString(null, CultureInfo.InvariantCulture) : Value?.ToString() ?? "");
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name, params Parameter[] parameters)
        {
            string line = (name ?? "") + " {" + string.Join(", ", (parameters ?? Array.Empty<Parameter>()).Select(p => p?.ToString())) + "}";
            Console.Out.WriteLine("[analytics] " + line);
        }
    }
}
