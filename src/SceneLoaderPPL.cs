/*
 * Loading-screen behaviour that shows a random mercenary card, then loads the static scene two
 * seconds after Start. Start picks an entry from DataPPLMer.list and looks up its mercenary. It
 * then fills in the name, grade markers, type sprites, up to three skill icons and the hunt, gacha
 * and evo labels, and builds the avatar.
 */
using UnityEngine;
using System.Collections;

public class SceneLoaderPPL : MonoBehaviour {
    public static string scene;

    public GameObject avatarHolder;
    public UILabel txtName;
    public ETMGrid grade;
    public UISprite battleTypeBadge;
    public UISprite txtBattleType;
    public UILabel hunt;
    public UILabel gacha;
    public UILabel evo;
    public UISprite[] skills = new UISprite[3];

    void Start(){
        EAvatar.ResetAvatarData();
        // An empty list fails here.
        DataFormPPLMer data = DataPPLMer.list[Random.Range(0, DataPPLMer.list.Length)];
        DataFormMercenary merData = GameData.Instance.mMercenaries.GetMercenary(data.merInfoNo);

        txtName.text = data.nick + " " + merData.name;
        txtName.color = MercenaryUtil.GetMerColorByBattleType(merData.battleType);

        int count = 0;
        // Shows the first merData.grade children of the grid and hides the rest: with grade 3 and
        // five children, children 0 to 2 stay active.
        foreach(Transform tr in grade.transform){
            tr.gameObject.SetActive(count < merData.grade);
            ++count;
        }
        grade.Reposition(false);

        //포지션 타입 스프라이트 이름 변경
        battleTypeBadge.spriteName = MercenaryUtil.GetMerTypeRange("position_type_badge_", merData.battleType, merData.attackType);

        // 용병 타입 스프라이트 이름 변경
        txtBattleType.spriteName = MercenaryUtil.GetMerTypeString("ui_base_type_", merData.battleType);
        txtBattleType.MakePixelPerfect();

        //스킬 스프라이트 이름 변경
        System.Collections.Generic.List<DataFormMercSkill> listSkill = GameData.Instance.mMercSkills.Gets(merData.merInfoNo);
        count = 0;
        // Fills slots in skill-list order and stops once every slot in skills is used. Slots
        // beyond the skill count keep their previous state.
        foreach (DataFormMercSkill skill in listSkill) {
            DataFormSkill skillData = GameData.Instance.mSkills.Get(skill.skillInfoNo);
            FaceLoader.Instance.SetIcon(skills[count], skillData.icon);

            skills[count].gameObject.SetActive(true);
            skills[count].spriteName = skillData.icon;
            skills[count].MakePixelPerfect();

            if (++count >= skills.Length) break;
        }

        // A zero value grays the label at half alpha, and a nonzero value keeps the label's
        // existing look.
        if(data.hunt == 0){
            hunt.color = Color.gray;
            hunt.alpha = 0.5f;
        }
        if(data.gacha == 0){
            gacha.color = Color.gray;
            gacha.alpha = 0.5f;
        }
        if(data.evo == 0){
            evo.color = Color.gray;
            evo.alpha = 0.5f;
        }


        AvatarUtil.MakeAvatar(merData.avaid, avatarHolder.transform, false);


        StartCoroutine(ChangeSceneDelay());

        // StartCoroutine returns at the coroutine's first yield, so this runs immediately, not
        // after the two-second delay.
        ESoundManager.Instance.UnLoadMemory();
    }
    IEnumerator ChangeSceneDelay() {
        yield return new WaitForSeconds(2.0f);
        Application.LoadLevel(scene);
    }
}
