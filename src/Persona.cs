/*
 * A ScriptableObject asset describing one driver persona: names, hometown, social handle, car
 * number as both int and string, a star-driver asset name, a character preset, AI skill and an
 * unlock key, all exposed read-only. Its id comes from a referenced PersonaIdAsset rather than a
 * stored value. Editor tooling creates the asset first and then calls InitNewPersonaInEditor,
 * because ScriptableObjects cannot take constructor parameters.
 */
using System.Diagnostics;
using UnityEngine;

[System.Serializable]
public class Persona : ScriptableObject, IPersona, IIdResourceType<PersonaId>
{
    [SerializeField]
    private PersonaIdAsset _id_asset;

    [SerializeField]
    private string			_full_name;
    [SerializeField]
    private string			_first_name;
    [SerializeField]
    private string			_last_name;
    [SerializeField]
    private string			_home_town;
    [SerializeField]
    private string			_twitter_handle;
    [SerializeField]
    private string          _car_number_string;
    [SerializeField]
    private int             _car_number;
	[SerializeField]
	private string			_starDriverAssetName;
	[SerializeField]
	private TextAsset 		_characterPreset;

    [SerializeField]
    private AISkill _ai_skill;
    [SerializeField]
    private string _unlock_key;

    /// <summary>
    /// Both id and assetId read the same PersonaIdAsset, so they always agree; a missing asset
    /// reference throws on access.
    /// </summary>
    public PersonaId id
    {
        get { return _id_asset.id; }
    }
    public PersonaId assetId
    {
        get { return _id_asset.id; }
    }

	/// <summary>
	/// Returns the stored full name; nothing here derives it from first and last name, so the two
	/// can differ.
	/// </summary>
	public string driverName
	{
		get { return _full_name; }
	}

	public string firstName
	{ 
		get { return _first_name; } 
	}

	public string lastName
	{ 
		get { return _last_name; } 
	}

    public string twitterHandle
    {
        get { return _twitter_handle; }
    }

	public bool isVerifiedPlayer
	{
		// Fixed at false for every persona asset of this type.
		get { return false; }
	}

	public string homeTown
	{
		get { return _home_town; }
	}

    public int carNumber
    {
        get { return _car_number; }
    }

    public string carNumberString
    {
        // Stored separately from the int car number; nothing in this class keeps the two in sync.
        get { return _car_number_string; }
    }

	public string starDriverAssetName
	{
		get { return _starDriverAssetName; }
	}

	public TextAsset characterPreset
	{
		get { return _characterPreset;}
	}

    public AISkill aiSkill
    {
        get { return _ai_skill; }
    }
    public string unlockKey
    {
        get { return _unlock_key; }
    }

    /// <summary>
    /// A comparison for List.Sort: last name first, then first name. For example, Smith Ann sorts
    /// before Smith Bob. string.Compare is culture-sensitive and places null before any string.
    /// </summary>
    public static int SortByLastName(IPersona a, IPersona b)
    {
        int c = string.Compare(a.lastName, b.lastName);
        if (c != 0)
        {
            return c;
        }
        return string.Compare(a.firstName, b.firstName);
    }

    #region Editor support
    /*
     * Unity doesn't support creation of scriptable objects with parameters.
     * This solution passes in the parameters after the creation.
     * Required for Editor based instantiation of ScriptableObjects.
     **/
    [Conditional("UNITY_EDITOR")]
    public void InitNewPersonaInEditor(PersonaIdAsset id_asset)
    {
        // Conditional means calls compile away outside UNITY_EDITOR builds. The new AISkill has
        // every rating and its chase weight at 0, unlike the 200 that CreateBogus sets.
        _id_asset = id_asset;
        _ai_skill = new AISkill();
    }
    #endregion
}
