// Stand-in for the FiveRocks (Tapjoy) analytics and placement SDK (namespace FiveRocksUnity).
// No placement service is here: no placement has content, so nothing is shown and no click comes.
using System;
using UnityEngine;

namespace FiveRocksUnity
{
    /// <summary>Receives what a placement's content asks of the game.</summary>
    public interface FiveRocksActionRequestHandler
    {
        void OnPurchaseRequest(string campaignId, string productId);
        void OnRewardRequest(string id, string name, int quantity, string token);
    }

    /// <summary>A purchase or reward request carried by a placement's content.</summary>
    public class FiveRocksActionRequest
    {
        public enum Type { Purchase, Reward }

        public Type type;
        public string campaignId;
        public string productId;
        public string id;
        public string name;
        public int quantity;
        public string token;

        /// <summary>Hands the request to the handler method for its type.</summary>
        public void DispatchTo(FiveRocksActionRequestHandler handler)
        {
            if (handler == null) return;
            if (type == Type.Purchase) handler.OnPurchaseRequest(campaignId, productId);
            else handler.OnRewardRequest(id, name, quantity, token);
        }
    }

    public static class FiveRocks
    {
        /// <summary>Raised when the player taps a placement's content (placement name, its request or null).</summary>
        public static event Action<string, FiveRocksActionRequest> OnPlacementContentClick;

        /// <summary>No content is ever downloaded here.</summary>
        public static bool HasPlacementContent(string placement)
        {
            return false;
        }

        public static void ShowPlacementContent(string placement)
        {
            Debug.Log("FiveRocks.ShowPlacementContent " + placement + ": no content");
        }
    }
}
