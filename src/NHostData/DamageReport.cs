namespace NHostData {
    /// <summary>
    /// Each value is a damage level for one system.
    /// </summary>
    public struct DamageReport {
        //Aerodynamics ranges from 0 - 1, where 0 is full damage
        public float damage_aero;
        //Radiator Damage
        public float damage_radiator;
        //Chassis Damage
        public float damage_chassis;
        //Engine Damage
        public float damage_engine;
    }
}
