/*
 * Fades a UITexture on each GUI pass by its camera-space x distance from the enclosing draggable
 * panel's scroll center, using a quartic falloff.
 */
using UnityEngine;

[AddComponentMenu("Ex2D/Utilities/Allow Alpha From X Location")]
public class AllowAlphaScaleFromLocX : MonoBehaviour 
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

		// The int cast truncates the distance to whole units before it is used in the curve.
		float xDistance = (int)Mathf.Abs( screenLocation.x - scrollCenter.x );
		// The alpha set below is (1 - d/1280)^4: d=0 gives 1, d=640 gives 0.0625, d=1280 gives 0.
		float xAlpha = Mathf.Pow( xDistance / 1280.0f - 1.0f , 2.0f );

		UITexture uitexture = gameObject.GetComponent<UITexture>();
		
		if (uitexture == null)
            return;

		uitexture.alpha = xAlpha * xAlpha;
	}
}
