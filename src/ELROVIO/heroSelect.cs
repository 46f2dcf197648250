/*
 * Runs the hero selection scene: a dragged strip of hero illustrations, one per game-data hero,
 * with page marks, stat rows, skill icons and buy or upgrade buttons. Start builds the textures
 * and marks, and MakeHeros pairs each game-data hero with the user's owned HeroInfo or an unowned
 * placeholder, then scrolls to the selected hero. SetHero is where _selectHeroIndex changes and
 * all panels refresh. Skill loading, buying and changing the selected hero go through server
 * queries with the screen locked. The same _selectHeroIndex indexes textures, points and _heros,
 * so their orders must match.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 영웅 목록을 보여주고 선택할수 있음
/// 되돌아갈때 새로 선택된 영웅을 반영함
/// </summary>
namespace ELROVIO
{
    public class HeroSelect : SceneManager
    {

        //------------------------------------------------
        public SceneSkillSet sceneSkillSet;
        public SceneLeaderSkillSet sceneLeaderSkillSet;
        public SceneHeroItem sceneItem;

        public UIDraggablePanel illuDragPanel;
        public UICenterOnChild4ETM illuCenter;
        public UIGrid illuGrid;
        /// <summary>
        /// One entry per game-data hero, allocated in Start and filled by SetHeroTexturePoint in
        /// herolist order.
        /// </summary>
        HeroTexture[] textures;
        UISprite[] points;

        public UIGrid page_mark_Grid;
        public UIAtlas mark_atlas;

        //--------------------------------------------------
        //스킬 박스
        public SkillIcon[] specialSkillIcon = new SkillIcon[3];
        public SkillIcon[] skillIcons = new SkillIcon[5];
        public UISprite skillSetBtn;
        public UISprite specialSkillSetBtn;
        public UISprite btnActive;
        public UISprite btnPassive;
        //-------------------------------------------------
        public GameObject btnHeroBuy;
        public GameObject btnHeroUpgrade;
        //--------------------------------------------------

        public UISprite[] nosHeroBuyCose = new UISprite[3];

        public UISprite btnLeft, btnRight;
        public GameObject btnLimitBreaker;

        /// <summary>
        /// _selectHeroIndex starts at -1 so the first SetHero has no previous page mark to shrink,
        /// and _originHeroNo keeps the selected hero number at entry for GoToViliage to compare
        /// against.
        /// </summary>
        int heroCount;
        private int _selectHeroIndex = -1;
        private int _originHeroNo = -1;
        private bool _isActiveSkillMode = true;


        public GameObject _storyButton;

        UserInfo _userInfo;
        List<HeroInfo> _heros;

        public StatNumber4 statStr, statInt, statDef, statDex, statTp;
        public HeroBaseStat statBase;

        /// <summary>
        /// Order matters here: the arrays must exist before SetHeroTexturePoint fills them, and
        /// MakeHeros inside InitHeroSelect needs the filled textures.
        /// </summary>
        void Start()
        {
            InitScene();
            FadeOutImmediate();

            // heroCount comes from mHeros.array while SetHeroTexturePoint walks herolist; the two
            // must have the same count, or textures[positionIndex] goes out of range.
            heroCount = GameData.Instance.mHeros.array.Count;
            textures = new HeroTexture[heroCount];
            points = new UISprite[heroCount];


            SetHeroTexturePoint(); //영웅 텍스처 설정.
            InitHeroSelect();
            GameInfo.Instance.netShopManager.Add(NetShopManager.HERO_SHOP);
            GameInfo.Instance.netShopManager.Load();

			ChatManager.Instance.Init();
            ATManager.getInstance().Show("heroSelect", this);
        }

        void ShowTutorial()
        {
            TutorialBase.Show("heroSelect");
        }
       
        void InitHeroSelect()
        {
            // Releasing a drag selects whichever illustration ends up centred, via
            // OnFinishedIlluDrag.
            illuDragPanel.onDragFinished += OnFinishedIlluDrag;

            _userInfo = GameInfo.Instance.mUserInfo;
            MakeHeros();
            FadeIn();

			// Runs after MakeHeros has set _selectHeroIndex through SetHero, so the index is valid
			// here.
			illuCenter.Recenter(textures[_selectHeroIndex].transform,true);

        }
        /// <summary>
        /// Each game-data hero takes the owned HeroInfo with the same heroInfoNo, or else a new
        /// HeroInfo(-1, form) as an unowned placeholder. With three heroes in data and only the
        /// second owned, _heros is [placeholder, owned, placeholder]. Owned heroes missing from
        /// game data are dropped.
        /// </summary>
        void MakeHeros()
        {
            List<HeroInfo> heros = _userInfo.mHeros;
            _heros = new List<HeroInfo>();

            //현재 선택된 영웅에게 포커스
            _originHeroNo = _userInfo.mSelectedHeroNo;

            foreach (KeyValuePair<int, DataFormHero> dataHero in GameData.Instance.mHeros.list)
            {
                bool got = false;

                for (int j = heros.Count, k = 0; k < j; k++)
                {
                    if (heros[k].mForm.heroInfoNo == dataHero.Value.heroInfoNo)
                    {
                        _heros.Add(heros[k]);
                        got = true;
                        break;
                    }
                }
                
                if (!got)
                {
                    _heros.Add(new HeroInfo(-1, dataHero.Value));
                }                
            }
            
            // Binds each hero to the texture with the matching heroInfoNo4Texture. Unowned heroes
            // get the silhouette shader and AllowAlphaScaleFromLocX2, owned ones get the alpha
            // shader and AllowAlphaScaleFromLocX; ResultHeroBuy swaps these after a purchase. Load
            // runs after heroData is set.
            foreach (HeroInfo heroData in _heros)
            {

                foreach (HeroTexture htBase in textures)
                {
                    if (heroData.mForm.heroInfoNo == htBase.heroInfoNo4Texture)
                    {
                        htBase.heroData = heroData;
                        if (htBase.heroData.mHeroNo < 0)
                        {
                            htBase.texture.shader = Shader.Find("Unlit/Transparent Colored (silhouette)");
                            htBase.gameObject.AddComponent<AllowAlphaScaleFromLocX2>();
                        }
                        else
                        {
                            htBase.texture.shader = Shader.Find("Unlit/Transparent Colored + Alpha Image");
                            htBase.gameObject.AddComponent<AllowAlphaScaleFromLocX>();//알파 애니메션 on
                        }
                        htBase.Load();
                        break;
                    }
                }
            }
           

            //선택된 영웅으로 이동
            int toHero = 0;
            // toHero stays 0 when no hero number matches mSelectedHeroNo.
            for (int j = _heros.Count, k = 0; k < j; k++)
            {
                if (_heros[k].mHeroNo == _userInfo.mSelectedHeroNo)
                {
                    toHero = k;
                    break;
                }
            }



            // Shifts the panel left by one cell per index; with a cell width of 550, index 3 moves
            // it by -1650, matching the 550 spacing used in SetHeroTexturePoint.
            illuDragPanel.MoveRelative(new Vector3(-toHero * illuGrid.cellWidth, 0, 0));
            illuGrid.Reposition();
            illuCenter.Recenter();   // CENTER 는 Recenter함수에서 리셋되기 끝 부분으로 감. 첫에 위치한 center로 바로 못감.
            SetHero(toHero);
        }

        /// <summary>
        /// Returns at once for the current index, so forcing a full refresh of the same hero means
        /// first setting _selectHeroIndex to -1, as ResultHeroBuy does. Otherwise it shrinks the
        /// old page mark to 15x15 at half alpha and grows the new one to 26x20 at full alpha.
        /// </summary>
        void SetHero(int heroIndex)
        {
            if (_selectHeroIndex == heroIndex) return;

            if (_selectHeroIndex >= 0)
            {
                TweenScale.Begin(points[_selectHeroIndex].gameObject, 0.5f, new Vector3(15, 15, 1));
                TweenAlpha.Begin(points[_selectHeroIndex].gameObject, 0.5f, 0.5f);

            }
            _selectHeroIndex = heroIndex;
            TweenScale.Begin(points[_selectHeroIndex].gameObject, 0.5f, new Vector3(26, 20, 1));
            TweenAlpha.Begin(points[_selectHeroIndex].gameObject, 0.5f, 1f);
            // The arrows dim at the ends: index 0 dims the left arrow, and the last index dims the
            // right one.
            if (_selectHeroIndex > 0)
            {
                btnLeft.spriteName = "ui_big_arrow_l_up_l2";
            }
            else
            {
                btnLeft.spriteName = "ui_big_arrow_l_dis_l2";
            }

            if (_selectHeroIndex < textures.Length - 1)
            {
                btnRight.spriteName = "ui_big_arrow_r_up_l2";
            }
            else
            {
                btnRight.spriteName = "ui_big_arrow_r_dis_l2";
            }

            HeroInfo data = textures[_selectHeroIndex].heroData;

            // The limit-break button appears only at level 99 and only when the form allows at
            // least one limit break.
            btnLimitBreaker.SetActive(data.mLevel == 99 && data.mForm.limitBreakMaxCnt > 0);


            // Only owned heroes become the user's selected hero. Browsing unowned heroes leaves
            // mSelectedHeroNo at the last owned hero viewed, and that is the number GoToViliage
            // and OnClickHero send.
            if (data.mHeroNo >= 0)
            { // 보유
                _userInfo.mSelectedHeroNo = data.mHeroNo;
                skillSetBtn.spriteName = "ui_hero_btn_set_up";
                specialSkillSetBtn.spriteName = "ui_hero_btn_set_up";
                btnHeroBuy.SetActive(false);
                btnHeroUpgrade.SetActive(true);
            }
            else
            {
                skillSetBtn.spriteName = "ui_hero_btn_set_dis";
                specialSkillSetBtn.spriteName = "ui_hero_btn_set_dis";
                // The buy price comes from MetaData.heroBuySale, keyed by heroInfoNo; OnHeroBuy
                // checks the star balance against the same table.
                UIUtil.SetNumberDeactiveZero(nosHeroBuyCose, MetaData.heroBuySale[data.mForm.heroInfoNo], "global_info_type_");
                btnHeroBuy.SetActive(true);
                btnHeroUpgrade.SetActive(false);
            }

            // A skill list already on the hero is reused. Unowned heroes get one built locally
            // from game data with skill number -1. Owned heroes without skills are fetched by
            // GetheroSkill, whose reply draws the skills later, while SetStat runs right away.
            if (data.mSkills != null)
            {
                SetSkill();

                SetSpecialSkill();
                SetStat();
            }
            else
            {
                if (data.mHeroNo < 0)
                {
                    data.mSkills = new List<SkillInfo>();
                    foreach (DataFormHeroSkill skill in GameData.Instance.mHeroSkills.Gets(data.mHeroInfoNo))
                    {
                        data.mSkills.Add(new SkillInfo(-1, skill.slotNo, skill.skillInfoNo, data.mHeroInfoNo, data.mHeroNo));
                    }
                    SetSkill();
                    SetSpecialSkill();
                }
                else
                {
                    GetheroSkill();
                }
                SetStat();
            }

        }

        
        /// <summary>
        /// Sends mSelectedHeroNo, which SetHero has just set to this owned hero. The screen stays
        /// locked until ResultHeroSkill, and both callbacks are found by name on this object.
        /// </summary>
        void GetheroSkill()
        {
            LitJson.JsonWriter writer = NetUtil.GetDefaultJsonWriter(540);
            writer.WritePropertyName("hero_no");
            writer.Write(_userInfo.mSelectedHeroNo);
            writer.WriteObjectEnd();


            ScreenLock.Instance.Lock();
            Connector.Instance.Query(writer.ToString(), gameObject, "ResultHeroSkill", "ShowMessageRetry", true);
        }

        /// <summary>
        /// Unlocks first, so every return path below leaves the screen usable.
        /// </summary>
        void ResultHeroSkill(Result res)
        {
            ScreenLock.Instance.UnLock();

			Debug.Log(res.data.ToString());

            // For a non-200 status, NetErrorManager handles common errors; any other status shows
            // a popup with the code.
            int status = (int)res.output["status"];

            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status)) return;
                Popup.Show(DataString.Get("NET_ERROR")+" resultHeroSkill  " + status);
                return;
            }
            JsonData skills = res.output["data"]["skills"];
            int count = skills.Count;

            // The skills are written to the hero the user info reports as current, while SetSkill
            // reads _heros[_selectHeroIndex]; these must be the same object for the new skills to
            // show.
            HeroInfo hero = _userInfo.GetCurrentHero();

            hero.mSkills = new List<SkillInfo>(count);
            
            for (int i = 0; i < count; i++)
            {
                // The slot number is the position in the reply, so server order decides slots: the
                // fourth entry gets slot 3.
                hero.mSkills.Add(new SkillInfo((int)skills[i]["hero_skill_no"], i,
                    (int)skills[i]["skill_info_no"],hero.mHeroInfoNo,hero.mHeroNo));
                hero.mSkills[i].mLevel = (int)skills[i]["level"];
            }

            SetSkill();
            SetSpecialSkill();
        }

        public void SetStat()
        {
            HeroInfo hero = _heros[_selectHeroIndex];

            statBase.SetData(hero);
            statStr.SetValue(hero.mStr, hero.mAddStr, hero.mLBStr);
            statInt.SetValue(hero.mInt, hero.mAddInt, hero.mLBInt);
            statDef.SetValue(hero.mDef, hero.mAddDef, hero.mLBDef);
            statDex.SetValue(hero.mDex, hero.mAddDex, hero.mLBDex);
            statTp.SetValue(hero.mSpd, hero.mAddSpd, hero.mLBSpd);
            
            //내부의 함수에서 구분
            InitStroyButton();
        }

        /// <summary>
        /// Fills skillIcons in list order with skills in either the active or the passive slot
        /// range, depending on the mode. isArray counts the filled icons, so more matching skills
        /// than icons would throw IndexOutOfRangeException.
        /// </summary>
        void SetSkill()
        {
            HeroInfo hero = _heros[_selectHeroIndex];

            int isArray = 0;
            foreach (SkillInfo skill in hero.mSkills)
            {
                if (_isActiveSkillMode
                        && skill.mSlot >= (int)SkillInfo.Slot.ACTIVE_0
                        && skill.mSlot <= (int)SkillInfo.Slot.ACTIVE_4)
                {
                    skillIcons[isArray++].SetData(skill);
                }else if (!_isActiveSkillMode
                    && skill.mSlot >= (int)SkillInfo.Slot.PASSIVE_1
                    && skill.mSlot <= (int)SkillInfo.Slot.PASSIVE_5)
                {
                    skillIcons[isArray++].SetData(skill);
                }
            }
        }
        /// <summary>
        /// Special-slot skills fill specialSkillIcon in list order. An icon is marked as mounted
        /// only when its skillInfoNo equals the first specialty; with specialty 7, skill 7 shows at
        /// full brightness and the others are dimmed by SkillIcon.
        /// </summary>
        public void SetSpecialSkill()
        {
            HeroInfo hero = _heros[_selectHeroIndex];

            int indexArray = 0;
            // Requires mSpecialties to hold at least one entry.
            int specialSkillNo = (int)hero.mSpecialties[0];

            foreach (SkillInfo skill in hero.mSkills)
            {

                if (skill.mSlot >= (int)SkillInfo.Slot.SPECIAL_1
                    && skill.mSlot <= (int)SkillInfo.Slot.SPECIAL_3)
                {
                    specialSkillIcon[indexArray].SetData(skill, specialSkillNo == skill.mSkillInfoNo);
                    indexArray++;
                }
            }
        }

        /// <summary>
        /// OK callback of the limit-break popup; only stats need redrawing after a limit break.
        /// </summary>
        void RefreshByLimitBreak()
        {
            SetStat();
        }

        /// <summary>
        /// Also refreshes whichever sub-scene is open. The skill-set scene is checked first, and
        /// the leader scene only when the skill-set scene is inactive.
        /// </summary>
        public void RefreshSkills()
        {
            SetSkill();
            SetSpecialSkill();

            if (sceneSkillSet.gameObject.activeSelf)
            {
                sceneSkillSet.Refresh();

            }else if (sceneLeaderSkillSet.gameObject.activeSelf)
            {
                sceneLeaderSkillSet.Refresh();
            }
        }

        /// <summary>
        /// Each mode button returns early if its mode is already chosen; otherwise it swaps both
        /// button sprites and redraws the icons.
        /// </summary>
        void OnActiveSkill(GameObject go)
        {
            if (_isActiveSkillMode == true)
                return;
            _isActiveSkillMode = true;

            btnActive.spriteName = "ui_base_btn_active_up";
            btnPassive.spriteName = "ui_base_btn_passive_dis";

            SetSkill();
        }

        void OnPassiveSkill(GameObject go)
        {
            if (_isActiveSkillMode == false)
                return;

            btnActive.spriteName = "ui_base_btn_active_dis";
            btnPassive.spriteName = "ui_base_btn_passive_up";
            _isActiveSkillMode = false;

            SetSkill();
        }

        /// <summary>
        /// Reached by SendMessage through SkillIcon's default click function name; empty icons are
        /// ignored.
        /// </summary>
        void OnSkillIconClick(SkillIcon icon)
        {
            if (icon.skill == null) return;
            PopupSkillInfo.Show(icon.skill);
        }
        /// <summary>
        /// Each sub-scene is activated, given the selected hero, and faded in from 0.1 to full
        /// alpha over 0.2 seconds.
        /// </summary>
        void OnSkillSet(GameObject go)
        {
            HeroInfo hero = _heros[_selectHeroIndex];
            
            sceneSkillSet.gameObject.SetActive(true);
            sceneSkillSet.SetData(hero);

            TweenAlpha.Begin(sceneSkillSet.gameObject, 0.2f, 1).from = 0.1f;
        }
        void OnLeaderSkillSet(GameObject go)
        {
            HeroInfo hero = _heros[_selectHeroIndex];

            sceneLeaderSkillSet.gameObject.SetActive(true);
            sceneLeaderSkillSet.SetData(hero);

            TweenAlpha.Begin(sceneLeaderSkillSet.gameObject, 0.2f, 1).from = 0.1f;
        }
        void OnItem(GameObject go)
        {
            sceneItem.gameObject.SetActive(true);

            TweenAlpha.Begin(sceneItem.gameObject, 0.2f, 1).from = 0.1f;
            sceneItem.SetData(_heros[_selectHeroIndex], _selectHeroIndex);
        }
        /// <summary>
        /// Ignores owned heroes; otherwise asks for confirmation with the name and star price, and
        /// OK calls OnHeroBuy.
        /// </summary>
        void HeroBuy(GameObject go)
        {
            HeroInfo data = _heros[_selectHeroIndex];

            if (data.mHeroNo >= 0)
            { // 보유
                return;
            }

            Popup.Show(DataString.Get("HERO_BUY", "<>NAME<>", data.mForm.name,
                            "<>STAR<>", MetaData.heroBuySale[data.mForm.heroInfoNo]), 
                            Popup.Type.OKCANCEL).clickOk = OnHeroBuy;
            
        }
        /// <summary>
        /// The bounds match the arrow sprites set in SetHero. Each arrow recentres on the
        /// neighbouring texture before selecting it.
        /// </summary>
        void OnAllowLeft(GameObject go)
        {
            if (_selectHeroIndex <= 0) return;


            illuCenter.Recenter(textures[_selectHeroIndex - 1].transform,true);
            SetHero(_selectHeroIndex - 1);

        }
        void OnAllowRight(GameObject go)
        {
            if (_selectHeroIndex >= textures.Length - 1) return;

            illuCenter.Recenter(textures[_selectHeroIndex + 1].transform,true);
            SetHero(_selectHeroIndex + 1);
        }
        /// <summary>
        /// Checks the balance before any request; a price of 30 with 20 stars offers the cash shop
        /// instead.
        /// </summary>
        void OnHeroBuy()
        {
            HeroInfo data = _heros[_selectHeroIndex];

            if (GameInfo.Instance.mUserInfo.mStar < MetaData.heroBuySale[data.mForm.heroInfoNo])
            {
                Popup.Show(DataString.Get("SHOP_NOSTAR"), Popup.Type.OKCANCEL).clickOk = PopupCashShop.ShowStar;
                return;
            }

            LitJson.JsonWriter requestMessege = NetUtil.GetDefaultJsonWriter(510);
            requestMessege.WritePropertyName("product_code");
            requestMessege.Write(MetaData.heroBuyProductCode[data.mForm.heroInfoNo]);
            requestMessege.WriteObjectEnd();

            ScreenLock.Instance.Lock();
            Connector.Instance.Query(requestMessege.ToString(), gameObject, "ResultHeroBuy", "ShowMessageRetry", true);
        }

        /// <summary>
        /// Updates the placeholder in place, so the _heros entry and the texture's heroData, which
        /// MakeHeros set to the same object, both see the purchase.
        /// </summary>
        void ResultHeroBuy(Result res)
        {
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];

            if (status != 200)
            {
                if (NetErrorManager.CheckCommonError(status)) return;
                Popup.Show(DataString.Get("NET_ERROR")+" ResultHeroBuy  " + status);
                return;
            }

            // Fills the placeholder with the server's hero number, level, experience, added and
            // limit-break stats, and the user's new AP and star totals, then registers it with
            // AddHero.
            HeroInfo data = _heros[_selectHeroIndex];

            data.mHeroNo = (int)res.output["data"]["hero"]["hero_no"];
            data.mLevel = (int)res.output["data"]["hero"]["level"];
            data.mExp = (int)res.output["data"]["hero"]["exp"];

            HeroUtil.ReadHeroAddStat(data, res.output["data"]["hero"]); //픽킹 스텟
            MercenaryUtil.ReadLBStat(data, res.output["data"]["hero"]["limit_break"]); //버프 스텟

            GameInfo.Instance.mUserInfo.mAp = (int)res.output["data"]["ap"];
            GameInfo.Instance.mUserInfo.mApMax = (int)res.output["data"]["ap_max"];

            GameInfo.Instance.mUserInfo.mStar = (int)res.output["data"]["star"];
            GameInfo.Instance.mUserInfo.AddHero(data);
            

            HeroTexture htBase = textures[_selectHeroIndex];
            Destroy(htBase.gameObject.GetComponent<AllowAlphaScaleFromLocX2>());
            htBase.gameObject.AddComponent<AllowAlphaScaleFromLocX>();
            htBase.texture.shader = Shader.Find("Unlit/Transparent Colored + Alpha Image");

            htBase.gameObject.SetActive(false);
            htBase.gameObject.SetActive(true);
            data.mSkills = null;

            // Clearing mSkills and resetting the index makes SetHero run fully for the same hero.
            // Because the hero is now owned, it becomes the selected hero and its skills are
            // fetched from the server.
            int index = _selectHeroIndex;
            _selectHeroIndex = -1;
            SetHero(index);

            Popup.Show(DataString.Get("HERO_BUT_CMPT", "<>NAME<>", data.mForm.name));
        }

        /// <summary>
        /// Selects the hero whose texture object is the centre child; if none matches, the
        /// selection stays as it was.
        /// </summary>
        void OnFinishedIlluDrag()
        {
            for (int j = textures.Length, k = 0; k < j; k++)
            {
                if (textures[k].gameObject == illuCenter.GetCenterChild())
                {
                    SetHero(k);
                    return;
                }
            }
        }


        /// <summary>
        /// The server is told only when the selection differs from the one at entry; otherwise the
        /// scene goes straight to the village.
        /// </summary>
        void GoToViliage()
        {
            ATManager.getInstance().ShowSubContent();
            
            if (_userInfo.mSelectedHeroNo == _originHeroNo)
            {
                GoViliage();
            }
            else
            {
                LitJson.JsonWriter requestMessege = null;

                requestMessege = NetUtil.GetDefaultJsonWriter(530);
                requestMessege.WritePropertyName("hero_no");
                requestMessege.Write(_userInfo.mSelectedHeroNo);
                

                requestMessege.WriteObjectEnd();

                ScreenLock.Instance.Lock();
                Connector.Instance.Query(requestMessege.ToString(), gameObject, "ResultHeroChange", "ShowMessageRetry", true);
            }
        }
        /// <summary>
        /// Shared by GoToViliage and OnClickHero, so a successful change from either one loads the
        /// village.
        /// </summary>
        void ResultHeroChange(Result res)
        {
            ScreenLock.Instance.UnLock();

            int status = (int)res.output["status"];

            if (status != 200)
            {
                if(NetErrorManager.CheckCommonError(status))return;
                Popup.Show("error ResultHeroChange " + status, Popup.Type.OK);
                return;
            }
            GoViliage();

        }

        void GoViliage()
        {
            StartCoroutine(SceneChanger.LoadLevel(this, "village"));
        }

        /// <summary>
        /// OK in the limit-break popup redraws the stats through RefreshByLimitBreak.
        /// </summary>
        void OpenLimitBreaker()
        {
            PopupLimitBreakItem.Show(null, _heros[_selectHeroIndex]).clickOk = RefreshByLimitBreak;
        }

        /// <summary>
        /// Creates one clickable illustration per game-data hero under illuCenter, at x equal to
        /// index times 550, with clicks sent to OnClickHero. It also creates one page mark per hero
        /// at 30-unit spacing.
        /// </summary>
        void SetHeroTexturePoint()
        {
            DataHero hero = GameData.Instance.mHeros;
            
            int positionIndex = 0;
            foreach (DataFormHero item in hero.herolist)
            {
                //텍스쳐 만들기
                GameObject heroTexture = new GameObject("Texture " + item.heroInfoNo);
                heroTexture.transform.parent = illuCenter.gameObject.transform;

                heroTexture.AddComponent<UITexture>();
                heroTexture.AddComponent<BoxCollider>();
                heroTexture.AddComponent<HeroTexture>();
                heroTexture.GetComponent<HeroTexture>().heroInfoNo4Texture = item.heroInfoNo;
                heroTexture.GetComponent<HeroTexture>().texture = heroTexture.GetComponent<UITexture>();
                heroTexture.AddComponent<UIDragPanelContents>();
                heroTexture.GetComponent<UIDragPanelContents>().draggablePanel = illuDragPanel;
                heroTexture.transform.localScale = new Vector3(511, 665, 1);
                heroTexture.transform.localPosition = new Vector3(positionIndex * 550, 665, 0);
                
                //크기 애니메이션 추
                UIButtonScale scale = heroTexture.AddComponent<UIButtonScale>();
                scale.hover = new Vector3(1, 1, 1);
                scale.pressed = new Vector3(1.05f, 1.05f, 1.05f);

                UIButtonMessage heroButtonClk = heroTexture.AddComponent<UIButtonMessage>();
                heroButtonClk.target = gameObject;
                heroButtonClk.functionName = "OnClickHero";

                textures[positionIndex] = heroTexture.GetComponent<HeroTexture>();

                //페지지 마크 만들기
                GameObject pageMark = new GameObject("page_mark " + positionIndex);

                if (pageMark == null) return;

                //sprite 설정
                pageMark.AddComponent<UISprite>();
                // points entries are filled only when mark_atlas is set, and SetHero tweens
                // points[...], so the atlas must be assigned.
                if (mark_atlas != null)
                {
                    pageMark.GetComponent<UISprite>().atlas = mark_atlas;
                    pageMark.GetComponent<UISprite>().spriteName = "common_page_mark";
                    
                    pageMark.transform.localPosition = new Vector3(positionIndex * 30, 0, 0);
                    pageMark.transform.parent = page_mark_Grid.transform;
                    pageMark.transform.localScale = new Vector3(15, 15, 1);

                    points[positionIndex] = pageMark.GetComponent<UISprite>();
                }


                positionIndex++;
            }

            //페지지 마크 정렬.
            Vector3 pos = page_mark_Grid.transform.localPosition;

            // Centres the marks by shifting the grid left by half the count times the spacing; six
            // heroes shift it 90 units.
            page_mark_Grid.transform.localPosition = new Vector3(
                pos.x - (points.Length / 2f) * 30, pos.y, pos.z);

        }

        /// <summary>
        /// The story button shows only for owned heroes whose story key is non-empty.
        /// </summary>
        void InitStroyButton()
        {
            HeroInfo hero = _heros[_selectHeroIndex];
 
            bool got = false;
        
            if (hero.mHeroNo >= 0)
            {
                got = true;
            }

            if (hero.mForm.story != null
                && hero.mForm.story != string.Empty && got)
            {
                if (_storyButton != null)
                {
                    _storyButton.gameObject.SetActive(true);
                }
            }
            else
            {
                if (_storyButton != null)
                {
                    _storyButton.gameObject.SetActive(false);
                }
            }
        }

        /// <summary>
        /// The form's story is a key looked up through DataString.
        /// </summary>
        void ShowStroy()
        {
            HeroInfo hero = _heros[_selectHeroIndex];

            PopupStory2.Show(DataString.Get(hero.mForm.story));
        }

        /// <summary>
        /// Acts on the selected hero, not on the clicked texture. For an owned hero it sends the
        /// same change request as GoToViliage, and ResultHeroChange then loads the village.
        /// </summary>
        void OnClickHero()
        {
            bool got = false;

            HeroInfo hero = _heros[_selectHeroIndex];

            if (hero.mHeroNo >= 0)
            {
                got = true;
            }
            if (got)
            {
                LitJson.JsonWriter requestMessege = null;

                requestMessege = NetUtil.GetDefaultJsonWriter(530);
                requestMessege.WritePropertyName("hero_no");
                requestMessege.Write(_userInfo.mSelectedHeroNo);

                requestMessege.WriteObjectEnd();

                ScreenLock.Instance.Lock();
                Connector.Instance.Query(requestMessege.ToString(), gameObject, "ResultHeroChange",
                    "ShowMessageRetry", true);
            }
        }
    }
}
