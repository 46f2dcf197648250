/*
 * An Additive whose constructor and Add override are both empty.
 */
using BRANOVIA;
using UnityEngine;

public class Additive220 : Additive
{
    public Additive220()
    {
    }

    public override void Add()
    {
    }
}
