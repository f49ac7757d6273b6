// Stand-in for the engine's bridge to Android's Java classes. There is no Android here: each call
// is written to the log, and the intent handed to startActivity is kept so that a share can be seen.
using System.Linq;

namespace UnityEngine
{
    public class AndroidJavaObject
    {
        /// <summary>
        /// The last intent handed to startActivity.
        /// </summary>
        public static AndroidJavaObject startedActivity;

        protected string description;

        public AndroidJavaObject(string className, params object[] args)
        {
            description = className + Arguments(args);
        }

        static string Arguments(object[] args) => "(" + string.Join(", ", args.Select(a => a?.ToString())) + ")";

        public override string ToString() => description;

        public T Call<T>(string methodName, params object[] args)
        {
            Call(methodName, args);
            return Result<T>(description);
        }

        public void Call(string methodName, params object[] args)
        {
            Debug.Log("Android: " + description + "." + methodName + Arguments(args));
            description += "." + methodName + Arguments(args);
            if (methodName == "startActivity")
            {
                startedActivity = (AndroidJavaObject)args[0];
            }
        }

        public T CallStatic<T>(string methodName, params object[] args) => Result<T>(description + "." + methodName + Arguments(args));

        public T GetStatic<T>(string fieldName) => Result<T>(description + "." + fieldName);

        static T Result<T>(string value)
        {
            return (T)(typeof(T) == typeof(string) ? value : (object)new AndroidJavaObject(value) { description = value });
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className)
        {
            description = className;
        }
    }
}
