/*
 * Shows one mercenary as a slot. SetData picks one of two face sprites by the form's atlas index,
 * shows one star per grade point, and asks the grid to lay out again. A click opens the mercenary
 * info popup.
 */
using UnityEngine;

public class CaptureMerSlot : MonoBehaviour
{
    public UISprite[] faces = new UISprite[2];
    public UISprite[] stars = new UISprite[6];
    private UISprite face;
    public ETMGrid grid;
    private MercenaryInfo _mer;

    public void SetData(MercenaryInfo mer)
    {
        _mer = mer;
        Refrash();
    }

    private void Refrash()
    {
        faces[0].gameObject.SetActive(false);
        faces[1].gameObject.SetActive(false);

        FaceLoader.Instance.SetFaces(faces);
        // atlas_index must be 0 or 1, the two entries of faces. Both faces are hidden first, so
        // only the chosen one stays visible.
        face = faces[_mer.mForm.atlas_index];

        face.gameObject.SetActive(true);
        face.spriteName = _mer.mForm.face;
        int grade = _mer.mForm.grade;
        int len = stars.Length;
        // With grade 3, stars 0 to 2 are shown and 3 to 5 are hidden. A grade of 6 or more shows
        // all six.
        for (int i = 0; i < len; ++i)
        {
            if (i < grade)
                stars[i].gameObject.SetActive(true);
            else
                stars[i].gameObject.SetActive(false);
        }

        grid.width = 20;
        grid.repositionNow = true;
    }

    void OnClick()
    {
        if (_mer != null)
        {
            PopupMerInfo.Show(_mer);
        }
    }
}
