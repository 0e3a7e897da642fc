/*
 * Each frame, fills up to five leaderboard rows around the car focused in a viewport from the
 * physics ahead/behind list: place, driver name, time gap and a playoff stripe. Rows before the
 * focus car show an ahead gap and rows after it a behind gap. The focus car's own row shows no
 * gap, and empty slots show "---". Updates stop once the focus car has finished, leaving the last
 * values on screen.
 */
using Overlay;
using TMPro;
using UnityEngine;
using DORNEMEX.Types;
using UnityEngine.UI;

public class VSLeaderboardPanel : MonoBehaviour, IVisualRequiringViewport
{
    private class Row
    {
        public TextMeshProUGUI place;
        public TextMeshProUGUI name;
        public TextMeshProUGUI val;
        public Image playoffStripe;
    }

    private Row[] m_row;
    private const string NO_DATA_STR = "---";
    private int m_viewport_idx;

    void IVisualRequiringViewport.SetViewportIndex(int viewport_idx)
    {
        m_viewport_idx = viewport_idx;
    }

    private Row[] make_rows()
    {
        // Five rows bound by child name suffixes 1 to 5; each stripe takes the league colour once
        // here and is only shown or hidden afterwards.
        Row[] l = new Row[5];
        for (int i = 0; i < l.Length; i++)
        {
            l[i] = new Row();
            l[i].place = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "PlaceText" + (i+1));
            l[i].name = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "NameText" + (i+1));
            l[i].val = VSUtil.FindChildComponent<TextMeshProUGUI>(gameObject, "ValText" + (i+1));
            l[i].playoffStripe = VSUtil.FindChildComponent<Image>(gameObject, "po stripe " + (i + 1));

            l[i].playoffStripe.color = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueColor;
        }

        return l;
    }

    private void Awake()
    {
        m_row = make_rows();
    }

    private void Update()
    {
        int car = DORNEMEXGameMaster.GetGlobal().GetFocusCar(m_viewport_idx);

        CRecordProvider recProvider = DORNEMEXProviderManager.GetGlobal().GetRecordProvider();

        bool playerHasFinished = recProvider.IsCarFinished(car);
        if (playerHasFinished)
        {
            return;
        }


        PhysType.LAheadBehindList alist;
        // Entries map to rows by position, so the list must hold no more entries than the five
        // rows.
        PhysDLL.LMPhysicsGetAheadBehindList(out alist, m_viewport_idx);
        PhysType.LAheadBehindElement[] rows = alist.elem;

        // True until the focus car's row is passed, which switches later rows to behind gaps.
        bool ahead = true;


        CarList cl = CarList.GetGlobal();
        Overlay.ISeasonStandingState seasonStandingState = DORNEMEXGameMaster.GetGlobal().GetSeasonStandingState();

        for (int i = 0; i < rows.Length; i++)
        {
            // Three cases follow: the focus car's own row, another car (index 0 or more), and an
            // empty slot with a negative index.
            bool focus_or_connected = rows[i].car_idx == car;
            Row r = m_row[i];

            bool isParticipantInPlayoffs = false;
            if (focus_or_connected)
            {
                r.val.text = string.Empty;
                IPersona persona = cl[rows[i].car_idx].persona;
                r.name.SetText(persona.driverName, persona.isVerifiedPlayer);

                ParticipantId participantId = cl[rows[i].car_idx].passport.participant_id;
                // The stripe needs season progress, the player being in the chase and this
                // participant being in the playoffs; empty slots keep it off.
                isParticipantInPlayoffs = seasonStandingState.HasSeasonProgress() && seasonStandingState.IsPlayerInChase() &&
                    seasonStandingState.IsParticipantInPlayoffs(participantId);
            }
            else if (rows[i].car_idx >= 0)
            {
                r.val.text = VSUtil.FormatAheadBehindTime(ahead, rows[i].time_from_focus_car);
                r.val.font = BaseMonoSingleton<DORNEMEXFontProvider, DORNEMEXFontProvider>.Instance.tmpro_regularFont;
                IPersona persona = cl[rows[i].car_idx].persona;
                r.name.SetText(persona.driverName, persona.isVerifiedPlayer);

                ParticipantId participantId = cl[rows[i].car_idx].passport.participant_id;
                isParticipantInPlayoffs = seasonStandingState.HasSeasonProgress() && seasonStandingState.IsPlayerInChase() &&
                    seasonStandingState.IsParticipantInPlayoffs(participantId);
            }
            else
            {
                r.val.text = NO_DATA_STR;
                r.name.SetText(NO_DATA_STR, false);
            }

            r.place.text = (rows[i].car_idx >= 0) ? rows[i].place.ToString() : NO_DATA_STR;
            r.playoffStripe.enabled = isParticipantInPlayoffs;

            if (focus_or_connected)
            {
                ahead = false;
            }
        }
    }

    private void SlideOutComplete()
    {
    }
}
