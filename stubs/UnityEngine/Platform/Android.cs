// Stand-in for the Unity engine's Android bridge (AndroidJavaClass/AndroidJavaObject): a device that records calls (host stand-in, not the engine).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        // Host-side: every call made, in order; startActivity adds the intent it started.
        public static readonly List<string> calls = new List<string>();
        static readonly Dictionary<string, AndroidJavaObject> statics = new Dictionary<string, AndroidJavaObject>();

        readonly string className;
        string action;
        string type;
        readonly List<KeyValuePair<string, object>> extras = new List<KeyValuePair<string, object>>();

        static AndroidJavaObject()
        {
            EngineHost.Resetting += () =>
            {
                calls.Clear();
                statics.Clear();
            };
        }

        public AndroidJavaObject(string className)
        {
            this.className = className;
        }

        void Record(string method, object[] args)
        {
            calls.Add(className + "." + method + "(" + string.Join(", ", Array.ConvertAll(args, a => Convert.ToString(a))) + ")");
        }

        public void Call(string methodName, params object[] args)
        {
            Record(methodName, args);
            // Only startActivity does more than record the call, and it just logs the intent,
            // whereas Unity would run the Java method.
            if (methodName == "startActivity")
            {
                string line = "startActivity: " + ((AndroidJavaObject)args[0]).Describe();
                calls.Add(line);
                Console.WriteLine(line);
            }
        }

        // Intent builder calls change the intent and return it.
        public T Call<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (methodName == "setAction")
            {
                action = (string)args[0];
            }
            else if (methodName == "setType")
            {
                type = (string)args[0];
            }
            else if (methodName == "putExtra")
            {
                extras.Add(new KeyValuePair<string, object>((string)args[0], args[1]));
            }
            else
            {
                // Any other method returns default(T), unlike Unity, which returns the Java
                // method's result.
                return default(T);
            }
            return (T)(object)this;
        }

        // Intent constants follow Android's naming: ACTION_SEND is "android.intent.action.SEND".
        public T GetStatic<T>(string fieldName)
        {
            Record(fieldName, new object[0]);
            if (typeof(T) == typeof(string))
            {
                int cut = fieldName.IndexOf('_');
                return (T)(object)(cut < 0 ? fieldName : "android.intent." + fieldName.Substring(0, cut).ToLowerInvariant() + "." + fieldName.Substring(cut + 1));
            }
            // Non-string statics are placeholder objects cached by class and field name, unlike
            // Unity, which returns the Java field's value.
            AndroidJavaObject value;
            if (!statics.TryGetValue(className + "." + fieldName, out value))
            {
                statics[className + "." + fieldName] = value = new AndroidJavaObject(className + "." + fieldName);
            }
            return (T)(object)value;
        }

        // createChooser wraps the intent in a chooser intent with that title.
        public T CallStatic<T>(string methodName, params object[] args)
        {
            Record(methodName, args);
            if (methodName != "createChooser")
            {
                // Only createChooser is imitated; any other static call returns default(T).
                return default(T);
            }
            AndroidJavaObject chooser = new AndroidJavaObject("android.content.Intent");
            chooser.action = "android.intent.action.CHOOSER";
            chooser.extras.Add(new KeyValuePair<string, object>("android.intent.extra.INTENT", args[0]));
            chooser.extras.Add(new KeyValuePair<string, object>("android.intent.extra.TITLE", args[1]));
            return (T)(object)chooser;
        }

        string Describe()
        {
            StringBuilder sb = new StringBuilder("action=" + action + (type != null ? " type=" + type : ""));
            foreach (KeyValuePair<string, object> extra in extras)
            {
                AndroidJavaObject inner = extra.Value as AndroidJavaObject;
                sb.Append(" [" + extra.Key + "=" + (inner != null ? "{" + inner.Describe() + "}" : Convert.ToString(extra.Value)) + "]");
            }
            return sb.ToString();
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
        }
    }
}
