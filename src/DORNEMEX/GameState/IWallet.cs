namespace DORNEMEX.GameState
{
    /// <summary>
    /// Amounts are whole currency units held as int.
    /// </summary>
    public interface IWallet
    {
        int GetBalance();
        void AddMoney(int amt);
        void RemoveMoney(int amt);
        int GetTotalEarnings();
        /// <summary>
        /// Sum of two amounts, worked out by the wallet.
        /// </summary>
        int CalculateMoneySum(int valueA, int valueB);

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
