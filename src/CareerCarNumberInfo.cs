/*
 * Designer-made asset describing one career car number: its id, numeric value, display and menu
 * strings, digit sprites and a font index. The two offset properties take the last two characters
 * of the car number string, turn each into a digit and ask CareerCarNumberHelper for the font's
 * left kerning of the tens digit and right kerning of the ones digit.
 */
using UnityEngine;
using System;

/// <summary>
/// A ScriptableObject that contains information about a car number.
/// </summary>
[Serializable]
[CreateAssetMenu(fileName="New Career Car Number.asset", menuName="DORNEMEX/CareerCarNumberInfo")]
public class CareerCarNumberInfo : ScriptableObject, ICareerCarNumberInfo, IIdResourceType< CareerCarNumberId >
{
	[SerializeField]
	private CareerCarNumberId _id;

	[SerializeField]
	private int	_carNumber;

	[SerializeField]
	private string _carNumberString;

    [SerializeField]
    private string _menuNumberString;

	[SerializeField]
    private Sprite _tensDigitNumTexture;

    [SerializeField]
	private Sprite _numTexture;

	[SerializeField]
	private Sprite _numSmallTexture;

    /// <summary>
    /// Passed unchanged to CareerCarNumberHelper.GetNumberKerning, where 0 always gives a zero
    /// offset.
    /// </summary>
    [SerializeField]
    private int _font;    // 0 = default (from artist), 1 - sans, 2 - allan, 3 - gill, 4 - din


    /// <summary>
    /// Counts pos characters back from the end and turns that character into its digit value, so
    /// for "24" pos 2 gives '2' and 2; a string shorter than pos, or null, gives -1, which
    /// GetNumberKerning treats as out of range and answers with 0.
    /// </summary>
    private static int get_digit( string s, int pos )
    {
        if( s != null && s.Length >= pos )
        {
            char p = s[ s.Length - pos ];
            return p - '0';
        }

        return -1;
    }

    private static int get_tens_digit( string numstr )
    {
        return get_digit( numstr, 2 );
    }

    private static int get_ones_digit( string numstr )
    {
        return get_digit( numstr, 1 );
    }


    public int carNumber { get { return _carNumber; } }
    public string carNumberString { get { return _carNumberString; } }
    public string menuNumberString { get { return _menuNumberString; } }
	public Sprite tensDigitNumTexture { get { return _tensDigitNumTexture; } }
	public Sprite numTexture { get { return _numTexture; } }
	public Sprite numSmallTexture { get { return _numSmallTexture; } }
    /// <summary>
    /// For a single-digit string such as "7" the tens digit is -1, so this offset is 0 and only the
    /// ones digit is kerned.
    /// </summary>
    public float tensDigitOffset { get { return DORNEMEX.CareerCarNumberHelper.GetNumberKerning( _font, get_tens_digit( _carNumberString ), DORNEMEX.CareerCarNumberHelper.KerningPlacement.LEFT ); } }
    public float onesDigitOffset { get { return DORNEMEX.CareerCarNumberHelper.GetNumberKerning( _font, get_ones_digit( _carNumberString ), DORNEMEX.CareerCarNumberHelper.KerningPlacement.RIGHT ); } }
	public CareerCarNumberId id { get { return _id; } }
}
