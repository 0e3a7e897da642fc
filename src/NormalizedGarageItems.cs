/*
 * Describes a garage setting as a stepped range of display values, from _limitMin to _limitMax in
 * _step increments. Each display value is mapped linearly into the true range according to where
 * it sits within the display range. An integer index ties the parts together: Count gives the
 * number of steps, GetDisplayValue formats a step, GetTrueValue maps it, and FindIdxFromTrueValue
 * inverts that mapping by a nearest search. The CSV import hook returns true without copying
 * anything.
 */
using UnityEngine;

public class NormalizedGarageItemsCSVImportData
{
    public string garagePart;
    public float trueMin;
    public float trueMax;
    public float displayMin;
    public float displayMax;
    public float limitMin;
    public float limitMax;
    public float step;
    public int decimalPoints;
    public int spacesBeforeSuffix;
    public string suffix;
}

[System.Serializable]
public class NormalizedGarageItems : ScriptableObject, IGarageItem, ICSVImporter<NormalizedGarageItemsCSVImportData>
{
    [SerializeField]
    private string _garagePart;
    [SerializeField]
    private float _trueMin;
    [SerializeField]
    private float _trueMax;
    [SerializeField]
    private float _displayMin;
    [SerializeField]
    private float _displayMax;
    [SerializeField]
    private float _limitMin;
    [SerializeField]
    private float _limitMax;
    [SerializeField]
    private float _step;
    [SerializeField]
    private int _decimalPoints;
    [SerializeField]
    private int _spacesBeforeSuffix;
    [SerializeField]
    private string _suffix;

    public string garagePart
    {
        get { return _garagePart; }
    }

    public bool ImportFromCSVData(NormalizedGarageItemsCSVImportData csv)
    {
        return true;
    }

    private int steps()
    {
        // Counts both endpoints, and rounding absorbs float error; for example, limits 10 to 20
        // with step 0.5 give 10 / 0.5 + 1 = 21 steps.
        return Mathf.RoundToInt((_limitMax - _limitMin) / _step + 1);
    }

    private float get_true_value(int idx)
    {
        // Worked example: display range 0 to 100, true range 0 to 1, _limitMin 10, _step 5 and idx
        // 2 give display value 20, normalized 0.2, and a true value of 0.2.
        float normalized = (_limitMin + idx * _step - _displayMin) / (_displayMax - _displayMin) ;
        return (_trueMax - _trueMin) * normalized + _trueMin;
    }

    /// <summary>
    /// Recomputes every step's true value on each call; ties keep the lower index, and -1 comes
    /// back when there are no steps.
    /// </summary>
    private int get_nearest(float value)
    {
        float mindist = 0f;
        int closest_item = -1;
        int steps_count = steps();
        for (int i = 0; i < steps_count; i++)
        {
            float dist = Mathf.Abs(value - get_true_value(i));
            if (closest_item < 0 || dist < mindist)
            {
                mindist = dist;
                closest_item = i;
            }
        }
        return closest_item;
    }

    #region IGarageItem
    public int Count()
    {
        return steps();
    }

    public string GetDisplayValue(int idx)
    {
        // The "N" format adds group separators according to the current culture; for example,
        // 1234.5 with 1 decimal, 1 space and suffix "lb" gives "1,234.5 lb" in en-US.
        string format = "N" + _decimalPoints.ToString();
        string display = (_limitMin + idx * _step).ToString(format);
        for (int i = 0; i < _spacesBeforeSuffix; i++)
        {
            display += " ";
        }
        display += _suffix;
        return display;
    }

    public float GetTrueValue(int idx)
    {
        return get_true_value(idx);
    }

    public int FindIdxFromTrueValue(float v)
    {
        return get_nearest(v);
    }
    #endregion
}
