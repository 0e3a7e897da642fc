namespace DORNEMEX.GameState
{
    /// <summary>
    /// The upgrades owned, and the per-track-type car upgrade data built from them.
    /// </summary>
    public interface IUpgradeCollection
    {
        bool HasUpgrade(UpgradeId upgrade);

        /// <summary>
        /// The mod amount travels together with the upgrade id.
        /// </summary>
        void AddUpgrade(UpgradeId upgrade, UpgradeModAmount upgrade_mod_amount);

        NHostData.CarUpgrades GetCarUpgrades(DORNEMEX.TrackData.TrackType track_type);

        /// <summary>
        /// Add checkpoint action, via DORNEMEXContext
        /// To grab the data of a data object.
        /// </summary>
        object GetSaveData();

        /// <summary>
        /// Remove checkpoint action, via DORNEMEXContext
        /// Use the object given to set states.
        /// </summary>
        bool NotifyLoad(object data);
    }
}
