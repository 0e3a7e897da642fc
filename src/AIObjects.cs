/*
 * Builds a value-file collection named catchup.val that holds three CatchupInfo entries, Easy,
 * Medium and Hard, each filled with fixed numbers.
 */
using NHostData;

class AIObjects
{
    class CatchupInfo
    {
        public float compare_car_pct;
        public float speed_factor;
        public float begin_t;
        public float effect_t;
    }

    public static IValueFileObjectCollection MakeCatchupVAL()
    {
        CValueFileObjectCollection collection = new CValueFileObjectCollection("catchup.val");

        // From Easy to Medium to Hard, compare_car_pct falls 0.75, 0.5, 0 while speed_factor rises
        // 0.8, 0.85, 0.95; begin_t and effect_t are the same in all three.
        CatchupInfo easy = new CatchupInfo();
        easy.compare_car_pct = 0.75f;
        easy.speed_factor = 0.8f;
        easy.begin_t = 0.1f;
        easy.effect_t = 15.0f;

        collection.AddObject("Easy", easy);

        CatchupInfo medium = new CatchupInfo();
        medium.compare_car_pct = 0.5f;
        medium.speed_factor = 0.85f;
        medium.begin_t = 0.1f;
        medium.effect_t = 15.0f;

        collection.AddObject("Medium", medium);

        CatchupInfo hard = new CatchupInfo();
        hard.compare_car_pct = 0.0f;
        hard.speed_factor = 0.95f;
        hard.begin_t = 0.1f;
        hard.effect_t = 15.0f;

        collection.AddObject("Hard", hard);

        return collection;
    }
}
