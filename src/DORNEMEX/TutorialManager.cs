/*
 * Tracks which tutorials have been shown in a private Data object that GetSaveData hands out and
 * NotifyLoad replaces wholesale, so a save and a later load round-trip the same list.
 */
using System.Collections.Generic;

namespace DORNEMEX
{
    public class TutorialManager
    {
        private class Data
        {
            public List<TutorialType> shownTutorials = new List<TutorialType>();
        }

        private Data m_data = new Data();

        public bool ShouldShowTutorial(TutorialType tutorial_type)
        {
            return !m_data.shownTutorials.Contains(tutorial_type);
        }

        public void NotifyTutorialShown(TutorialType tutorial_type)
        {
            // There is no duplicate check, so a second notification stores the type twice;
            // ShouldShowTutorial gives the same answer either way.
            m_data.shownTutorials.Add(tutorial_type);
        }

        public object GetSaveData()
        {
            return m_data;
        }

        public bool NotifyLoad(object data)
        {
            // Anything that is not a Data returns false and keeps the current state.
            Data loaded = data as Data;
            if (loaded == null)
                return false;
            m_data = loaded;
            return true;
        }
    }
}
