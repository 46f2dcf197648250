/*
 * Declares an empty component that adds no fields or behavior.
 */
using UnityEngine;
using renvevia;

public class SDK4Daum : MonoBehaviour
{
}
