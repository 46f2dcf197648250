/*
 * Keeps the battle clock, the per-wave time and a stage skill countdown, and sets Time.timeScale
 * for speed, slow motion and pauses. Update advances the counters only while neither the chapter
 * hold nor the network hold is active. The chapter hold starts active, so counting begins only
 * after ResumeTimeCountByChapter. StartTime reads BattleMain's completion type: types 1 and 2
 * count down from the completion value, and any other type counts up from zero. While running,
 * OnGUI redraws the digit sprites and the skill countdown label.
 */
using UnityEngine;
using System.Collections;
namespace ZALLEREX
{
    public class BattleTime : MonoBehaviour
    {
        public enum State
        {
            STOP = 0,
            RUNNING = 1,
            PAUSE = 2,
        }

        private SecFloat _stage_skill_startTime;
        private float stage_skill_startTime
        {
            get { return _stage_skill_startTime; }
            set { _stage_skill_startTime = value; }
        }
        /// <summary>
        /// A value of -1 turns off the stage skill countdown in both Update and IsStageSkill.
        /// </summary>
        private SecFloat _stageAdditiveLimit;
        public float stageAdditiveLimit
        {
            get { return _stageAdditiveLimit; }
            protected set { _stageAdditiveLimit = value; }
        }
        public UILabel additive_Time;
        public UISprite additive_Icon;
        private SecFloat _stageAdditiveTime;
        public float stageAdditiveTime
        {
            get { return _stageAdditiveTime; }
            protected set { _stageAdditiveTime = value; }
        }

        private SecFloat _waveTime;
        public float waveTime
        {
            get { return _waveTime; }
            protected set { _waveTime = value; }
        }

        /// <summary>
        /// The start time is copied into the countdown only when StartTime runs.
        /// </summary>
        public void SetAdditiveTimeLimit(float startTime, float limit, string iconName)
        {
            Debug.Log("SetAdditiveTimeLimit!!!" + limit);
            stage_skill_startTime = startTime;
            stageAdditiveLimit = limit;
            FaceLoader.Instance.SetIcon( additive_Icon, iconName );
            additive_Icon.spriteName = iconName;
        }

        /// <summary>
        /// True when the countdown is enabled and its remaining time truncates to 0 or below; for
        /// example, 0.7 truncates to 0 and returns true.
        /// </summary>
        public bool IsStageSkill()
        {
            if (stageAdditiveLimit == -1)
            {
                return false;
            }
            if ((int)stageAdditiveTime <= 0)
            {
                return true;
            }
            return false;
        }
        void DrawAdditiveTime(float time)
        {
            additive_Time.text = ((int)time).ToString();
        }

        private SecFloat _time; 	//각각의 웨이브마다 돌기 시작하기 때문에, 중간에 reset하는 시점이 나온다.
        public float time
        {
            get { return _time; }
            protected set { _time = value; }
        }

        [SerializeField]
        public UISprite[] nos = new UISprite[6];

        /// <summary>
        /// A new speed reaches the engine time scale at once only while running. Otherwise it is
        /// applied by the next StartTime, ResumeTime or OffSlow.
        /// </summary>
        private SecFloat _speed;
        public float speed
        {
            get { return _speed; }
            set
            {
                _speed = value;
                if (state == State.RUNNING)
                {
                    Time.timeScale = _speed;
                }
            }
        }

        private State _state;
        public State state
        {
            get { return _state; }
        }

        private bool _isBossRaid;
        /// <summary>
        /// Two independent holds on counting; Update advances the counters only while both are
        /// true.
        /// </summary>
        private bool _checkTimeCountByNet = true;
        private bool _checkTimeCountByChapter = false;
        public UISprite comma1;
        public UISprite comma2;
        private int completeType;
        /// <summary>
        /// Nesting depth of pause calls; ResumeTime restores running only when it drops to 0.
        /// </summary>
        private int pauseCnt;
        private float lastCheckTime;

        public BattleMain main;

        public const string NO_NAME = "battle_info_count";
        /// <summary>
        /// Unix time after which OnGUI reloads server time; each reload pushes it 600 seconds
        /// ahead.
        /// </summary>
        private int serverTimeLastDt = 0;

        void Awake()
        {
            serverTimeLastDt = GameInfo.Instance.GetCurrentUnixTime() + 600;
            _speed = 1.0f;
            time = 0f;
            stageAdditiveTime = 0f;
            waveTime = 0f;
            SetTime(time);

            if (GlobalPlacement.Instance().isBossRaid)
                _isBossRaid = true;
            else
                _isBossRaid = false;
        }


