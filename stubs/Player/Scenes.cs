// Stands in for the Unity player (host): the scenes of the build. The scene files are not in the project,
// so each scene is rebuilt from what its code expects: the scene's root script(s), the objects the code finds
// by name, and the references between its scripts. Missing serialized references of a root script become
// blank placeholders (the engine's rule).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Player
{
    /// <summary>One scene: its name, its root scripts, the children the code finds by name under a root script's
    /// serialized field, and the buttons that call the scene script's handlers.</summary>
    sealed record SceneSpec(string Name, RootSpec[] Roots, FieldChild[] FieldChildren = null, SceneButton[] Buttons = null, int FillDepth = 1);

    /// <summary>A script on an object of its own in the scene: its type, the object's name (default the type's
    /// name), the tag the code looks it up by, the other scripts on the same object, and the Inspector values the
    /// scene gives them ("field" on the first of the object's scripts that has it, or "field.member" on the object
    /// one of its fields holds: a text, a root script's type for a message target, or a kind of component).</summary>
    sealed record RootSpec(string Type, string Tag = null, string Name = null, string[] With = null, params (string path, string value)[] Values);
    /// <summary>A child the code finds by name under the object a root script's field holds (no field: under the
    /// root script's object; made blank when the scene has none); with a function, a button (UIButtonMessage) that
    /// sends it on a click to the script the field holds when that has it, else to the root script; with a script, a child carrying that script (a placeholder, filled
    /// as one) and the Inspector values the scene gave it.</summary>
    sealed record FieldChild(string Type, string Field, string Child, string Function = null, string Script = null,
        params (string path, string value)[] Values);

    /// <summary>A button of the scene (UIButtonMessage) sending a function of the scene's first root script on a
    /// click: on the object a field of that script holds when Field is given, else on an object of its own under the
    /// scene's panel, named Name (default after the function).</summary>
    sealed record SceneButton(string Function, string Field = null, string Name = null);

    static class Scenes
    {
        /// <summary>The objects every scene has, found by name: the NGUI root (CutSceneManager.GetUIRoot finds
        /// "UI Root (2D)", or any UIRoot), its "Camera" (popups, the fader and the chat are added under it), the
        /// "Panel" SceneManager.Init finds and the chat's line on it. Each with the components its role gives it,
        /// where the stand-ins have them.</summary>
        static readonly (string path, string[] components)[] Common =
        {
            ("UI Root (2D)", new[] { "UIRoot" }),
            ("UI Root (2D)/Camera", new[] { "UnityEngine.Camera", "UICamera" }),
            ("UI Root (2D)/Camera/Panel", new[] { "UIPanel" }),
            // the line of the chat's last message (Chat.FindChatOutput finds it by name)
            ("UI Root (2D)/Camera/Panel/chat_Label", new[] { "UILabel" }),
        };

        /// <summary>Every scene the code loads (Application.LoadLevel, SceneChanger.LoadLevel*, the loader scenes'
        /// targets, ATManager steps, banner links and back-scene names).</summary>
        public static readonly SceneSpec[] Table =
        {
            new("logo", new[] { new RootSpec("LogoManager") }),
            // IntroManager.SetLoginButton keeps only the login panel's child "btn_Google" on Android; the button
            // calls OnClickGoogle, as its name says (the scene, which wired it, is not here).
            new("intro", new[] { new RootSpec("IntroManager") },
                new[] { new FieldChild("IntroManager", "btnLogin", "btn_Google", "OnClickGoogle") }),
            // The story ends by a tween's callback (CompleteAni), which the scene set up; Exit skips it.
            new("introStory", new[] { new RootSpec("IntroStory") }, null, new[] { new SceneButton("Exit") }),
            // RegisterManager's buttons, each sending the handler its name says.
            new("register", new[] { new RootSpec("RegisterManager") }, null, new[]
            {
                new SceneButton("onRegister", "mButtonRegister"),
                new SceneButton("onCreateHero", "mButtonCreateHero"),
                new SceneButton("onPrevHero", "mLeftArrow"),
                new SceneButton("onNextHero", "mRightArrow"),
                new SceneButton("PlayCountinu", "btnContinue"),
            }),
            new("loading", new[] { new RootSpec("LoadingManager") }),
            // SceneChanger's loader scenes: each loads the target its static field holds.
            new("sceneLoader", new[] { new RootSpec("SceneLoader") }),
            new("sceneLoaderTip", new[] { new RootSpec("SceneLoaderTip") }),
            new("sceneLoaderPPL", new[] { new RootSpec("SceneLoaderPPL") }),
            // The village script and the village's buttons, each sending its methodName to the village script on a
            // click, and the banners. Villiage.ResultDailyStarCheck and PopupCashShop.RefreshQuestSlot find the
            // object tagged VilliageScene and take both the village script and the quest button from it, so the two
            // share it. Which button calls which method is set in the scene, which is not here: the pairs follow the
            // buttons' names (a guess); the plain VilliageButtons are named after the method they call.
            new("village", new[]
            {
                new RootSpec("Villiage", "VilliageScene", null, new[] { "VilliageQuestBtn" },
                    ("btnMessage.methodName", "GoMessage"), ("btnGuild.methodName", "GoGuild"), ("methodName", "GoQuest")),
                new RootSpec("VilliageMerBtn", null, "vbutton Button_mershop", null, ("methodName", "GoMerShop")),
                new RootSpec("VilliageInnBtn", null, "AT vbutton Button_inn", null, ("methodName", "GoInn")),
                new RootSpec("VilliageFriendBtn", null, null, null, ("methodName", "GoFriend")),
                new RootSpec("VilliageAchieveBtn", null, null, null, ("methodName", "GoAchieve")),
                new RootSpec("VillageClsBtn", null, null, null, ("methodName", "GoColosseum")),
                new RootSpec("VilliageBossRaidBtn", null, null, null, ("methodName", "GoBossRaid")),
                new RootSpec("VillageStoneBtn"),
                new RootSpec("BannerManager"),
                // The top bar: AP, gold, stars and honour of the user, redrawn each frame.
                new RootSpec("GlobalInfoWindow"),
                // The field, hero, inn and recruit buttons bear the names the action tutorial raises them by (ATDataMaker_ZQ).
                new RootSpec("VilliageButton", null, "AT_battle", null, ("methodName", "GoField")),
                new RootSpec("VilliageButton", null, "AT_button_Hero", null, ("methodName", "GoHeroSelect")),
                new RootSpec("VilliageButton", null, "GoZenreroShop", null, ("methodName", "GoZenreroShop")),
                new RootSpec("VilliageButton", null, "OpenMonBook", null, ("methodName", "OpenMonBook")),
                new RootSpec("VilliageButton", null, "showOption", null, ("methodName", "showOption")),
                new RootSpec("VilliageButton", null, "showStartPack", null, ("methodName", "showStartPack")),
                // The chat's top line (Chat.FindChatOutput finds it by name): the last chat line shown in the village.
                new RootSpec("UILabel", null, "chat_Label"),
            }),
            // Field.SetWorldButton sets up its five world-category buttons (adventure, gem, dual, theme, extreme).
            // The stage popup's join button (its GoBattle) is the one the action tutorial raises.
            new("Field", new[] { new RootSpec("SELSALIX.Field", null, null, null, ("worldButtons", "5")) },
                new[] { new FieldChild("SELSALIX.Field", "popupInfo", "AT_battleJoin", "GoBattle") }),
            // ButtonDone (its main the placement script) saves the grid and goes on.
            // The five formation groups, each of six cells (i 0-2 along the line, j 0 front, 1 back; the leader's
            // cell first), found by LocGroupForm among its children. The unit info popups nest three deep.
            new("battlePlacement", new[]
            {
                // the helper's face, one sprite for each of the two face atlases
                new RootSpec("BattlePlacement", null, null, null, Enumerable.Range(0, 5).Select(g => ("locGroup" + g + ".groupIndex", g.ToString()))
                    .Append(("friFaces", "2")).ToArray()),
                new RootSpec("ETM_PLACEMENT.ButtonDone"),
                // the auto placement button (random, then by level, in turn)
                new RootSpec("ETM_PLACEMENT.ButtonAutoPlacement"),
            }, Enumerable.Range(0, 5).SelectMany(g => Enumerable.Range(0, 6).Select(k => new FieldChild("BattlePlacement", "locGroup" + g,
                k == 0 ? "readerLoc" : "loc" + k, null, "ETM_PLACEMENT.LocationForm", ("i", ((k + 1) % 3).ToString()), ("j", (k / 3).ToString())))).ToArray(), null, 3),
            // The shop's six product slots, each a slot script with its own parts.
            new("battleItemShop", new[] { new RootSpec("PELNOZA.BattleShopMain") },
                Enumerable.Range(0, 6).Select(k => new FieldChild("PELNOZA.BattleShopMain", "shop", "slots" + k, null, "PELNOZA.ItemSlot4BattleShop")).ToArray()),
            // The battle's panels nest two deep (skill and item buttons, the time digits, the chapter banners); the
            // raid boss's panel is hidden until a raid shows it.
            new("battleMain", new[] { new RootSpec("BattleMain", null, null, null, ("bossInfoManager.active", "false"),
                // one battle clock, which the buttons and the pause menu stop and start
                ("uiButtons.battleTime", "=_battleTime"), ("uiButtons.menu.battleTime", "=_battleTime"),
                // an info box for each of the party's six places
                ("actorInfoManager.boxs", "6"),
                // the helper's face, one sprite for each of the two face atlases
                ("friFaces", "2"),
                // the map's slot layout (src/Resources/battle/minf_common.json)
                ("minf_common", "battle/minf_common"),
                // the chapter banners wait hidden until they run
                ("chapterManager.chapterHeroLvUp.active", "false"), ("chapterManager.chapterRewardMer.active", "false"),
                // each info box raises its card by a tween
                ("actorInfoManager.boxs.readyTween", "+TweenPosition")) }, null, null, 2),
            // BattleResultMain plays cutscenes through CutSceneManager.instance, which the scene's own
            // CutSceneManager sets in its Awake; none plays until one begins. Each of the result's stars appears by
            // a tween.
            new("battleResult", new[] { new RootSpec("ZALLEREX.BattleResultMain"), new RootSpec("CutSceneManager", null, null, null, ("targetCutscene", "")) },
                Enumerable.Range(0, 3).Select(k => new FieldChild("ZALLEREX.BattleResultMain", null, "stars1" + k, null, "TweenScale")).ToArray(),
                // the continue button, which the action tutorial raises by its name
                new[] { new SceneButton("GoField", null, "AT_Button_close") }),
            // The stone game: its pause window, hidden until the pause button shows it; its effects: the intro box
            // (chapterStone), the particles the code plays by index, and the animations of the stone's end (shine, shine
            // background, clear), each a tween box.
            new("stone", new[]
            {
                new RootSpec("StoneManager", null, null, null, ("pausePopup", "inactive")),
                new RootSpec("ScreenEffectManager", null, null, null, ("dusts", "3"), ("stone_piece", "2")),
            }, new[] { "shineAni", "shineBGAni", "stoneClearAni" }.Select(f => new FieldChild("ScreenEffectManager", f, "tween", null, "TweenAlpha")).ToArray()),
            // Hero select and its sub-screens (skill set, leader skill, equipment), scripts of the scene the hero
            // select's fields point at, hidden until it shows them.
            new("heroSelect", new[]
            {
                new RootSpec("ELROVIO.HeroSelect", null, null, null, ("skillIcons.eventReciver", "ELROVIO.HeroSelect"),
                    ("specialSkillIcon.eventReciver", "ELROVIO.HeroSelect"), ("sceneSkillSet", "inactive"),
                    ("sceneLeaderSkillSet", "inactive"), ("sceneItem", "inactive")),
                new RootSpec("ELROVIO.SceneSkillSet"), new RootSpec("ELROVIO.SceneLeaderSkillSet"), new RootSpec("ELROVIO.SceneHeroItem"),
            },
            // the buttons the action tutorial raises by name: the item screen's use and close, its opener and the top
            // bar's back, which sends the hero select GoToViliage
            new[] { new FieldChild("ELROVIO.HeroSelect", "sceneItem", "AT_Button_itemUse", "UseItem"),
                new FieldChild("ELROVIO.HeroSelect", "sceneItem", "AT_Button_itemClose", "Exit") },
            new[] { new SceneButton("OnItem", null, "AT_button_statup"), new SceneButton("GoToViliage", null, "AT 6 exit_Button") }),
            // The inn and its sub-screens, each a script of the scene (the inn's fields point at them); the
            // sub-screens stay hidden until the inn shows them.
            new("inn", new[]
            {
                // the sort buttons, each telling the list to sort by its own key
                new RootSpec("SYVEVIO.Inn", null, null, null, ("sortBtns.eventReciver", "SYVEVIO.Inn"), ("sortBtns.0.sortName", "lv"),
                    ("sortBtns.1.sortName", "grade"), ("sortBtns.2.sortName", "type"), ("sceneItem", "inactive"),
                    ("sceneRevival", "inactive"), ("sceneGrow", "inactive"), ("sceneEvo", "inactive"), ("sceneSkillUp", "inactive"),
                    ("sceneFire", "inactive"), ("multiFire", "inactive"), ("sceneLp", "inactive"), ("sceneLv", "inactive"),
                    ("sceneSynth", "inactive")),
                new RootSpec("SYVEVIO.SceneMerItem"), new RootSpec("SYVEVIO.PopupMerRevival"), new RootSpec("SYVEVIO.PopupMerEvo", null, null, null, ("result", "inactive")),
                new RootSpec("SYVEVIO.PopupMerEvolve", null, null, null, ("popupResult", "inactive")), new RootSpec("SYVEVIO.PopupMerSkillUp"),
                new RootSpec("SYVEVIO.PopupMerFire"), new RootSpec("SYVEVIO.MultiFire"), new RootSpec("SYVEVIO.PopupMerLpUp"),
                new RootSpec("SYVEVIO.PopupMerLevelUp", null, null, null, ("popupResult", "inactive")),
                new RootSpec("SYVEVIO.PopupMerSynth", null, null, null, ("popupSynthItem", "inactive")), new RootSpec("MerInfoboxM2"), new RootSpec("MerSkillBox"),
                new RootSpec("GlobalInfoWindow", null, null, null, ("backSceneName", "village")), new RootSpec("SYVEVIO.PopupMerLvUpResult"),
                new RootSpec("SYVEVIO.PopupMerEvolveResult"), new RootSpec("PopupMerEvoResult"), new RootSpec("SYVEVIO.PopupMerSynthItem"),
            },
            // the buttons of the level-up and evolve screens and the top bar's back button, named as the action tutorial
            // raises them
            new[]
            {
                new FieldChild("SYVEVIO.Inn", "sceneLv", "AT_Button_levelup", "LevelUp"),
                new FieldChild("SYVEVIO.Inn", "sceneLv", "AT_Button_levelupClose", "Exit"),
                new FieldChild("SYVEVIO.Inn", "sceneEvo", "Button_use", "OnEvo"),
                new FieldChild("GlobalInfoWindow", "btnBack", "6 exit_Button", "OnBackButtonClick"),
            },
            new[] { new SceneButton("OnLevel", null, "AT_Button_levelup_up"), new SceneButton("Evolve", null, "AT_Button_evolution_up") }),
            // MerShop: the open tweens are of a kind the scene chose (a guess: TweenPosition); the banner strip and the
            // three result screens stay hidden until shown; the package buyer (a helper of the result screens, which
            // nothing shows) is active, as its coroutines need.
            new("MerShop", new[] { new RootSpec("CYTENEX.MerShop", null, null, null, ("openMotion1", "TweenPosition"),
                    ("openMotion2", "TweenPosition"), ("openMotion3", "TweenPosition"), ("banner", "inactive"), ("effNormal", "inactive"),
                    ("effRare", "inactive"), ("effTheme", "inactive")),
                    // the top bar, its back button to the village bearing the name the action tutorial raises it by
                    new RootSpec("GlobalInfoWindow", null, null, null, ("backSceneName", "village")) },
                new[]
                {
                    new FieldChild("CYTENEX.MerShop", "effRare", "Button_rare_close", "Exit"),
                    new FieldChild("GlobalInfoWindow", "btnBack", "6 exit_Button", "OnBackButtonClick"),
                },
                // the star recruit's button, named as the action tutorial raises it
                new[] { new SceneButton("OnButtonClickRare", null, "Button_rare_normal") }),
            // A monster-book page (made from prefabGroup) finds its children "bg" and "groups" by name.
            new("MonBook", new[] { new RootSpec("MON_BOOK.MonBook") }, new[]
            {
                new FieldChild("MON_BOOK.MonBook", "prefabGroup", "bg"), new FieldChild("MON_BOOK.MonBook", "prefabGroup", "groups"),
            }),
            // The package icon's button (its message set by CheckPackage) sends to the shop.
            new("ZenreroShop", new[] { new RootSpec("ZALVAZO.ZenreroShop", null, null, null, ("packageMessage.target", "ZALVAZO.ZenreroShop")) }),
            // The mailbox, achievement and quest scenes have the top bar (GlobalInfoWindow.Start names them): its chat
            // button, and its back button to the village, the one scene they are entered from.
            new("message", new[] { new RootSpec("Message"), new RootSpec("GlobalInfoWindow", null, null, null, ("backSceneName", "village")) }),
            // Achieve.Start takes the sprite of the Google button's child "Background".
            new("achieve", new[] { new RootSpec("ETM_ACHIEVE.Achieve"), new RootSpec("GlobalInfoWindow", null, null, null, ("backSceneName", "village")) },
                new[] { new FieldChild("ETM_ACHIEVE.Achieve", "_btnGoogleAchieve", "Background") }),
            // PopupCashShop.RefreshQuestSlot finds the quest script by this tag.
            new("quest", new[] { new RootSpec("VELTATO.Quest", "QuestScene"), new RootSpec("GlobalInfoWindow", null, null, null, ("backSceneName", "village")) }),
            // The friend's info box (its hero picture and stats) is an object of the scene, and so is the chat's top line
            // (Chat.FindChatOutput finds it by name). The friend list's and the invitation list's (sceneRegist) two sort
            // buttons each tell their list to sort by their own key. Both sub-screens stay hidden until the friend screen shows them.
            new("Friend", new[] { new RootSpec("ETM_FRIEND.Friend", null, null, null, ("sortBtns.eventReciver", "ETM_FRIEND.Friend"),
                    ("sortBtns.0.sortName", "lv"), ("sortBtns.1.sortName", "type"), ("sceneInviteKakao", "inactive"), ("sceneRegist", "inactive")),
                new RootSpec("ETM_FRIEND.FriendInfoBox"),
                new RootSpec("ETM_FRIEND.FriendRegist", null, "sceneRegist", null, ("sortBtns.eventReciver", "ETM_FRIEND.FriendRegist"),
                    ("sortBtns.0.sortName", "lv"), ("sortBtns.1.sortName", "type")),
                new RootSpec("UILabel", null, "chat_Label") }),
            // The guild's own page (GuildManager.mGuild_in) with its buff buttons and buff level-up popup, and the slot of
            // the player's guild, are objects of the scene. Each buff button sends the page OnBuffLevelUp (the handler takes
            // the button). The page's guild upgrade popup stays hidden: nothing shows it (OnGuildUpgrade only logs).
            new("guild", new[] { new RootSpec("GuildManager"), new RootSpec("GuildBuff"),
                new RootSpec("GuildMemberPage", null, null, null, ("guildBuffUpgrade", "inactive")),
                new RootSpec("PopupGuildBuffLevelUp"), new RootSpec("GuildSlot", null, "mMyGuildSlot") },
                Enumerable.Range(0, 5).Select(i => new FieldChild("GuildMemberPage", "guildBuff", "buttons" + i, "OnBuffLevelUp")).ToArray()),
            new("makeGuild", new[] { new RootSpec("MakeGuildManager") }),
            // The ranking popup is an object of the scene (its own row is one of its children).
            new("bossRaid", new[] { new RootSpec("BossRaid"), new RootSpec("QUANEREL.BossRaidRanking") }),
            new("bossRaidResult", new[] { new RootSpec("QUANEREL.BossRaidResult") }),
            // The colosseum's popups and boards are objects of the scene, each with its own children (the board's own
            // row, the opponent's five mercenary cards, the group rewards' slots).
            new("colosseum", new[]
            {
                new RootSpec("Colosseum"),
                new RootSpec("ClsMatchPopup", null, null, null, ("merThums", "5")),
                new RootSpec("MatchWaitPopup"),
                new RootSpec("ClsRewardPopup", null, null, null, ("groupRewardSlots", "4")),
                new RootSpec("BELLETO.ClsLastRankBoard"),
                new RootSpec("ClsOpenAnimation"),
            }),
            new("colosseumResult", new[] { new RootSpec("ZALLEREX.BattleClsResult") }),
            // Villiage.GoDragonLair loads it; no script of it is in the project.
            new("DragonLair", new RootSpec[0]),
        };

        /// <summary>The scripts of missing prefabs (the prefab's name, its script and the Inspector values and buttons it
        /// gave it), set when a placeholder gets that script. The chat's tab buttons (general, guild, notices), each
        /// sending the chat OnSelectTab with itself.</summary>
        static readonly SceneSpec[] Prefabs =
        {
            new("UI/chat", new[] { new RootSpec("Chat", null, null, null, ("tabs", "3"), ("tabs.0.mTabState", "3"),
                ("tabs.1.mTabState", "4"), ("tabs.2.mTabState", "0")) }, null, new[] { new SceneButton("OnSelectTab", "tabs") }),
            // The guild buff caps: each buff row's raise button sends the popup OnSetBuff with itself (a child of its row).
            new("UI/popup_set_guild_buff", new[] { new RootSpec("PopupSetGuildBuff") }, null, new[] { new SceneButton("OnSetBuff", "buffList.btnUp") }),
            new("UI/popup_item_used", new[] { new RootSpec("PopupItemUsed") }, null, new[] { new SceneButton("Exit", null, "AT_button_itemused") }),
            // A world of the field: the buttons the action tutorial raises (AT_btn1, AT_btn2) are its first two stages.
            new("field_world", new[] { new RootSpec("SELSALIX.FieldWorld", null, null, null, ("stageBtn4AT_1", "=stages.0"), ("stageBtn4AT_2", "=stages.1")) }),
        };

        /// <summary>Gives a script a placeholder got the values and buttons of its prefab (Prefabs), outside a scene's build.</summary>
        internal static void SetPrefabScript(Component c)
        {
            SceneSpec spec = Prefabs.FirstOrDefault(p => FindType(p.Roots[0].Type) == c.GetType());
            // a value that sizes an array fills the script again: its prefab's values are given once
            if (spec == null || !settingPrefab.Add(c)) return;
            try
            {
                foreach (var (path, value) in spec.Roots[0].Values) SetValue(new[] { c }, path, value, new List<Component>());
                foreach (SceneButton b in spec.Buttons ?? new SceneButton[0]) AddButton(c, b, c.transform);
            }
            finally { settingPrefab.Remove(c); }
        }

        static readonly HashSet<Component> settingPrefab = new HashSet<Component>();

        /// <summary>Parts of the missing prefabs the code finds by name (the action tutorial raises them, ATDataMaker_ZQ):
        /// the script, its field (an array's: the field and the element's index), the name the prefab gave the part and the
        /// script's handler a click on it calls (none: the part's own script takes the click).</summary>
        static readonly (string type, string field, string name, string function)[] Parts =
        {
            ("Popup", "btnOk", "AT_popup_ok", "OkClick"),
            ("SYVEVIO.PopupMerLvUpResult", "btnExit", "AT_merlvAniButton_ok", "OnDone"),
            ("SYVEVIO.PopupMerEvolveResult", "btnExit", "AT_merlvAniButton_ok", "OnDone"),
            // the battle's first info box and first skill button, each clicked through its own script
            ("ZALLEREX.ActorInfoManager", "boxs0", "0 AT_actorInfoBox", null),
            ("ZALLEREX.SkillButtonManager", "skillButtons0", "AT_baatle_skill_icon0", null),
        };

        /// <summary>Gives a blank object made for a script's field the name and button the missing prefab gave it.</summary>
        internal static void NamePart(Component owner, string field, GameObject part)
        {
            foreach (var (type, f, name, function) in Parts)
            {
                if (owner.GetType().FullName != type || field != f) continue;
                part.name = name;
                if (function == null) continue;
                part.hasAllScripts = true;
                UIButtonMessage button = part.AddComponent<UIButtonMessage>();
                button.target = owner.gameObject;
                button.functionName = function;
            }
        }

        static Assembly game;
        static Assembly Game
        {
            get
            {
                if (game == null) game = Assembly.Load("Game");
                return game;
            }
        }

        /// <summary>Resolves a script type by name: from the game's assembly first, then from the stand-ins.</summary>
        internal static Type FindType(string name)
        {
            Type t = Game.GetType(name);
            if (t != null) return t;
            foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
            {
                t = a.GetType(name);
                if (t != null) return t;
            }
            return null;
        }

        /// <summary>Whether a type is the first root script of a scene of the table (the scene's own script).</summary>
        internal static bool IsSceneScript(Type t)
        {
            if (sceneScripts == null)
                sceneScripts = new HashSet<Type>(Table.Where(s => s.Roots.Length > 0).Select(s => FindType(s.Roots[0].Type)).Where(x => x != null));
            return sceneScripts.Contains(t);
        }
        static HashSet<Type> sceneScripts;

        /// <summary>Builds the named scene (the engine has already unloaded the previous one).</summary>
        public static void Build(string name)
        {
            Console.WriteLine("scene: " + name);
            SceneSpec spec = Table.FirstOrDefault(s => s.Name == name);
            if (spec == null)
            {
                Console.WriteLine("player: scene '" + name + "' is not in the build");
                return;
            }

            // How deep the scene's objects nest: the levels of placeholders a missing reference gets.
            Placeholders.MaxDepth = spec.FillDepth;

            // The scene's own objects first, so GameObject.Find finds them before any placeholder of the same name.
            // (Objects kept from the last scene may bear the same names, so the parents are the ones made here.)
            Dictionary<string, GameObject> made = new Dictionary<string, GameObject>();
            foreach (var (path, components) in Common)
            {
                string[] parts = path.Split('/');
                GameObject go = new GameObject(parts[parts.Length - 1]) { isPlaceholder = true };
                made[path] = go;
                if (parts.Length > 1)
                    go.transform.parent = made[string.Join("/", parts.Take(parts.Length - 1))].transform;
                foreach (string c in components)
                {
                    Type t = FindType(c);
                    if (t != null && typeof(Component).IsAssignableFrom(t) && !t.IsAbstract) go.AddComponent(t);
                }
            }

            // The root scripts are made on inactive objects, so that, as when Unity loads a scene, every reference
            // is in place before any Awake: first the references between the scene's scripts, then blank
            // placeholders for the rest, then the Inspector strings; then the objects wake.
            List<(RootSpec spec, Component script)> roots = new List<(RootSpec, Component)>();
            List<Component> scripts = new List<Component>();
            foreach (RootSpec root in spec.Roots)
            {
                Type t = ScriptType(name, root.Type);
                if (t == null) continue;
                GameObject go = new GameObject(root.Name ?? t.Name);
                go.SetActive(false);
                if (root.Tag != null) go.tag = root.Tag;
                roots.Add((root, go.AddComponent(t)));
                scripts.Add(roots[roots.Count - 1].script);
                foreach (string other in root.With ?? new string[0])
                {
                    Type ot = ScriptType(name, other);
                    if (ot != null) scripts.Add(go.AddComponent(ot));
                }
            }
            hidden.Clear();
            for (int i = 0; i < roots.Count; i++)
            {
                var (root, script) = roots[i];
                Component[] own = scripts.Where(c => c.gameObject == script.gameObject).ToArray();
                foreach (Component c in own) LinkSceneScripts(c, scripts);
                foreach (Component c in own) Placeholders.Fill(c);
                foreach (var (path, value) in root.Values) SetValue(own, path, value, scripts);
                foreach (FieldChild fc in spec.FieldChildren ?? new FieldChild[0])
                    if (fc.Type == root.Type) AddFieldChild(script, fc);
                if (i == 0)
                    foreach (SceneButton b in spec.Buttons ?? new SceneButton[0]) AddButton(script, b, made[Common[Common.Length - 1].path].transform);
                foreach (MonoBehaviour mb in script.GetComponentsInChildren<MonoBehaviour>(true))
                    if (!own.Contains(mb)) LinkSceneScripts(mb, scripts);
                script.gameObject.isPlaceholder = true;
                script.gameObject.hasAllScripts = true;
            }
            foreach (var (_, script) in roots)
                if (!hidden.Contains(script.gameObject)) script.gameObject.SetActive(true);
        }

        /// <summary>A root script's type, or null (said) when the script is not in the build.</summary>
        static Type ScriptType(string scene, string typeName)
        {
            Type t = FindType(typeName);
            if (t != null && typeof(MonoBehaviour).IsAssignableFrom(t)) return t;
            Console.WriteLine("player: scene '" + scene + "': script " + typeName + " is missing from the build");
            return null;
        }

        const BindingFlags InstanceFields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>Points a script's empty serialized fields of a game type that one of the scene's scripts is, at
        /// that script (the one reference the scene can have given them), instead of a blank copy.</summary>
        static void LinkSceneScripts(Component c, List<Component> scripts)
        {
            for (Type t = c.GetType(); t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(InstanceFields | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || !(f.IsPublic || f.IsDefined(typeof(SerializeField))) || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    if (f.FieldType.Assembly != Game || !typeof(Component).IsAssignableFrom(f.FieldType) || f.GetValue(c) != null) continue;
                    Component[] matches = scripts.Where(s => s != c && f.FieldType.IsInstanceOfType(s)).ToArray();
                    if (matches.Length == 1) f.SetValue(c, matches[0]);
                }
        }

        /// <summary>Sets an Inspector value: "field" on the first of the object's scripts that has it, or
        /// "field.member" on the component or object that field holds (on each one, for an array; "field.N.member" on
        /// element N). "inactive" hides the object the field holds (until the code shows it); a string or number field gets
        /// the value; an array of objects the number of its slots, each a blank placeholder; a text asset its path
        /// under Resources; a GameObject field the object of the scene's root script of that type (a message target);
        /// a field of an abstract component type a blank component of that kind; a reference "=other" the object the
        /// script's field "other" holds ("=other.N": its element N), "+Type" a new component of that type, "" none; "field.active" the active box
        /// of the object a field holds.</summary>
        static void SetValue(Component[] scripts, string path, string value, List<Component> sceneScripts)
        {
            string[] parts = path.Split('.');
            foreach (Component script in scripts)
            {
                setting = script;
                if (SetPath(script, parts, 0, value, sceneScripts)) return;
            }
            Console.WriteLine("player: " + scripts[0].GetType().Name + " has no field " + path + " for " + value);
        }

        /// <summary>The script whose Inspector value is being set.</summary>
        static Component setting;

        /// <summary>The objects the scene being built holds hidden.</summary>
        static readonly HashSet<GameObject> hidden = new HashSet<GameObject>();

        static bool SetPath(object target, string[] parts, int i, string value, List<Component> sceneScripts)
        {
            if (target is Array items)
            {
                // "field.2.member": that element only
                if (int.TryParse(parts[i], out int index))
                    return index < items.Length && SetPath(items.GetValue(index), parts, i + 1, value, sceneScripts);
                bool any = false;
                foreach (object item in items) any |= SetPath(item, parts, i, value, sceneScripts);
                return any;
            }
            // "field.active": the Inspector's active box of the object a field holds
            GameObject part = (target as GameObject) ?? (target as Component)?.gameObject;
            if (i > 0 && i == parts.Length - 1 && parts[i] == "active" && part != null && bool.TryParse(value, out bool active))
            {
                part.SetActive(active);
                return true;
            }
            FieldInfo f = target?.GetType().GetField(parts[i], InstanceFields);
            if (f == null) return false;
            if (i < parts.Length - 1) return SetPath(f.GetValue(target), parts, i + 1, value, sceneScripts);
            bool reference = f.FieldType == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType);
            GameObject blank = (f.GetValue(target) as GameObject) ?? (f.GetValue(target) as Component)?.gameObject;
            // "=field": the object another field of the script holds (one object the scene's scripts share)
            if (reference && value.StartsWith("="))
            {
                string[] from = value.Substring(1).Split('.');
                object shared = setting.GetType().GetField(from[0], InstanceFields)?.GetValue(setting);
                // "=field.N": element N of an array field
                if (from.Length > 1 && shared is Array all && int.TryParse(from[1], out int at) && at < all.Length) shared = all.GetValue(at);
                GameObject sharedObject = (shared as GameObject) ?? (shared as Component)?.gameObject;
                if (sharedObject == null) return false;
                // the blank made for it before is no object of the scene
                if (blank != null && blank != sharedObject) blank.SetActive(false);
                f.SetValue(target, f.FieldType == typeof(GameObject) ? sharedObject : (object)sharedObject.GetComponent(f.FieldType));
                return true;
            }
            // "": a reference the scene left empty
            if (reference && value.Length == 0)
            {
                if (blank != null) blank.SetActive(false);
                f.SetValue(target, null);
                return true;
            }
            // "+Type": a component of that type (the one the scene had where the field's type is abstract)
            if (reference && value.StartsWith("+") && target is Component adder)
            {
                f.SetValue(target, Placeholders.Make(FindType(value.Substring(1)), f.Name, adder.transform));
                return true;
            }
            // a text asset the scene held: the file of that path under the game's Resources
            if (f.FieldType == typeof(TextAsset))
            {
                f.SetValue(target, Resources.Load(value, typeof(TextAsset)));
                return true;
            }
            if (value == "inactive" && ((f.GetValue(target) as GameObject) ?? (f.GetValue(target) as Component)?.gameObject) is GameObject shown)
            {
                // an object the scene holds hidden until the code shows it (a root script's object stays so)
                shown.SetActive(false);
                hidden.Add(shown);
                return true;
            }
            // an array of objects the scene filled: the number of its slots, each a blank placeholder
            if (f.FieldType.IsArray && target is Component holder && int.TryParse(value, out int size)
                && (f.FieldType.GetElementType() == typeof(GameObject) || typeof(Component).IsAssignableFrom(f.FieldType.GetElementType())))
            {
                f.SetValue(target, Array.CreateInstance(f.FieldType.GetElementType(), size));
                Placeholders.Fill(holder);
                return true;
            }
            if (f.FieldType == typeof(string)) { f.SetValue(target, value); return true; }
            if (f.FieldType == typeof(int) && int.TryParse(value, out int number)) { f.SetValue(target, number); return true; }
            if (f.FieldType == typeof(GameObject) && sceneScripts.FirstOrDefault(c => c.GetType().FullName == value) is Component root)
            {
                f.SetValue(target, root.gameObject);
                return true;
            }
            // a reference of an abstract type (a UITweener) the scene gave a kind of: a blank object of that kind
            if (target is Component owner && f.FieldType.IsAbstract && typeof(Component).IsAssignableFrom(f.FieldType)
                && f.GetValue(target) == null && FindType(value) is Type kind && f.FieldType.IsAssignableFrom(kind))
            {
                f.SetValue(target, Placeholders.Make(kind, f.Name, owner.transform));
                return true;
            }
            return false;
        }

        static void AddButton(Component script, SceneButton b, Transform panel, GameObject go = null)
        {
            if (go == null && b.Field != null)
            {
                string[] parts = b.Field.Split('.');
                object v = script.GetType().GetField(parts[0], InstanceFields)?.GetValue(script);
                // an array's buttons: each element's object (or the object its "field.member" holds)
                if (v is Component[] each)
                {
                    foreach (Component e in each)
                    {
                        object part = parts.Length > 1 ? e.GetType().GetField(parts[1], InstanceFields)?.GetValue(e) : e;
                        if (part is Component pc) AddButton(script, b with { Field = null }, null, pc.gameObject);
                    }
                    return;
                }
                go = (v as GameObject) ?? (v as Component)?.gameObject;
                if (go == null) { Console.WriteLine("player: " + script.GetType().Name + " has no object in " + b.Field); return; }
            }
            else if (go == null)
            {
                go = new GameObject(b.Name ?? b.Function);
                go.transform.parent = panel;
                // a plain button: asking it for a game script (ATControler.ShowButton) finds none
                go.hasAllScripts = true;
            }
            UIButtonMessage button = go.AddComponent<UIButtonMessage>();
            button.target = script.gameObject;
            button.functionName = b.Function;
            go.isPlaceholder = true;
        }

        static void AddFieldChild(Component script, FieldChild fc)
        {
            // no field: a child of the root script's own object
            object v = fc.Field == null ? script : script.GetType().GetField(fc.Field, InstanceFields)?.GetValue(script);
            Transform parent = (v as GameObject)?.transform ?? (v as Component)?.transform;
            if (parent == null) return;
            // a child the scene has already (another script's reference) gets the button; else a blank one is made
            GameObject child = parent.Find(fc.Child)?.gameObject;
            if (child != null && fc.Function == null && fc.Script == null) return;
            if (child == null)
            {
                child = new GameObject(fc.Child);
                child.transform.parent = parent;
                child.hasAllScripts = fc.Script == null && fc.Function != null;
            }
            if (fc.Function != null)
            {
                UIButtonMessage button = child.AddComponent<UIButtonMessage>();
                // the script the field holds when it has the handler (a sub-screen's own button), else the root script
                button.target = v is Component holder && holder.GetType().GetMethod(fc.Function, InstanceFields) != null ? holder.gameObject : script.gameObject;
                button.functionName = fc.Function;
            }
            Type st = fc.Script == null ? null : FindType(fc.Script);
            if (st != null)
            {
                Component c = child.GetComponent(st) ?? child.AddComponent(st);
                Placeholders.Fill(c);
                foreach (var (path, value) in fc.Values) SetValue(new[] { c }, path, value, new List<Component>());
            }
            child.isPlaceholder = true;
        }
    }
}
