/*
 * Holds one team's payout amount, sponsor logo sprite and player-ownership flag as a value set by
 * one constructor.
 */
using DORNEMEX;
using UnityEngine.UI;
using UnityEngine;
using DORNEMEX.Types;
using TMPro;
using DORNEMEX.TrackSupport;

public struct TeamPayout
{
	public float payout;
    public Sprite sponsorLogo;
	public bool isPlayerOwned;

    public TeamPayout(float p, Sprite sponsor_logo, bool is_player_owned)
    {
        payout = p;
        sponsorLogo = sponsor_logo;
		isPlayerOwned = is_player_owned;
    }
}
