/*
 * Sets DataTIP.tips through GameData.AddStringFormat with "tip" and "{0}_{1}"; no asset is read
 * and CompleteLoad is not called.
 */
using UnityEngine;


public class DBReaderTIP : DBReader<DataTIP>
{
    public const int MaxTipCount = 19;

    public DBReaderTIP(DataTIP data) : base(data) { }

    public override bool Read(ABManager.AssetLoader loader)
    {
        DataTIP.tips = GameData.AddStringFormat("tip", "{0}_{1}");

        return true;
    }
}
