/*
 * Declares an empty MonoBehaviour that can be attached to a GameObject.
 */
using UnityEngine;

public class LineAdsExtenstion : MonoBehaviour {
}
