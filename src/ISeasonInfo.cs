/*
 * Describes a season by its id: name, logo, chase flag, sort order, target finish position and
 * count, trophy and league. It holds bracket and event lists, and looks up the event indices for a
 * bracket and the playoff brackets by order or by participant count.
 */
using DORNEMEX;
using DORNEMEX.GameState;
using System.Collections.Generic;
using UnityEngine;

public interface ISeasonInfo : IIdResourceType<SeasonId>
{
    string seasonName { get; }
    Sprite seasonLogo { get; }
    bool hasChase { get; }
    int sortOrder { get; }
    int targetFinishPosition { get; }
    int numberOfTargetFinishes { get; }
    ITrophyInfo trophy { get; }

    LeagueType leagueType { get; }

    List<ISeasonBracket> seasonBracketList { get; }
    List<SeasonEvent> seasonEventList { get; }

    int[] GetEventIndicesForBracketIdx(int bracket_idx);
    int FindFirstPlayoffBracketIdx();
    int FindLastPlayoffBracketIdx();
    int FindPlayoffBracketIdxByParticipants(int num_participants);
}
