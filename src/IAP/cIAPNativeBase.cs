namespace IAP
{
    /// <summary>
    /// A store's in-app billing bridge: each call answers later through IABManager's callbacks
    /// (InitCallback, BuyCallback, ConsumeCallback, SyncCallback).
    /// </summary>
    public abstract class cIAPNativeBase
    {
        public abstract void Init(string gameObjectName, string[] products);

        public abstract void Buy(string productID);

        public abstract void Consume(string productID);

        public abstract void Sync();
    }
}
