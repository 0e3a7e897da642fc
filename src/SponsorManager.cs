/*
 * Keeps the sponsor lists for each league and decides which sponsors a team may sign by position,
 * fan and alignment requirements. It also holds a sprite for each sponsor's logo, copied from the
 * paint kit's decal icons. HookUpSponsorLogos must run as a coroutine before GetLogo,
 * GetSponsorByTeam or CleanUp, because m_logos is only created there. CleanUp then destroys those
 * sprite copies.
 */
using DORNEMEX;
using DORNEMEX.UI.Screens.Common_PaintKit;
using DORNEMEX.Types;
using DORNEMEX.GameState;
using DORNEMEX.UI.PaintKitTextureBuilder;
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System;

public class SponsorManager
{

    #region private data
    // mapping of ISponsors, passed in from the game state
    private LeagueBundle<ISponsorInfoList> m_sponsor_info_lists;

    // need to go get the sponsor logos from the paintkit 
    private Dictionary<SponsorId, Sprite> m_logos;
    #endregion

    #region construction
    public SponsorManager(LeagueBundle<ISponsorInfoList> sponsor_info_lists)
    {
        m_sponsor_info_lists = sponsor_info_lists;
    }
    #endregion

    #region private functions
    /// <summary>
    /// All three checks run, and the sponsor is signable only if each one passes.
    /// </summary>
    bool check_is_sponsor_signable(ISponsorInfo sponsor, int pos, int fan_count, int alignment)
    {
        bool is_pos_valid = check_pos(sponsor, pos);
        bool is_fans_valid = check_fans(sponsor, fan_count);
        bool is_align_valid = check_alignment(sponsor, alignment);

        return is_pos_valid && is_fans_valid && is_align_valid;
    }

    bool check_pos(ISponsorInfo sponsor, int pos)
    {
        // A posReq of -1 means there is no position requirement. Otherwise pos must not exceed
        // posReq: with posReq 5, pos 3 passes and pos 7 fails.
        return sponsor.posReq == -1 ? true : (sponsor.posReq >= pos);
    }

    bool check_fans(ISponsorInfo sponsor, int fan_count)
    {
        // A fan count exactly equal to fanReq passes.
        return sponsor.fanReq <= fan_count;
    }

    bool check_alignment(ISponsorInfo sponsor, int alignment)
    {
        // An alignReq of zero accepts any alignment.
        if (sponsor.alignReq == 0)
            return true;

        // The sign of alignReq sets the direction. With alignReq 20, alignment must be 20 or more.
        // With -20, it must be -20 or less, so 0 fails both.
        return sponsor.alignReq > 0 ? (alignment >= sponsor.alignReq) : (alignment <= sponsor.alignReq);
    }

    #endregion

    //We need to hook up the sponsor logos so they are represented properly even in areas like TeamStore and in Season
    public System.Collections.IEnumerator HookUpSponsorLogos()
    {
        PaintKitCarTextureBuilder pkb = BaseMonoSingleton<PaintKitCarTextureBuilder, PaintKitCarTextureBuilder>.Instance;
        List<PaintKitSpriteChooserData> decals = pkb.GetDecalIconList();

        // The coroutine waits here until the paint kit is enabled in decals-only mode across all
        // car models.
        yield return pkb.EnablePaintKit(DORNEMEX.LeagueType.MAX, pkb.AllCarModels(), PaintKitCarTextureBuilder.PaintkitMode.DecalsOnly);

        m_logos = new Dictionary<SponsorId, Sprite>();

        m_sponsor_info_lists.DoForAllLeagues((sponsors, league) =>
        {
            foreach (ISponsorInfo s in sponsors)
            {
                bool isDirt = league == LeagueType.DIRT;
                // Dirt league sponsors take their logo from decal set 4. Every other league uses
                // set 0, and the logo index picks the decal within that set.
                int set_idx = isDirt ? 4 : 0;

                var match = decals.Find((PaintKitSpriteChooserData d) =>
                {
                    return d.sfd.set == set_idx && d.sfd.idx_in_set == s.logoIdx;
                });

                // The sprite is copied so CleanUp can destroy the copies without touching the
                // decal icons. Dictionary.Add throws if a sponsor id appears twice, including
                // across leagues.
                m_logos.Add(s.id, UnityEngine.Object.Instantiate(match.sprite));
            }
        });

        // The paint kit is disabled again only after every league's logos are collected.
        yield return pkb.DisablePaintKit();
    }

    public ISponsorInfoList GetAllSponsors(LeagueType league)
    {
        return m_sponsor_info_lists.GetByLeague(league);
    }

    /// <summary>
    /// Returns a new list of the league's sponsors that pass all three checks, kept in the list's
    /// order.
    /// </summary>
    public List<ISponsorInfo> GetSignableSponsors(LeagueType league, int pos, int fan_count, int alignment)
    {
        var sponsor_list = m_sponsor_info_lists.GetByLeague(league);
        var sponsors = new List<ISponsorInfo>();

        foreach (ISponsorInfo s in sponsor_list)
        {
            if (check_is_sponsor_signable(s, pos, fan_count, alignment))
        sponsors.Add(s);
        }

        return sponsors;
    }

    public ISponsorInfo GetSponsor(LeagueType league, SponsorId sponsor_id)
    {
        var sponsor_list = m_sponsor_info_lists.GetByLeague(league);
        return sponsor_list.GetById(sponsor_id);
    }

    public SponsorDisplay GetSponsorByTeam(ITeamInfo team)
    {
        //find the sponsor
        var sponsor_list = m_sponsor_info_lists.GetByLeague(team.league);
        var sponsor = sponsor_list.GetById(team.sponsorId);

        // The indexer throws KeyNotFoundException if HookUpSponsorLogos has not stored a logo for
        // this sponsor.
        return new SponsorDisplay(sponsor, m_logos[sponsor.id]);
    }
    
    public Sprite GetLogo(SponsorId sponsor_id)
    {
        return m_logos[sponsor_id];
    }

    /// <summary>
    /// These public wrappers let callers test each requirement on its own.
    /// </summary>
    public bool CheckPos(ISponsorInfo sponsor, int pos)
    {
        return check_pos(sponsor, pos);
    }

    public bool CheckFans(ISponsorInfo sponsor, int fans)
    {
        return check_fans(sponsor, fans);
    }

    public bool CheckAlignment(ISponsorInfo sponsor, int align)
    {
        return check_alignment(sponsor, align);
    }

    public bool CheckIsSponsorSignable(ISponsorInfo sponsor, int pos, int fans, int align)
    {
        return check_is_sponsor_signable(sponsor, pos, fans, align);
    }

    /// <summary>
    /// Destroys the sprite copies but leaves the dictionary's entries in place.
    /// </summary>
    public void CleanUp()
    {
        foreach (var entry in m_logos)
        {
            UnityEngine.Object.Destroy(entry.Value);
        }
    }
}
