/*
 * Typed string identifier for driver victories, built on BaseIdType.
 */
using UnityEngine;
using DORNEMEX.Types;


public class DriverVictoryId : BaseIdType< string, DriverVictoryId >
{
	public DriverVictoryId() { }

	public DriverVictoryId( string val ) : base( val ) { }
}
