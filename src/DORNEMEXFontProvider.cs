/*
 * Persistent singleton that hands out two TextMeshPro font assets, regular and bold, and five
 * named UI colors, all set in the inspector. Every member is a read-only property over a
 * serialized field, so text code everywhere reads one shared set and changing it means editing the
 * asset, not code.
 */
using DORNEMEX.Types;
using TMPro;
using UnityEngine;

public class DORNEMEXFontProvider : MonoPersistentSingleton<DORNEMEXFontProvider>
{
    [SerializeField]
    TMP_FontAsset m_tmpro_regular;

    [SerializeField]
    TMP_FontAsset m_tmpro_bold;

    [SerializeField]
    Color regular_white;

    [SerializeField]
    Color light_grey;

    [SerializeField]
    Color regular_grey;

    [SerializeField]
    Color dark_grey;

    [SerializeField]
    Color regular_black;

    public TMP_FontAsset tmpro_regularFont
    {
        get
        {
            return m_tmpro_regular;
        }
    }

    public TMP_FontAsset tmpro_boldFont
    {
        get
        {
            return m_tmpro_bold;
        }
    }

    public Color regularWhiteColor
    {
        get
        {
            return regular_white;
        }
    }

    public Color lightGreyColor
    {
        get
        {
            return light_grey;
        }
    }

    public Color GreyColor
    {
        get
        {
            // The name GreyColor maps to the regular_grey field.
            return regular_grey;
        }
    }

    public Color darkGreyColor
    {
        get
        {
            return dark_grey;
        }
    }

    public Color regularBlackColor
    {
        get
        {
            return regular_black;
        }
    }
}
