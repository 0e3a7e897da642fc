/*
 * A header row with no value of its own: GetValue returns -1, and Left, Right and SetDefaultValue
 * do nothing.
 */
using UnityEngine;
using Overlay;
using TMPro;

public class GarageSectionLabel : AIntGarageOptionController
{
    public override float GetValue()
    {
        return -1.0f;
    }

    public override void Left()
    {

    }

    public override void Right()
    {

    }

    public override void SetDefaultValue()
    {

    }
}
