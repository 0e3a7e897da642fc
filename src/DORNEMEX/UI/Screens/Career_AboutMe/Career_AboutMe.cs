/*
 * Displays the player's career summary on the About Me tab: a name, a driver headshot, six career
 * totals, and an optional reputation panel with colored circles. Career_AboutMe registers named
 * immediate actions in mach_init. A screen handler then drives it by sending those names with
 * StatParams, ReputationParams, strings, booleans or a persona. Each action only writes to
 * serialized UI references and keeps no data of its own. The two structs carry a whole group of
 * figures, so one message can update them together.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.MachUI;
using DORNEMEX.GameState;
using DORNEMEX.Utility;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.Screens.Career_AboutMe
{
	public class Career_AboutMe : AMachScreen
	{
		[SerializeField]
		private MUI_DriverHeadshot m_player_driver_card;


		[SerializeField]
		private TextMeshProUGUI m_player_name = default(TextMeshProUGUI);


		[SerializeField]
		private GameObject m_paintkit_button = default(GameObject);

		
		[SerializeField]
		private CareerStatTotalDisplay m_total_races = default(CareerStatTotalDisplay);

		[SerializeField]
		private CareerStatTotalDisplay m_total_seasons = default(CareerStatTotalDisplay);

		[SerializeField]
		private CareerStatTotalDisplay m_total_top_10s = default(CareerStatTotalDisplay);

		[SerializeField]
		private CareerStatTotalDisplay m_total_top_5s = default(CareerStatTotalDisplay);

		[SerializeField]
		private CareerStatTotalDisplay m_total_wins = default(CareerStatTotalDisplay);

		[SerializeField]
		private CareerStatTotalDisplay m_total_championships = default(CareerStatTotalDisplay);


		[SerializeField]
		private GameObject m_relationship_display = default(GameObject);

		[SerializeField]
		private CareerStatTotalDisplay m_reputation = default(CareerStatTotalDisplay);

		[SerializeField]
		private CareerStatTotalDisplay m_rivals = default(CareerStatTotalDisplay);

		[SerializeField]
		private CareerStatTotalDisplay m_friends = default(CareerStatTotalDisplay);

		[SerializeField]
		private Image m_reputation_circle = default(Image);

		[SerializeField]
		private Image m_rivals_circle = default(Image);

		[SerializeField]
		private Image m_friends_circle = default(Image);


		/// <summary>
		/// The string keys here must match the names the handler passes to DoImmediateAction, and
		/// each payload type must match the generic argument registered here.
		/// </summary>
		protected override void mach_init()
		{
			m_msg_handler_registry.RegisterImmediateAction<StatParams>("SetStats", set_stats);
			m_msg_handler_registry.RegisterImmediateAction<string>("SetName", set_name);
			m_msg_handler_registry.RegisterImmediateAction<ReputationParams>("SetReputation", set_reputation_stats);
			m_msg_handler_registry.RegisterImmediateAction<bool>("ShowPaintkitButton", show_paintkit_button);
			m_msg_handler_registry.RegisterImmediateAction<bool>("ShowReputation", show_reputation_display);
			m_msg_handler_registry.RegisterImmediateAction<IPersona>("SetDriverCard", set_driver_card);
		}

		/// <summary>
		/// Passes the raw ints straight to SetStat. set_reputation_stats, by contrast, formats its
		/// numbers into strings first.
		/// </summary>
		private void set_stats(StatParams stat_param)
		{
			m_total_races.SetStat(stat_param.races);
			m_total_seasons.SetStat(stat_param.seasons);
			m_total_top_10s.SetStat(stat_param.top10);
			m_total_top_5s.SetStat(stat_param.top5);
			m_total_wins.SetStat(stat_param.wins);
			m_total_championships.SetStat(stat_param.championships);
		}

		private void set_name(string name)
		{
			m_player_name.text = name;
		}

		/// <summary>
		/// Reputation is formatted with StringUtil.MakeSignedString, while rivals and friends use
		/// plain ToString. Only the reputation circle takes its color from the message, which the
		/// handler picks from the score. The rivals and friends circles always get the fixed style
		/// colors.
		/// </summary>
		private void set_reputation_stats(ReputationParams rep_params)
		{
			m_reputation.SetStat(StringUtil.MakeSignedString(rep_params.reputation));
			m_rivals.SetStat(rep_params.rivals.ToString());
			m_friends.SetStat(rep_params.friends.ToString());
			m_reputation_circle.color = rep_params.reputationColor;
			m_rivals_circle.color = MachStyleSupplier.reputationRivalColor;
			m_friends_circle.color = MachStyleSupplier.reputationFriendColor;
		}

		private void show_paintkit_button(bool show)
		{
			m_paintkit_button.SetActive(show);
		}

		private void show_reputation_display(bool show)
		{
			m_relationship_display.SetActive(show);
		}

		/// <summary>
		/// The first two flags are fixed as true and false. The last flag is true when the player
		/// is not driving a custom car in the current league. It is read directly from game state
		/// and the league manager, not from the message.
		/// </summary>
		private void set_driver_card(IPersona persona)
		{
			m_player_driver_card.SetPersona(
				persona, 
				true, 
				false, 
				!GSProxy.gameState.GetCareerProgress().IsPlayerDrivingCustomCar(InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType));
		}
	}

	/// <summary>
	/// Six career totals sent together by the handler's SetStats message. top10 and top5 each come
	/// from their own progress query rather than being derived from one another.
	/// </summary>
	public struct StatParams
	{
		public int races;
		public int seasons;
		public int top10;
		public int top5;
		public int wins;
		public int championships;

		public StatParams(
			int _races,
			int _seasons,
			int top_10,
			int top_5,
			int _wins,
			int _championships)
		{
			races = _races;
			seasons = _seasons;
			top10 = top_10;
			top5 = top_5;
			wins = _wins;
			championships = _championships;
		}
	}

	/// <summary>
	/// Reputation figures for the SetReputation message. reputationColor is computed by the sender,
	/// so this screen applies no color rule of its own to the score.
	/// </summary>
	public struct ReputationParams
	{
		public int reputation;
		public Color reputationColor;
		public int friends;
		public int rivals;

		public ReputationParams(
			int _reputation,
			Color reputation_color,
			int _friends,
			int _rivals)
		{
			reputation = _reputation;
			reputationColor = reputation_color;
			friends = _friends;
			rivals = _rivals;
		}
	}
}
