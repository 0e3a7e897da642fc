using System;
using DORNEMEX;
using PhysicsObjects;

/// <summary>
/// Builds the fixed value files the simulation reads at race start: the chassis physics set, car
/// bones, AI catch-up table and league driver ranks.
/// </summary>
public static class DLLGameDataHelper
{
    private static ICarPhysicsData[] all_chassis()
    {
        return new ICarPhysicsData[] {
            new SprintCupChassis(), new XfinityChassis(), new TruckChassis(), new EldoraTruckChassis(),
            new DirtBankedChassis(), new DirtFlatChassis(), new DirtRoadChassis(),
        };
    }

    private static ICarPhysicsData find_chassis(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        foreach (ICarPhysicsData c in all_chassis())
        {
            if (string.Equals(c.FriendlyName(), name, StringComparison.OrdinalIgnoreCase))
            {
                return c;
            }
        }
        return null;
    }

    private static ICarPhysicsData league_chassis(LeagueType league)
    {
        switch (league)
        {
        case LeagueType.XFINITY: return new XfinityChassis();
        case LeagueType.TRUCK:   return new TruckChassis();
        case LeagueType.DIRT:    return new DirtFlatChassis();
        default:                 return new SprintCupChassis();
        }
    }

    /// <summary>
    /// The track's chassis by name (the dirt chassis in the dirt league, when the track names one),
    /// else the league's standard chassis.
    /// </summary>
    public static ICarPhysicsData GetDefaultChassisData(LeagueType league, string chassis_name, string dirt_chassis_name)
    {
        ICarPhysicsData c = null;
        if (league == LeagueType.DIRT)
        {
            c = find_chassis(dirt_chassis_name);
        }
        if (c == null)
        {
            c = find_chassis(chassis_name);
        }
        return c ?? league_chassis(league);
    }

    public static void AddSomeGameObjects(CValueFileObjectCollectionProvider dst, ICarPhysicsData chassis,
                                          DORNEMEX.TrackData.DriverRankingCategory drc,
                                          DORNEMEX.TrackData.HighLineCategory hlc)
    {
        dst.AddCollection(PhysicsVALCreator.MakePhysicsVAL("stock.car/physics.val", chassis));
        dst.AddCollection(CarBones.MakeStockCarBoneVAL());
        dst.AddCollection(CarBones.MakePaceCarBoneVAL());
        dst.AddCollection(AIObjects.MakeCatchupVAL());
        dst.AddCollection(GameObjects.MakeLeagueVAL(drc, hlc));
    }
}
