/*
 * Scrolls a draggable panel so a chosen object lands on a set point. Setting targetObject,
 * enabling the component or ending a drag calls Recenter, which measures the offset and passes it
 * to a spring animation.
 */
using UnityEngine;

/// <summary>
/// <para>※ このスクリプトは、UIDraggablePanelを座標移動させるのに使用しています。</para>
/// <para>これにより、強制的に対象座標にドラッグしてげ（目標次第では、移動に時間がかかるけど）移動させられることが 可能になりました、</para>
/// 
/// <para>■仕組みについては、</para>
/// <para>まず、最初に「Panel」と「Content」で処理してます、Panelがスクロールが見え、Contentがその中で動きます。</para>
/// <para>そして、下記の3つの計算の内容を説明してます、</para>
/// <para>・今のContentのポジション座標</para>
/// <para>・Panelのローカルポジション座標</para>
/// <para>・移動対象のContentのポジション座標</para>
/// 
/// <para>最後のステップで、計算してから、移動させます。</para>
/// 
/// </summary>
public class UITargetTo : MonoBehaviour
{
	public SpringPanel.OnFinished onFinished;
	public UIDraggablePanel mDrag;
	
	GameObject mTargetObject;
	
	public GameObject targetObject
	{
		get { return mTargetObject; }
		set
		{
			mTargetObject = value;
			Recenter();
		}
	}

	void OnEnable () { Recenter(); }

	/// <summary>
	/// <para>ドラッグ終えたら、指定してオブジェクトを表示させる</para>
	/// </summary>
	void OnDragFinished() { if (enabled) Recenter(); }

	/// <summary>
	/// <para>※この計算方式は</para>
	/// <para>２つの座標の差をだす、つまりp1-p2,</para>
	/// <para>２つの座標は同じ得物差は移動しなくて、別の座標なら移動したいの分が現れる、■取り方：１つ目の座標 - ２つ目の座標</para>
	/// 
	/// <para>「Content」は下記の３つを使っている、目標次第で変えていく</para>
	/// <para>１、「Content」のポジション座標　　　　→　　普通</para>
	/// <para>２、ドラッグした「Panel」のローカルポジション座標　→　　普通上下左右</para>
	/// <para>３、目標の「Content」のポジションの座標　→　　そして目標上下左右で計算してる「ポジション座標の差」</para>
	/// </summary>
	public void Recenter ()
	{
		// The target is cleared at the end of Recenter, so later enables or drag ends do nothing
		// until a new target is set.
		if (mTargetObject == null) return;
		Transform a = mDrag.panel.cachedTransform;
		Vector3 b = targetPosition;
		b = a.parent.TransformPoint(b);
		// Clearing the momentum stops leftover drag motion from fighting the spring.
		mDrag.currentMomentum = Vector3.zero;
		Vector3 c = a.InverseTransformPoint(mTargetObject.transform.position);
		Vector3 d = a.InverseTransformPoint(b);
		// Both points are in the panel's local space, so with the object at x=300 and the goal at
		// x=100, e.x is 200 and the panel springs to localPosition.x minus 200.
		Vector3 e = c - d;
		// Axes with a drag scale of 0 cannot scroll, so they keep their position.
		if (mDrag.scale.x == 0f) e.x = 0f;
		if (mDrag.scale.y == 0f) e.y = 0f;
		if (mDrag.scale.z == 0f) e.z = 0f;
		SpringPanel.Begin(mDrag.gameObject, a.localPosition - e, springStrength).onFinished = onFinished;
		mTargetObject = null;
	}
	/// <summary>
	/// The goal point is read in the panel parent's coordinate space.
	/// </summary>
	public Vector3 targetPosition;
	public float springStrength = 8f;
}
