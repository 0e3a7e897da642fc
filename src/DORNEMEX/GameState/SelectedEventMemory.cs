/*
 * Remembers which event index is selected for each track, with every track in the game data's
 * track list starting at index 0 when the object is built.
 */
using System.Collections.Generic;
using UnityEngine;
using DORNEMEX;

namespace DORNEMEX.GameState
{
  public class SelectedEventMemory : ISelectedEventMemory
  {
    Dictionary<TrackId, int> m_dict = new Dictionary<TrackId, int>();

    public SelectedEventMemory()
    {
      var track_list = GSProxy.gameState.GetGameDataProvider().trackList;
      foreach (ITrackInfo t in track_list)
      {
        m_dict[t.id] = 0;
      }
    }

    public int GetSelectedEventIdx(TrackId track_id)
    {
      // Reading a track that was not in the track list at construction throws
      // KeyNotFoundException, while setting one simply adds it.
      return m_dict[track_id];
    }

    public void SetSelectedEventIdx(TrackId track_id, int event_idx)
    {
      m_dict[track_id] = event_idx;
    }
  }
}
