/*
 * Wraps a Java billing class through an AndroidJavaObject that is created in the constructor.
 * SetAppId and Init forward to Java methods by name. Sync, Consume and Buy have no body here.
 */
using UnityEngine;
using IAP;


using LitJson;

namespace IAP
{
    public class cIAPNativeOlleh : cIAPNativeBase
    {
        private const string CLASS_NAME = "com.alrivex.tplay.ol.ETM.BillingManager";
        private AndroidJavaObject AndroidObject;

        public cIAPNativeOlleh()
        {
            AndroidObject = new AndroidJavaObject (CLASS_NAME);
        }

        public void SetAppId(string appid)
        {
            AndroidObject.Call("SetAid", appid);
        }

        override public void Init(string gameObjectName, string[] product)
        {
            // Only product[0] is forwarded. An empty array throws IndexOutOfRangeException.
            AndroidObject.Call("Init", gameObjectName, product[0]);
        }

        override public void Sync()
        {
        }
        
        override public void Consume(string productID)
        {
        }
        
        override public void Buy(string productID)
        {
        }
    }
}
