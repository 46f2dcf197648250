/*
 * Rebuilds a row of star sprites under a grid, one star per grade point, and asks the grid to lay
 * them out again.
 */
using UnityEngine;

public class MerInfoGradeBox : MonoBehaviour
{
	public UIAtlas gradeImgAtlas;
	public ETMGrid grid;

	public void SetGrade(int grade)
	{
		// Old stars are removed first so that the count matches the new grade.
		foreach (Transform child in grid.transform)
		{
			Destroy(child.gameObject);
		}

		// A grade of zero or less leaves the grid empty.
		for (int inx = 0;inx < grade;++inx )
		{
			GameObject gradeObj = new GameObject("grade image");

			UISprite sprite = gradeObj.AddComponent<UISprite>();
			sprite.atlas = gradeImgAtlas;
			sprite.spriteName = "common_global_info_mark_star";
			gradeObj.gameObject.transform.parent = grid.gameObject.transform;
			gradeObj.transform.localScale = new Vector3(15, 15, 1);
			gradeObj.transform.localPosition = UnityEngine.Vector3.zero;
		}
		grid.repositionNow = true;
	
	}

}
