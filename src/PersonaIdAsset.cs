/*
 * Asset form of PersonaId; all of its behavior comes from BaseIdAsset.
 */
using UnityEngine;

public class PersonaIdAsset : BaseIdAsset<string, PersonaId>
{
}
