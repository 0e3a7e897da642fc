/*
 * Property attributes that each carry one float bound, a minimum or a maximum, for serialized
 * fields.
 */
using UnityEngine;

public class MinValueAttribute : PropertyAttribute
{
    public float Min;

    public MinValueAttribute(float min) {
        this.Min = min;
    }
}

public class MaxValueAttribute : PropertyAttribute
{
    public float Max;


    public MaxValueAttribute(float min) {
        this.Max = min;
    }
}
