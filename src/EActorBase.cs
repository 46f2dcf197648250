/*
 * Empty subclass that adds nothing to EActorStatus.
 */
using UnityEngine;

public class EActorBase : EActorStatus
{

}
