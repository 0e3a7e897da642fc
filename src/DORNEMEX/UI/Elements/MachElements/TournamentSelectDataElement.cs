/*
 * Holds one tournament choice for a selection list: a caller-given id, a series logo as the image,
 * the track name as GetLabel and the time left as GetLabel2. The fields are public, so a change
 * after construction shows in the getters' next results.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;


namespace DORNEMEX.UI.Elements.MachElements
{
    public class TournamentSelectDataElement : AMachListDataElement
    {
        public string id;
        public Sprite series_logo;
        public string track_name;
        /// <summary>
        /// Kept as text and returned as given; nothing here parses or counts it down.
        /// </summary>
        public string minutes_left;

        /// <summary>
        /// Uses the base defaults for the enabled, selectable and visible flags; the overload below
        /// passes them explicitly.
        /// </summary>
        public TournamentSelectDataElement(string _id, Sprite _logo, string _track_name, string _minutes_left) : base()
        {
            init(_id, _logo, _track_name, _minutes_left);
        }

        public TournamentSelectDataElement(string _id, Sprite _logo, string _track_name, string _minutes_left, bool is_enabled, bool is_selectable, bool is_visible) :
            base(is_enabled, is_selectable, is_visible)
        {
            init(_id, _logo, _track_name, _minutes_left);
        }

        private void init(string _id, Sprite _series_logo, string _track_name, string _minutes_left)
        {
            id = _id;
            series_logo = _series_logo;
            track_name = _track_name;
            minutes_left = _minutes_left;
        }

        public override string GetId()
        {
            return id;
        }

        public override string GetLabel()
        {
            return track_name;
        }

        public override string GetLabel2()
        {
            return minutes_left;
        }

        public override Sprite GetImage()
        {
            return series_logo;
        }
    }
}
