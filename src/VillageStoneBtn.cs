/*
 * Shows the player's stone entries and counts them down. On start it places the button, then asks
 * the server (command 9050) for the join count, the cap and the recharge seconds. Update ticks the
 * recharge timer each frame and adds one entry each time it runs out, until the cap is reached.
 * GoStone plays an animation and a spark, then either enters stone mode through the village or
 * shows a popup when no entries remain.
 */
using UnityEngine;
using System.Collections;
using LitJson;
public class VillageStoneBtn : MonoBehaviour
{

    public Villiage village;
    private int joinCount;
    private int maxCount;
    private float chargeTime;

    public UILabel timeLabel;
    public UILabel joinLabel;

    public ETweenBox aniBox;

    public ParticleSystem spark;
    public ParticleSystem dust;

    bool isClick = false;

    public TweenPosition tp;
    public GameObject stoneBtn;
    void Start()
    {
        SetStoneButtonPosition();

        LoadStoneState();
    }

    private void LoadStoneState()
    {
        JsonWriter writer = NetUtil.GetDefaultJsonWriter(9050);
        writer.WriteObjectEnd();
        Connector.Instance.Query(
            writer.ToString(),
            this.gameObject,
            "ResultStoneStatus",
            "ShowMessageRetry",
            true);
    }

    void ResultStoneStatus(Result res)
    {
        joinCount = (int)res.output["data"]["join_count"];
        maxCount = (int)res.output["data"]["max_count"];
        // recharge_dt is counted down as seconds; 0 means no recharge is pending, so the label is
        // hidden and Update does nothing.
        int nextChargeTime = (int)res.output["data"]["recharge_dt"];
        this.chargeTime = nextChargeTime;

        joinLabel.text = joinCount + " / " + maxCount;

        if (this.chargeTime == 0)
        {
            timeLabel.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if (chargeTime == 0)
        {
            return;
        }

        this.chargeTime -= Time.deltaTime;
        // Truncated whole seconds for display; e.g. 125.7 becomes 125, shown as 02:05.
        int charge = (int)chargeTime;

        if (chargeTime <= 0)
        {
            if (joinCount < maxCount)
            {
                joinCount++;
                joinLabel.text = joinCount + " / " + maxCount;
                // Each recharge restarts the timer at 3600 seconds, which displays as 60:00.
                chargeTime = 3600;
                this.timeLabel.text = (charge / 60).ToString("00") + ":" + (charge % 60).ToString("00");
            }
            else
            {
                chargeTime = 0;
                this.timeLabel.gameObject.SetActive(false);
            }
        }
        else
        {
            this.timeLabel.text = (charge / 60).ToString("00") + ":" + (charge % 60).ToString("00");
        }
    }

    void GoStone()
    {
        // isClick blocks repeat taps while GoBattle runs and is cleared only at its end.
        if (!isClick)
        {
            isClick = true;
            aniBox.Run();
            StartCoroutine(GoBattle());
        }
    }

    IEnumerator GoBattle()
    {
        yield return new WaitForSeconds(0.4f);
        spark.Play();
        ESoundManager.Instance.Play("spark");
        yield return new WaitForSeconds(0.2f);

        if (joinCount <= 0)
        {
            Popup.Show(DataString.Get("DONT_JOIN_STONE"));
        }
        else
        {
            village.GoStone();
        }

        isClick = false;
    }


    public void EndFallStone(UITweener tween)
    {
        dust.Play();
    }

    /// <summary>
    /// Sets the stone button position.
    /// </summary>
    void SetStoneButtonPosition () {
        // The slide-in tween plays only while GameInfo's flag is unset; after that the button goes
        // straight to its final position.
        if (!GameInfo.Instance.stoneBtnMove)
        {
            tp.enabled = true;
            GameInfo.Instance.stoneBtnMove = true;
        }
        else {
            // 이동 애니메이션 출력이 끝나면 위치 변경
            stoneBtn.transform.localPosition = new Vector3(-755.8199f, -261.6544f,0.0f);
        }

    }
}
