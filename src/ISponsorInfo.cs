/*
 * Describes a sponsor by its id: name, text, payouts, position, fan and alignment requirements,
 * rank, logo index, car model and paint skin index.
 */
using DORNEMEX.CarManager;
using UnityEngine;

public interface ISponsorInfo : IIdResourceType<SponsorId>
{
    string sponsorName { get; }
    string description { get; }
    int perRacePayout { get; }
    int signingBonus { get; }
    int posReq { get; }
    int fanReq { get; }
    int alignReq { get; }
    int rank { get; }
    int logoIdx { get; }

    DORNEMEX.CarManager.CarModel model { get; }
    int paintKitSkinIdx { get; }
}
