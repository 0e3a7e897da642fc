/*
 * Holds one scheduled season event: a serialized date, its event info, and the index of the
 * bracket it belongs to, which SeasonInfo sets when its asset is enabled.
 */
using System;
using UnityEngine;

[Serializable]
public class SeasonEvent
{
  [Serializable]
  public struct Date
  {
    public int year;
    public int month;
    public int day;

    public Date(int y, int m, int d)
    {
      year = y;
      month = m;
      day = d;
    }

    /// <summary>
    /// Returns a negative, zero or positive difference, comparing year, then month, then day. For
    /// example, year 5 month 3 day 5 against year 5 month 1 day 9 gives 2.
    /// </summary>
    public int Compare(Date d)
    {
      if ((year - d.year) != 0)
      {
        return (year - d.year);
      }
      else if ((month - d.month) != 0)
      {
        return (month - d.month);
      }
      else
      {
        return (day - d.day);
      }
    }

    public override string ToString()
    {
      // The month comes first, with no zero padding.
      return string.Format("{0}/{1}/{2}", month, day, year);
    }
  }


  [SerializeField]
  private Date _date;
  [SerializeField]
  private EventInfo _eventInfo;

  /// Receiver MUST fill in this value out-of-band
  public int seasonBracketIdx = 0;

  public IEventInfo eventInfo {
    get { return _eventInfo; }
  }

  public Date date {
    get { return _date; }
  }
}
