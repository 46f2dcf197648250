/*
 * Same fade as AllowAlphaScaleFromLocX, but the alpha is capped at 70 percent.
 */
using UnityEngine;

[AddComponentMenu("Ex2D/Utilities/Allow Alpha From X Location2")]
public class AllowAlphaScaleFromLocX2 : MonoBehaviour 
{
    public void OnGUI ()	
	{
		if( Camera.main == null ) { return; }

		Camera cam = Camera.main;

		UIDraggablePanel dp = NGUITools.FindInParents<UIDraggablePanel>( gameObject);
		Vector4 cr = dp.panel.clipRange;
		Transform t = dp.panel.cachedTransform;
		Vector3 scrollCenter = t.localPosition;
		scrollCenter.x += cr.x;
		scrollCenter.y += cr.y;
		
		Vector3 screenLocation = cam.transform.InverseTransformPoint(transform.position);

		float xDistance = (int)Mathf.Abs( screenLocation.x - scrollCenter.x );
		float xAlpha = Mathf.Pow( xDistance / 1280.0f - 1.0f , 2.0f );

		UITexture uitexture = gameObject.GetComponent<UITexture>();
		
		if (uitexture == null)
            return;

		// The curve is (1 - d/1280)^4 times 0.7: d=0 gives 0.7, d=640 gives about 0.044.
		uitexture.alpha = xAlpha * xAlpha * 0.7f;
	}
}
