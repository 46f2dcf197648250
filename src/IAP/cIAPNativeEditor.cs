/*
 * Fakes store billing outside a device. Init, Consume and Buy each start a coroutine on
 * IABManager.Instance that waits one second. The coroutine then builds a small JSON object with
 * LitJson and sends it to the named callback through SendMessage. Sync hands off to
 * IABManager.Instance.Sync. The product arguments do not change any reply.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

namespace IAP
{
    public class cIAPNativeEditor : cIAPNativeBase
    {
        public cIAPNativeEditor()
        {
        }

        override public void Init(string gameObjectName, string[] prodcuts)
        {
            // The coroutine runs on IABManager.Instance, so that object must stay active for the
            // reply to arrive.
            IABManager.Instance.StartCoroutine(init(gameObjectName, prodcuts));
        }

        IEnumerator init(string gameObjectName, string[] prodcuts)
        {
            yield return new WaitForSeconds(1f);

            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();

            writer.WritePropertyName("Result");
            writer.Write(0);

            writer.WriteObjectEnd();
            // The payload is {"Result":0}, and SendMessage calls InitCallback on the IABManager
            // object with that string.
            IABManager.Instance.SendMessage("InitCallback", sb.ToString());
        }

        override public void Sync()
        {
            IABManager.Instance.Sync();
        }

        /// <summary>
        /// Builds {"Result":0,"Products":[],"Purchase":[]}, which reports success with no products
        /// and no purchases.
        /// </summary>
        IEnumerator sync()
        {
            yield return new WaitForSeconds(1f);

            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();

            writer.WritePropertyName("Result");
            writer.Write(0);
            writer.WritePropertyName("Products");
            writer.WriteArrayStart();
            writer.WriteArrayEnd();
            writer.WritePropertyName("Purchase");
            writer.WriteArrayStart();
            writer.WriteArrayEnd();

            writer.WriteObjectEnd();
            IABManager.Instance.SendMessage("SyncCallback", sb.ToString());
        }
        /// <summary>
        /// productID is not passed to the coroutine, so every call gets the same reply.
        /// </summary>
        override public void Consume(string productID)
        {
            IABManager.Instance.StartCoroutine(consume());
        }

        IEnumerator consume()
        {
            yield return new WaitForSeconds(1f);

            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();

            writer.WritePropertyName("Result");
            writer.Write(0);

            writer.WriteObjectEnd();
            IABManager.Instance.SendMessage("ConsumeCallback", sb.ToString());
        }

        /// <summary>
        /// As with Consume, the reply is {"Result":0} whatever productID is given.
        /// </summary>
        override public void Buy(string productID)
        {
            IABManager.Instance.StartCoroutine(buy());
        }

        IEnumerator buy()
        {
            yield return new WaitForSeconds(1f);

            StringBuilder sb = new StringBuilder();
            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();

            writer.WritePropertyName("Result");
            writer.Write(0);

            writer.WriteObjectEnd();
            IABManager.Instance.SendMessage("BuyCallback", sb.ToString());
        }
    }
}
