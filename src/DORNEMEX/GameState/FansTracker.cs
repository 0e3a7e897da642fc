/*
 * Tracks a fan count that adding keeps between 0 and MAX_FANS, and moves that count into and out
 * of save data through a small private wrapper object.
 */
namespace DORNEMEX.GameState {
    public class FansTracker : IFansTracker {
		/// <summary>
		/// A private wrapper lets NotifyLoad recognise data that GetSaveData produced.
		/// </summary>
		private class FansTrackerSaveable { public int fans; }

        private const int MAX_FANS = 999999999;
        private int m_fans;
        
		//______________________________________________________________
		// Constructor
		//______________________________________________________________
        
		public FansTracker() {
        
        }

		//______________________________________________________________
		// Private Methods
		//______________________________________________________________

        private static int clamp_to_max(int f) {
            return (f < 0 || f > MAX_FANS) ? MAX_FANS : f; 
        }

		//______________________________________________________________
		// Public Methods
		//______________________________________________________________

        public int GetFanCount() {
            return m_fans;
        }

        public void AddFans(int amt) {
            long sum = (long)m_fans + amt;
            // Adds in 64 bits so large amounts cannot wrap. A negative total becomes 0, and any
            // total above MAX_FANS becomes MAX_FANS. Examples: 999999990 plus 20 gives 1000000010
            // as a long, which is stored as 999999999; 5 plus -8 gives 0.
            m_fans = sum < 0 ? 0 : clamp_to_max (sum > MAX_FANS ? MAX_FANS : (int)sum);
        }

		//______________________________________________________________
		// IFans Implementation
		//______________________________________________________________
        public object GetSaveData() {
            return new FansTrackerSaveable {
                fans = m_fans
            };
        }
        
        /// <summary>
        /// Returns false and keeps the current count when the data is null or of another type. A
        /// loaded count above MAX_FANS is cut to MAX_FANS.
        /// </summary>
        public bool NotifyLoad(object data) {
            if (data == null) {
                return false;
            }
            
            FansTrackerSaveable new_data = null;
            
            if (data is FansTrackerSaveable) {
                new_data = (FansTrackerSaveable)data;
            } else {
                return false;
            }
            
            m_fans = clamp_to_max (new_data.fans);
            
            return true;
        }
    }
}
