/*
 * A garage item backed by two parallel serialized lists: a true value and a display string at the
 * same index. Looking up an index from a true value picks the entry whose true value is nearest.
 * The CSV import hook reports success without reading its input.
 */
using System.Collections.Generic;
using UnityEngine;

public class ListGarageItemsCSVImportData
{
    public float trueVals;
    public string displayVals;
}

[System.Serializable]
public class ListGarageItems : ScriptableObject, IGarageItem, ICSVImporter<ListGarageItemsCSVImportData>
{
    [SerializeField]
    private List<float> _trueVals = new List<float>();
    [SerializeField]
    private List<string> _displayVals = new List<string>();

    public bool ImportFromCSVData(ListGarageItemsCSVImportData csv)
    {
        return true;
    }

    /// <summary>
    /// A linear scan in which ties keep the earlier index; for example, with values [1, 2, 3] and
    /// input 2.5, both index 1 and index 2 are 0.5 away, and 1 is returned. An empty list gives -1.
    /// </summary>
    private int get_nearest(float value)
    {
        float mindist = 0f;
        int closest_item = -1;
        for (int i = 0; i < _trueVals.Count; i++)
        {
            float dist = Mathf.Abs(value - _trueVals[i]);
            if (closest_item < 0 || dist < mindist)
            {
                mindist = dist;
                closest_item = i;
            }
        }
        return closest_item;
    }

    #region MonoBehaviour Callback methods
    void OnEnable()
    {
    }
    #endregion

    #region IGarageItem
    public int Count()
    {
        // The count comes from _trueVals alone, so _displayVals needs an entry at every index up
        // to it.
        return _trueVals.Count;
    }

    public string GetDisplayValue(int idx)
    {
        return _displayVals[idx];
    }

    public float GetTrueValue(int idx)
    {
        return _trueVals[idx];
    }

    public int FindIdxFromTrueValue(float v)
    {
        return get_nearest(v);
    }
    #endregion
}
