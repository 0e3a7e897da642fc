/*
 * Serialized list of persona asset warehouse entries, exposed whole through map for callers to
 * search.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class MasterPersonaAssetMap : ScriptableObject
{
    #region Member Variables
    [SerializeField]
    private List<PersonaAssetWarehouseInfo> m_map;
    #endregion

    #region Public Methods
    public List<PersonaAssetWarehouseInfo> map
    {
        get { return m_map; }
    }
    #endregion
}
