/*
 * Shows the boss raid button as closed, ready or playing, with a countdown in the ready and
 * playing phases. Start reuses the cached BossRaid.raidInfo when its status is ready or playing.
 * Otherwise it greys the button and loads fresh info through BossRaidInfoLoader, whose reply is
 * handled in ResultBossRaidInfo. OnGUI reloads when a countdown passes zero. OnClick checks
 * loading, hero level and raid status before sending methodName to the village.
 */
using UnityEngine;

public class VilliageBossRaidBtn : MonoBehaviour
{
    public Villiage main;
    public string methodName;

    public GameObject goClosed;
    public GameObject goReady;
    public GameObject goPlaying;

    public UISprite imgBg;

    public UILabel txtTimeReady;
    public UILabel txtTimePlaying;

    Color _colorDis = new Color(0.5f, 0.5f, 0.5f);

    BossRaidInfoLoader loader = new BossRaidInfoLoader();
    bool _nowLoading = true;

    void Start()
    {
        LoadRaidInfo(false);
    }

    /// <summary>
    /// When cource is true, the info is reloaded from the network even if the cached status is
    /// ready or playing. All three state objects are hidden first, so only the one chosen by
    /// OnLoadComplete or BossRaidServerClosed shows.
    /// </summary>
    void LoadRaidInfo(bool cource)
    {
        goReady.SetActive(false);
        goPlaying.SetActive(false);
        goClosed.SetActive(false);

        if (BossRaid.raidInfo != null)
        {
            if (BossRaid.raidInfo.status == BossRaid.STATUS_READY || BossRaid.raidInfo.status == BossRaid.STATUS_PLAYING)
            {
                if (!cource)
                {
                    OnLoadComplete();
                    _nowLoading = false;
                    return;
                }
            }
        }

        imgBg.color = _colorDis;

        // _nowLoading stays true until ResultBossRaidInfo runs. While it is set, OnGUI shows no
        // countdown and OnClick only shows a loading popup.
        _nowLoading = true;

        loader.onCompleteLoad = OnLoadComplete;
        loader.onBossRaidServerClosed = BossRaidServerClosed;
        loader.Load(gameObject, false);
    }

    void BossRaidServerClosed()
    {
        goClosed.SetActive(true);
    }

    void ResultBossRaidInfo(Result res)
    {
        loader.ReadJsonData(res);
        _nowLoading = false;
    }

    void OnLoadComplete()
    {
        if (BossRaid.raidInfo.status == BossRaid.STATUS_END || BossRaid.raidInfo.status == BossRaid.STATUS_END_SOON)
        {
            imgBg.color = Color.white;
        }
        else if (BossRaid.raidInfo.status == BossRaid.STATUS_READY)
        {
            goReady.SetActive(true);
        }
        else if (BossRaid.raidInfo.status == BossRaid.STATUS_PLAYING)
        {
            goPlaying.SetActive(true);
            imgBg.color = Color.white;
            ESoundManager.Instance.Play("event_18");
        }
        else if (BossRaid.raidInfo.status == BossRaid.STATUS_NODATA)
        {
            imgBg.color = _colorDis;
        }
    }

    void OnGUI()
    {
        if (_nowLoading || BossRaid.raidInfo == null) return;

        if (BossRaid.raidInfo.status == BossRaid.STATUS_READY)
        {
            // Seconds until the raid starts, from Unix times; e.g. startDt 1000 and now 940 gives
            // 60.
            int timeLeft = BossRaid.raidInfo.startDt - GameInfo.Instance.GetCurrentUnixTime();

            // Once the countdown passes zero, the cached status is out of date, so a forced reload
            // fetches the new state.
            if (timeLeft < 0)
            {
                timeLeft = 0;
                LoadRaidInfo(true);  // 예약상태 레이드 종료 누락 되었을때 복구용 로직
            }
            else
            {
                txtTimeReady.text = UIUtil.GetTimeStringMiddle(timeLeft);
            }

        }
        else if (BossRaid.raidInfo.status == BossRaid.STATUS_PLAYING)
        {
            int timeLeft = BossRaid.raidInfo.endDt - GameInfo.Instance.GetCurrentUnixTime();

            if (timeLeft < 0)
            {
                timeLeft = 0;
                LoadRaidInfo(true); // 진행상태 레이드 종료 누락 되었을때 복구용 로직
            }
            else
            {
                txtTimePlaying.text = UIUtil.GetTimeStringMiddle(timeLeft);
            }
        }
        else
        {
            return;
        }
    }

    void OnClick()
    {
        if (this._nowLoading)
        {
            Popup.Show(DataString.Get("BOSSRAID_NOW_LOADING"));
            return;
        }

        // Entry needs at least one hero at level 10 or higher; the popup puts 10 into the
        // message's level placeholder.
        if (GameInfo.Instance.mUserInfo.GetHighestHeroLevel() < 10)
        {
            Popup.Show(DataString.Get("BOSSRAID_LOW_LV", "<>LV<>", 10), Popup.Type.OK);
            return;
        }

        if (BossRaid.raidInfo.status == BossRaid.STATUS_NODATA)
        {
            Popup.Show(DataString.Get("BOSSRAID_END_TIME"));
            return;
        }

        if (BossRaid.raidInfo.status == BossRaid.STATUS_READY)
        {
            Popup.Show(DataString.Get("BOSSRAID_IN_READY"));
            return;
        }

        main.gameObject.SendMessage(methodName);
    }
}
