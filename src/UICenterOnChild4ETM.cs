using UnityEngine;

/// <summary>
/// Sits on the grid inside a UIDraggablePanel and brings one child to the panel's centre (moved
/// right by offSetX): after a drag the child nearest the centre, or the child Recenter is given.
/// centeredObject is that child; onFinished runs once the panel has arrived.
/// </summary>
public class UICenterOnChild4ETM : MonoBehaviour
{
	public delegate void OnFinished();

	public OnFinished onFinished;

	public float springStrength = 8f;

	/// <summary>Horizontal distance of the centring point from the panel's centre.</summary>
	public float offSetX;

	private UIDraggablePanel mDrag;

	private GameObject mCenteredObject;

	public GameObject centeredObject { get { return mCenteredObject; } }

	public GameObject GetCenterChild()
	{
		return mCenteredObject;
	}

	void OnEnable() { Recenter(); }

	void OnDragFinished() { if (enabled) Recenter(); }

	private bool FindPanel()
	{
		if (mDrag == null)
		{
			mDrag = NGUITools.FindInParents<UIDraggablePanel>(gameObject);
			if (mDrag == null)
			{
				Debug.LogWarning(GetType() + " requires " + typeof(UIDraggablePanel) + " on a parent object in order to work");
				enabled = false;
				return false;
			}
			mDrag.onDragFinished += OnDragFinished;
		}
		return mDrag.panel != null;
	}

	/// <summary>The centring point in world space.</summary>
	private Vector3 PanelCenter()
	{
		Vector4 clip = mDrag.panel.clipRange;
		Transform dt = mDrag.panel.cachedTransform;
		Vector3 center = dt.localPosition;
		center.x += clip.x + offSetX;
		center.y += clip.y;
		return dt.parent.TransformPoint(center);
	}

	/// <summary>Centres the active child nearest to the centring point.</summary>
	public void Recenter()
	{
		if (!FindPanel())
		{
			return;
		}
		Vector3 center = PanelCenter();
		float min = float.MaxValue;
		Transform closest = null;
		foreach (Transform t in transform)
		{
			if (!t.gameObject.activeInHierarchy)
			{
				continue;
			}
			float sqr = (t.position - center).sqrMagnitude;
			if (sqr < min)
			{
				min = sqr;
				closest = t;
			}
		}
		if (closest != null)
		{
			CenterOn(closest, true);
		}
	}

	/// <summary>Centres target: sliding the panel there when animate, else moving it at once.</summary>
	public void Recenter(Transform target, bool animate)
	{
		if (target == null || !FindPanel())
		{
			return;
		}
		CenterOn(target, animate);
	}

	private void CenterOn(Transform target, bool animate)
	{
		mCenteredObject = target.gameObject;

		Transform dt = mDrag.panel.cachedTransform;
		Vector3 cp = dt.InverseTransformPoint(target.position);
		Vector3 cc = dt.InverseTransformPoint(PanelCenter());
		Vector3 offset = cp - cc;

		// Axes the panel does not drag on stay where they are.
		if (mDrag.scale.x == 0f) offset.x = 0f;
		if (mDrag.scale.y == 0f) offset.y = 0f;
		if (mDrag.scale.z == 0f) offset.z = 0f;

		mDrag.currentMomentum = Vector3.zero;

		if (animate)
		{
			SpringPanel.Begin(mDrag.gameObject, dt.localPosition - offset, springStrength).onFinished = SpringFinished;
		}
		else
		{
			mDrag.MoveRelative(-offset);
			SpringFinished();
		}
	}

	private void SpringFinished()
	{
		if (onFinished != null)
		{
			onFinished();
		}
	}
}
