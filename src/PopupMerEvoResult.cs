/*
 * Shows the outcome of an evolution. It rebuilds four avatar slots, each with its grade stars,
 * then starts two tweens. Only when the first tween completes do the description, the effect and
 * the sound appear. The owning popup sets `popupClosed`, and `Exit` invokes it before this object
 * hides itself.
 */
using UnityEngine;

public class PopupMerEvoResult : MonoBehaviour
{
    public delegate void PopupClosed();

    public ETweenBox ani = null;
    public ETweenBox ani2Txt = null;
    public UILabel txtDesc = null;

    public GameObject avatarHolderMat1 = null;
    public GameObject avatarHolderMat2 = null;
    public GameObject avatarHolderMer = null;
    public GameObject avatarHolderEvo = null;

    public ETMGrid avatarGradeMat1;
    public ETMGrid avatarGradeMat2;
    public ETMGrid avatarGradeMer;
    public ETMGrid avatarGradeEvo;

    public GameObject fxEffectBox;
    public PopupMerEvoResult.PopupClosed popupClosed;
    
    /// <summary>
    /// Every slot is rebuilt before any animation starts. The caller passes whatever its second
    /// material slot holds, so `mat2` can be null; `MakeAvatar` then leaves that slot empty and
    /// hides its stars.
    /// </summary>
    public void SetData(MercenaryInfo mer, MercenaryInfo mat1, MercenaryInfo mat2, MercenaryInfo evo)
    {
        MakeAvatar(avatarHolderEvo, avatarGradeEvo, evo);
        MakeAvatar(avatarHolderMat1, avatarGradeMat1, mat1);
        MakeAvatar(avatarHolderMat2, avatarGradeMat2, mat2);
        MakeAvatar(avatarHolderMer, avatarGradeMer, mer);

        txtDesc.text = DataString.Get("EVO_COMPLETE", "<>NAME<>", evo.mForm.name);
        // The text is filled now but hidden until `AniComplete`, so it appears only after the
        // tween has finished.
        txtDesc.gameObject.SetActive(false);

        ani.onComplete = AniComplete;
        ani.Run();
        ani2Txt.Run();
    }

    void AniComplete(ETweenBox tween)
    {
        txtDesc.gameObject.SetActive(true);
		UIUtil.MakeEffectFX("e_9006",fxEffectBox);
        ESoundManager.Instance.Play("event_42");
        ATManager.getInstance().ShowSubContent();
    }
    /// <summary>
    /// Old children of the holder are destroyed on every call, so reusing the popup never stacks
    /// avatars. Grade stars are the grid's children, and the first `grade` of them are switched on.
    /// For example, grade 3 in a grid of 5 shows the first three and hides the last two.
    /// </summary>
    void MakeAvatar(GameObject holder, ETMGrid grid, MercenaryInfo mer)
    {
        foreach (Transform tr in holder.transform)
        {
            Destroy(tr.gameObject);
        }
        if (mer == null)
        {
            foreach (Transform tr in grid.transform)
            {
                tr.gameObject.SetActive(false);
            }
            return;
        }
        AvatarUtil.MakeAvatarWithUI(mer.mForm.avaid, holder.transform, false, mer);

        int cnt = 0;
        foreach (Transform tr in grid.transform)
        {
            tr.gameObject.SetActive(cnt < mer.mForm.grade);
            ++cnt;
        }
        grid.repositionNow = true;
    }

    /// <summary>
    /// `popupClosed` runs first; the evolution popup sets it to its own `PopupClosed`, which
    /// refreshes the Inn and closes that popup too.
    /// </summary>
    void Exit(GameObject go)
    {
        popupClosed();
        ATManager.getInstance().ShowSubContent();
        gameObject.SetActive(false);
    }

}
