// Stand-in for the game's Android billing plugin, the Java class com.soltato.ec.en.androidgp.BillingManager that
// cIAPNativeTstore calls through AndroidJavaObject: there is no store and no payment here, so every purchase it is
// asked for ends as one the player cancelled: on a later frame the listener object named in the call gets
// InitCallback with {"Result":1} (the store's "user cancelled"), and the game's own failure path runs.
using UnityEngine;

namespace com.soltato.ec.en.androidgp
{
    public static class BillingManager
    {
        const int USER_CANCELED = 1;

        public static void Init(string listener, string product)
        {
            Sdk.SdkCallbacks.Later(() =>
            {
                GameObject go = GameObject.Find(listener);
                if (go != null) go.SendMessage("InitCallback", "{\"Result\":" + USER_CANCELED + "}");
            });
        }
    }
}
