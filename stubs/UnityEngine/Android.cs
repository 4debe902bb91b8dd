// Stand-in for Unity's Android Java bridge (AndroidJavaClass, AndroidJavaObject) as the game's billing activity answers it: init answers OK, every purchase comes back unpaid (result 6); nothing here ever completes a purchase.
namespace UnityEngine
{
    public class AndroidJavaObject
    {
        readonly string className;

        internal AndroidJavaObject(string className) => this.className = className;

        // Answers go, as the billing bridge's do, by SendMessage to the object named "nsGoogleIABManager".
        public void Call(string methodName, params object[] args)
        {
            switch (methodName)
            {
                case "InAppInit_U":
                    Answer("InAppInitResult_J", "OK");
                    break;
                case "InAppBuyItem_U":
                    Answer("InAppBuyItemResult_J", "{\"Result\":6}");
                    break;
            }
        }

        static void Answer(string method, string result)
        {
            GameObject manager = GameObject.Find("nsGoogleIABManager");
            if (manager == null)
            {
                Debug.LogWarning("billing: no nsGoogleIABManager to answer " + method);
                return;
            }
            manager.SendMessage(method, result);
        }

        public T GetStatic<T>(string fieldName)
        {
            if (className == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity" && typeof(T) == typeof(AndroidJavaObject))
            {
                return (T)(object)new AndroidJavaObject("com.unity3d.player.UnityPlayerActivity");
            }
            return default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }
}
