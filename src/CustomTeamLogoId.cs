/*
 * Typed string identifier for custom team logo assets, built on BaseIdType.
 */
using DORNEMEX.Types;


[System.Serializable]
public class CustomTeamLogoId : BaseIdType< string, CustomTeamLogoId >
{
    public CustomTeamLogoId() { }
    private CustomTeamLogoId( string val ) : base( val ) { }
}