        /// <summary>
        /// Uses scaled delta time, so a time scale of 0 from PauseTime also freezes the counters.
        /// The skill countdown only decrements while positive, so it stops at or just below 0.
        /// </summary>
        void Update()
        {
            if (!_checkTimeCountByChapter || !_checkTimeCountByNet)
            {
                return;
            }
            waveTime += Time.deltaTime;
            if (stageAdditiveLimit != -1 && stageAdditiveTime > 0)
            {
                stageAdditiveTime -= Time.deltaTime;
            }
            if (completeType == 1 || completeType == 2)
            {
                time -= Time.deltaTime;
            }
            else
            {
                time += Time.deltaTime;
            }
        }
        public void PauseTimeCountByChapter()
        {
            _checkTimeCountByChapter = false;
        }
        public void ResumeTimeCountByChapter()
        {
            _checkTimeCountByChapter = true;
        }
        public void PauseTimeCountByNet()
        {
            _checkTimeCountByNet = false;
        }
        public void ResumeTimeCountByNet()
        {
            _checkTimeCountByNet = true;
        }

        public void OnSlow(float val)
        {
            if (state == State.RUNNING)
            {
                Time.timeScale = val;
            }
        }
        /// <summary>
        /// Restores the stored speed, through a coroutine that first waits delay seconds when delay
        /// is positive.
        /// </summary>
        public void OffSlow(float delay)
        {
            if (delay > 0)
            {
                StartCoroutine(OffSlowDelay(delay));
            }
            else
            {
                Time.timeScale = speed;
            }

        }
        private IEnumerator OffSlowDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            Time.timeScale = speed;
        }
        /// <summary>
        /// Example: completion type 1 with value 90 starts the clock at 90 and Update counts it
        /// down; type 0 starts at 0 and counts up.
        /// </summary>
        public void StartTime()
        {
            waveTime = 0;
            stageAdditiveTime = stage_skill_startTime;
            completeType = main._completeType;
            if (main._completeType == 1 || main._completeType == 2)
            {
                time = main._completeValue;
            }
            else
            {
                time = 0;
            }
            _state = State.RUNNING;
            Time.timeScale = speed;
        }


        public void ResetAdditiveTime()
        {
            stageAdditiveTime = stageAdditiveLimit;
        }

        public void ResetWaveTime()
        {
            waveTime = 0;
        }

        /// <summary>
        /// Returns false when not paused. Two PauseTime calls need two ResumeTime calls before the
        /// time scale is restored; the counter is clamped at 0.
        /// </summary>
        public bool ResumeTime()
        {
            if (_state != State.PAUSE)
                return false;
            pauseCnt--;
            if (pauseCnt <= 0)
            {
                pauseCnt = 0;
                _state = State.RUNNING;
                Time.timeScale = speed;
            }
            return true;
        }

        public void PauseTime()
        {
            _state = State.PAUSE;
            Time.timeScale = 0.0f;
            pauseCnt++;
        }

        public void StopTime()
        {
            _state = State.STOP;
        }

        /// <summary>
        /// Marks the clock paused and raises the pause count without touching the time scale, so
        /// the game keeps moving. ResumeTime still sets the scale back to speed.
        /// </summary>
        public void PauseTimeIgnoreTimeScale()
        {
            _state = State.PAUSE;
            pauseCnt++;
        }

        public void ResetSpeed()
        {
            Time.timeScale = 1.0f;
        }

        void OnGUI()
        {
            if (serverTimeLastDt < GameInfo.Instance.GetCurrentUnixTime()) {
                GameInfo.Instance.loadServerTime();
                serverTimeLastDt = GameInfo.Instance.GetCurrentUnixTime() + 600;
            }            

            if (_state != State.RUNNING)
            {
                return;
            }
            // In boss raids, raid data is requested whenever the clock has moved more than 10
            // seconds past the last request.
            if (_isBossRaid)
            {
                if (time > lastCheckTime + 10)
                {
                    lastCheckTime = time;
                    main.GetRaidData();
                }
            }
            SetTime(time);
            DrawAdditiveTime(stageAdditiveTime);
        }
        /// <summary>
        /// Splits the clock into minutes, seconds and hundredths across six digit sprites. Example:
        /// 125.37 seconds gives 12537, then minutes 2 (0, 2), seconds 125 % 60 = 5 (0, 5) and
        /// hundredths 37 (3, 7).
        /// </summary>
        void SetTime(float time)
        {
            if (_isBossRaid)
                return;


            int time_int = (int)(time * 100);

            int time9 = (int)(time_int / 6000);
            nos[0].spriteName = NO_NAME + (time9 / 10);
            nos[1].spriteName = NO_NAME + (time9 % 10);

            int time8 = (int)((time_int / 100) % 60);
            nos[2].spriteName = NO_NAME + (time8 / 10);
            nos[3].spriteName = NO_NAME + (time8 % 10);
            int time7 = (int)(time_int % 100);
            nos[4].spriteName = NO_NAME + (time7 / 10);
            nos[5].spriteName = NO_NAME + (time7 % 10);

            //fix position
            foreach (UISprite varSprite in nos)
            {
                varSprite.MakePixelPerfect();
            }

            // The red color is applied only once per instance, and a limit of 0 never triggers it.
            if (isOverTime == false && main._reward.limitTime != 0 && main._reward.limitTime < time)
            {
                isOverTime = true;
                foreach (UISprite varSprite in nos)
                {
                    varSprite.color = Color.red;
                }
                comma1.color = Color.red;
                comma2.color = Color.red;
            }
        }
        private bool isBerserk = false;
        private bool isOverTime = false;
    }

}
