/*
 * Serializable string-valued identifier for seasons; the value-taking constructor is private.
 */
using System;

[Serializable]
public class SeasonId : BaseIdType<string, SeasonId>
{
  public SeasonId() { }
  private SeasonId(string val) : base(val) { }
}
