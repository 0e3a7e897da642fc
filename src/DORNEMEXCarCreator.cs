/*
 * Creates every car in a car list within the physics system by filling in one construction record
 * per car and passing it to PhysDLL.PhysicsCreateCar. Cars are created in list order, and each
 * car's list position becomes its car number. make_cardata fills the fields common to all types,
 * and the player and ghost/net branches then adjust flags or extra. An unknown car type triggers a
 * debug assert.
 */
using System;
using UnityEngine;

public class DORNEMEXCarCreator
{
    // This function determines the flags that will be written to the game world.
    // In particular, we are interested in 'cartype'.
    private static PhysType.CarPhobConstructionData make_cardata(int car_idx,
        PhysType.CarType cartype)
    {
        PhysType.CarPhobConstructionData request = new PhysType.CarPhobConstructionData();

        // Records the record's unmanaged size as computed by Marshal.SizeOf, so the physics side
        // receives the layout size of this type.
        request.size = System.Runtime.InteropServices.Marshal.SizeOf(request);
        request._offset = 0;

        request.mass = 0;
        request.mx = 0.0f;
        request.my = 0.0f;
        request.mz = 0.0f;

        request.cartype = (int)cartype;
        // Each known car type maps to its own phobtype constant; for any other type the assert
        // fires and phobtype keeps its default of zero.
        switch (cartype)
        {
            case PhysType.CarType.PLAYER_CAR:
                request.phobtype = 65261;
                break;
            case PhysType.CarType.AI_CAR:
                request.phobtype = 41418;
                break;
            case PhysType.CarType.PACE_CAR:
                request.phobtype = 708298;
                break;
            case PhysType.CarType.GHOST_CAR:
                request.phobtype = 16705;
                break;
            case PhysType.CarType.NET_CAR:
                request.phobtype = 61453;
                break;
            default:
                DORNEMEXDebug.Assert(false);
                break;
        }
        // carname is 1 only for the pace car and 0 for all other types.
        request.carname = (cartype == PhysType.CarType.PACE_CAR) ? 1 : 0;
        request.flags = 0;
        request.body_style = 0;
        // The car number is the index passed in, which CreateCars takes from the list position.
        request.car_number = car_idx;

        return request;
    }


    private static PhysType.CarPhobConstructionData make_player_cardata(int car_idx,
        int player_idx)
    {
        PhysType.CarPhobConstructionData request = make_cardata(car_idx,
            PhysType.CarType.PLAYER_CAR);

        DORNEMEXDebug.Assert(player_idx < 4);
        // Replaces the zero flags from make_cardata: bit value 4 is set and player_idx fills the
        // low bits, for example player 2 gives 6; the assert keeps indices at most 3 from reaching
        // bit 4.
        request.flags = 4 | player_idx;

        return request;
    }

    public static void CreateCars(CarList cl)
    {
        // Count() is re-evaluated on every pass, and entries are read by index.
        for (int car_idx = 0; car_idx < cl.Count(); ++car_idx)
        {
            switch (cl[car_idx].car_type)
            {
                case PhysType.CarType.PLAYER_CAR:
                    // The cast assumes an entry whose type is PLAYER_CAR is a PlayerCarEntry; any
                    // other entry class throws InvalidCastException.
                    PlayerCarEntry pce = (PlayerCarEntry)cl[car_idx];
                    PhysType.CarPhobConstructionData creation_data =
                        make_player_cardata(car_idx, pce.player_idx);
                    PhysDLL.PhysicsCreateCar(creation_data);
                    break;
                case PhysType.CarType.AI_CAR:
                    PhysType.CarPhobConstructionData creation_data2 =
                        make_cardata(car_idx, PhysType.CarType.AI_CAR);
                    PhysDLL.PhysicsCreateCar(creation_data2);
                    break;
                case PhysType.CarType.PACE_CAR:
                    PhysType.CarPhobConstructionData creation_data3 =
                        make_cardata(car_idx, PhysType.CarType.PACE_CAR);
                    PhysDLL.PhysicsCreateCar(creation_data3);
                    break;
                case PhysType.CarType.GHOST_CAR:
                    PhysType.CarPhobConstructionData creation_data4 =
                        make_cardata(car_idx, PhysType.CarType.GHOST_CAR);
                    // in client code this was data->setBackGhostPhysCar(c)
                    creation_data4.extra = ((GhostCarEntry)cl[car_idx]).target_car;
                    // By this point extra holds the ghost entry's target_car, set on the line
                    // above.
                    PhysDLL.PhysicsCreateCar(creation_data4);
                    break;
                case PhysType.CarType.NET_CAR:
                    PhysType.CarPhobConstructionData creation_data5 =
                        make_cardata(car_idx, PhysType.CarType.NET_CAR);
                    // in client code this was 'data->addNetworkCar(car_idx, mp_id, tmp);'
                    creation_data5.extra = ((NetCarEntry)cl[car_idx]).mp_idx;
                    // By this point extra holds the network entry's mp_idx, set on the line above.
                    PhysDLL.PhysicsCreateCar(creation_data5);
                    break;
                default:
                    DORNEMEXDebug.Assert(false);
                    break;
            }
        }
    }
}
