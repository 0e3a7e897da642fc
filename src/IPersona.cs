/*
 * Describes a driver persona by its id: names, handle, verified flag, home town, car number,
 * character preset, AI skill, asset id and unlock key.
 */
using UnityEngine;

public interface IPersona : IIdResourceType<PersonaId>
{
    //text fields
    string driverName { get; }
    string firstName { get; }
    string lastName { get; }
    string twitterHandle { get; }
    bool isVerifiedPlayer { get; }

    string homeTown { get; }
    int carNumber { get; }
    string carNumberString { get; }
    string starDriverAssetName { get; }

    //Appearance
    TextAsset characterPreset { get; }

    //AI
    AISkill aiSkill { get; }

    //Asset File Names
    PersonaId assetId { get; }
    string unlockKey { get; }
}
