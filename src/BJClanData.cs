/*
 * Declares BJClanData, a plain class with no fields, properties or methods.
 */
using UnityEngine;





public class BJClanData
{


}
