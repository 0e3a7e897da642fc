/*
 * Serializable configuration holding FMOD bank references: a bank list per league, and one bank
 * per spotter voice with its display name and DLC details.
 */
using System;

using FMODUnity;

namespace DORNEMEX.AudioSystem.SerializableTypes
{
    #region Soundbanks

    [Serializable]
    public class LeagueBanks
    {
        [BankRef]
        public string[] Banks;
    }

    [Serializable]
    public class SpotterBankInfo
    {
        public string FriendlyName;
        public bool IsDefault;
        public bool IsDLC;
        public string id;

        public string DLCUnlockKey;

        [BankRef]
        public string Bank;
    }
    #endregion
}
