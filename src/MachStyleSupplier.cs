/*
 * Central lookup for UI styling: fonts, colors, sprites, text scales, one material and TextMeshPro
 * rich-text prefixes, all assigned in the Unity Inspector on one persistent singleton component.
 * Every static getter reads its value through MachStyleSupplier.Instance, so UI code asks the
 * class for a role, such as a selected list text color, and never holds the component itself. Many
 * roles read the same serialized field, so editing one field in the Inspector restyles every role
 * that reads it. A few members compute their result: the rich-text builders format a size and a
 * hex color into opening tags, the relationship helpers turn a score into an array index, two mode
 * colors depend on the current game mode, and GetButtonTag picks a controller glyph by platform
 * and control.
 */
using DORNEMEX;
using DORNEMEX.Input;
using DORNEMEX.Game;
using DORNEMEX.Types;
using TMPro;
using UnityEngine;

/// <summary>
/// The fields are private and serialized, so only the static getters of this class can read them,
/// and their values come from the Inspector setup of the object that Instance returns. Instance
/// comes from MonoPersistentSingleton; every getter goes through it on each call rather than
/// caching values, so a getter returns whatever that instance holds at the moment of the call.
/// </summary>
public class MachStyleSupplier : MonoPersistentSingleton<MachStyleSupplier>
{
    /// <summary>
    /// Four TMP font assets. The italic one serves the vertical menu, the vertical league and the
    /// italic lobby button. The regular one serves the horizontal menu and the schedule list. The
    /// light one serves list wrappers, switches, category buttons, results lists and the normal and
    /// selected lobby buttons. The n19 font serves the multiplayer countdown and the entry list
    /// driver names.
    /// </summary>
    [SerializeField]
    TMP_FontAsset m_tmpro_primary_italic_font;
    [SerializeField]
    TMP_FontAsset m_tmpro_primary_regular_font;
    [SerializeField]
	TMP_FontAsset m_tmpro_primary_light_font;
    [SerializeField]
	TMP_FontAsset m_tmpro_primary_n19_font;

    /// <summary>
    /// The two chase colors back only the chase variants of the championship track list, and
    /// m_n19_racegreen backs progressCompleteTextColor.
    /// </summary>
    [SerializeField]
	Color m_n19_chase_light_solid;
    [SerializeField]
	Color m_n19_chase_medium_solid;
    [SerializeField]
	Color m_n19_racegreen;
    [SerializeField]
	Color m_n19_cautionyellow;

    /// <summary>
    /// NH19 list background sprites and tint colors read by the verticalListResults getters. The
    /// unselected green and red tints are also written into challengeNextRewardNumberFont and
    /// challengePackCompleteNumberFont, so background tints double as number text colors there.
    /// </summary>
    [SerializeField]
    Sprite m_nh19_list_selected_bg;
    [SerializeField]
    Sprite m_nh19_list_unselected_bg;
    [SerializeField]
    Color m_nh19_list_selected_career_bg_color;
    [SerializeField]
    Color m_nh19_list_selected_noncareer_bg_color;
    [SerializeField]
    Color m_nh19_list_selected_red_bg_color;
    [SerializeField]
    Color m_nh19_list_unselected_red_bg_color;
    [SerializeField]
    Color m_nh19_list_selected_green_bg_color;
    [SerializeField]
    Color m_nh19_list_unselected_green_bg_color;

    /// <summary>
    /// Primary text colors by state. Besides vertical league text, the base color also colors
    /// multiplayer entry list driver names in both states, the selected horizontal button image and
    /// the alternate selected employee label; the selected color also backs the selected team
    /// department and employee labels.
    /// </summary>
    [SerializeField]
	Color m_primary_text_color;
    [SerializeField]
	Color m_primary_text_color_disabled;
    [SerializeField]
	Color m_primary_text_color_selected;

    /// <summary>
    /// Secondary text colors for the horizontal menu states. The disabled shade doubles as the
    /// deselected team department and employee label color, and the base shade as the deselected
    /// horizontal button image color.
    /// </summary>
    [SerializeField]
	Color m_secondary_text_color;
    [SerializeField]
	Color m_secondary_text_color_disabled;
    [SerializeField]
	Color m_secondary_text_color_selected;

    [SerializeField]
    int m_tile_button_title_font_size;
    [SerializeField]
    Color m_tile_button_title_font_normal_color;

    /// <summary>
    /// List text colors shared by list wrappers, list switches, the news and DLC menus, controller
    /// mapping and multiplayer lobby buttons. The category color also colors music credit track
    /// names and the unselected color the artist names, so tuning list text also changes the
    /// credits.
    /// </summary>
    [SerializeField]
    Color m_list_selected_text_color;
    [SerializeField]
    Color m_list_unselected_text_color;
    [SerializeField]
    Color m_list_disabled_text_color;
    [SerializeField]
    Color m_list_category_text_color;

    /// <summary>
    /// Float sizes concatenated into the px value of the size tag in gridStatLabelFont and
    /// gridStatAmountFont.
    /// </summary>
    [SerializeField]
    float m_n19_tile_label_font_size;
    [SerializeField]
    float m_n19_tile_amount_font_size;

    /// <summary>
    /// Float sizes written into the size tag of verticalStatTitleFont and verticalStatSubtitleFont.
    /// </summary>
    [SerializeField]
    float m_n19_vertical_data_title_font_size;
    [SerializeField]
    float m_n19_vertical_data_subtitle_font_size;

    [SerializeField]
    Color m_nh19_tab_text_color_selected;

    /// <summary>
    /// Mode colors. The main ones tint the top bar and, through PopupButtonTabColor and
    /// ChampionshipSubTopBarColorNewRace, mode-dependent elements; the career one also fills the
    /// active list toggle background. Each accent is turned into a color tag by
    /// modeColorCareerFont, modeColorLocalFont and modeColorOnlineFont, and the local accent also
    /// colors gridStatAmountFont and bonusContentPaintSchemeCountTextColor.
    /// </summary>
    [SerializeField]
    Color m_nh19_mode_top_bar_main_menu;
    [SerializeField]
    Color m_nh19_mode_top_bar_options;
    [SerializeField]
    Color m_nh19_mode_top_bar_career;
    [SerializeField]
    Color m_nh19_mode_top_bar_career_accent;
    [SerializeField]
    Color m_nh19_mode_top_bar_local;
    [SerializeField]
    Color m_nh19_mode_top_bar_local_accent;
    [SerializeField]
    Color m_nh19_mode_top_bar_online;
    [SerializeField]
    Color m_nh19_mode_top_bar_online_accent;

    /// <summary>
    /// Gray-scale palette that most role getters below alias instead of owning their own fields.
    /// When an entry that carries alpha, such as m_n19_palette_gray_transparent, is written into a
    /// rich-text color tag, only its RGB survives because ColorUtility.ToHtmlStringRGB drops alpha;
    /// as a plain Color the alpha is kept.
    /// </summary>
    [SerializeField]
    Color m_n19_palette_white;
    [SerializeField]
    Color m_n19_palette_nearwhite;
    [SerializeField]
    Color m_n19_palette_white_transparent;
    [SerializeField]
    Color m_n19_palette_ltgray;
    [SerializeField]
    Color m_n19_palette_ltgray_transparent;
    [SerializeField]
    Color m_n19_palette_gray;
    [SerializeField]
    Color m_n19_palette_gray_transparent;
    [SerializeField]
    Color m_n19_palette_dkgray;
    [SerializeField]
    Color m_n19_palette_dkgray_transparent;
    [SerializeField]
    Color m_n19_palette_nearblack;
    [SerializeField]
    Color m_n19_palette_black_transparent;
    [SerializeField]
    Color m_n19_palette_black;
    /// <summary>
    /// Background of inactive vertical list toggles in both the selected and deselected state.
    /// </summary>
    [SerializeField]
    Color m_n19_palette_clear;

    // NH17 Color Constants
    [SerializeField]
	Color m_nh17_primary_text_color;
	/// <summary>
	/// These three NH17 colors are read only by verticalMenuTextColor,
	/// verticalMenuDisabledTextColor and verticalMenuSelectedTextColor.
	/// </summary>
	[SerializeField]
	Color m_nh17_primary_text_color_disabled;
	[SerializeField]
	Color m_nh17_primary_text_color_selected;

	/// <summary>
	/// Text scales by state, shared by the vertical menu, vertical league and horizontal menu scale
	/// getters.
	/// </summary>
	[SerializeField]
	Vector3 m_nh17_primary_text_scale;
	[SerializeField]
	Vector3 m_nh17_primary_disabled_text_scale;
	[SerializeField]
	Vector3 m_nh17_primary_selected_text_scale;

	/// <summary>
	/// Button backgrounds returned by the three verticalControllerMapping background getters.
	/// </summary>
	[SerializeField]
	Sprite m_nh17_primary_button_bg;
	[SerializeField]
	Sprite m_nh17_primary_button_bg_disabled;
	[SerializeField]
	Sprite m_nh17_primary_button_bg_selected;

    /// <summary>
    /// NH17 list backgrounds reused for list wrappers, the news menu and the DLC menu, with the
    /// unselected sprite serving as the normal state of the menus.
    /// </summary>
    [SerializeField]
    Sprite m_nh17_list_selected_bg;
    [SerializeField]
    Sprite m_nh17_list_unselected_bg;
    [SerializeField]
    Sprite m_nh17_list_disabled_bg;
    /// <summary>
    /// The selected size serves selected wrapper, switch and results rows; the unselected size
    /// serves unselected rows and also disabled wrapper rows.
    /// </summary>
    [SerializeField]
    int m_nh17_list_selected_text_size;
    [SerializeField]
    int m_nh17_list_unselected_text_size;

    [SerializeField]
    Sprite m_nh17_tile_button_bg;
    [SerializeField]
    Sprite m_nh17_tile_button_bg_disabled;
    [SerializeField]
    Sprite m_nh17_tile_button_bg_selected;
    [SerializeField]
    Sprite m_nh17_tile_button_title_bg;
    [SerializeField]
    Sprite m_nh17_tile_button_title_bg_disabled;
    [SerializeField]
    Sprite m_nh17_tile_button_title_bg_selected;

    [SerializeField]
    Sprite m_nh17_tile_button_chase_bg;
    [SerializeField]
    Sprite m_nh17_tile_button_chase_bg_disabled;
    [SerializeField]
    Sprite m_nh17_tile_button_chase_bg_selected;
    [SerializeField]
    Sprite m_nh17_tile_button_title_chase_bg;
    [SerializeField]
    Sprite m_nh17_tile_button_title_chase_bg_disabled;
    [SerializeField]
    Sprite m_nh17_tile_button_title_chase_bg_selected;

    [SerializeField]
    int m_nh17_tile_button_title_font_size;
    [SerializeField]
    int m_nh17_tile_button_title_font_size_selected;
    [SerializeField]
    Color m_nh17_tile_button_title_font_normal_color;
    [SerializeField]
    Color m_nh17_tile_button_title_font_selected_color;
    [SerializeField]
    Color m_nh17_tile_button_title_font_chase_color;
    [SerializeField]
    Color m_nh17_tile_button_title_font_chase_selected_color;

	/// <summary>
	/// Rank sprites; the alt filled sprite is what teamRankingPlayerFilled returns.
	/// </summary>
	[SerializeField]
	Sprite m_rank_empty;
	[SerializeField]
	Sprite m_rank_filled;
	[SerializeField]
	Sprite m_rank_filled_alt;

    /// <summary>
    /// Returned as the same array by both paintKitPalette and characterCreatorPalette.
    /// </summary>
    [SerializeField]
    Color[] m_paint_kit_palette;

    // CHARACTER CREATOR COLORS

    [SerializeField]
    Color[] m_hair_defaults_palette;
    /// <summary>
    /// Character creator palettes, each returned as the array itself by its getter, so a caller
    /// writing into an element changes the palette for every later caller.
    /// </summary>
    [SerializeField]
    Color[] m_skin_palette;
    [SerializeField]
    Color[] m_skin_basement_palette;
    [SerializeField]
    Color[] m_eye_defaults_palette;
    [SerializeField]
    Color[] m_outfit_defaults_palette;
    [SerializeField]
    Color[] m_car_defaults_palette;

    // REPLAY SKIN COLORS
    [SerializeField]
    Sprite m_replay_restart_splash;
    /// <summary>
    /// Replay splash and clip counter sprites, each returned unchanged by a replay getter.
    /// </summary>
    [SerializeField]
    Sprite m_replay_next_clip_splash;
    [SerializeField]
    Sprite m_replay_clip_count_empty;
    [SerializeField]
    Sprite m_replay_clip_count_filled;
    /// <summary>
    /// The lowered stat color also backs failureColor and chassisSubtitileMismatchTextColor; the
    /// maxed color backs maxStatColor.
    /// </summary>
    [SerializeField]
    Color m_lowered_stat_color;
    [SerializeField]
    Color m_maxed_stat_color;

    /// <summary>
    /// Ordered from the rival end at index 0 to the friend end at the last index, with score zero
    /// landing in the middle. reputationStateColor centers on (Length - 1) / 2 while
    /// relationStateColor centers on the fixed index 5, so both agree on the middle only when the
    /// array holds 11 colors.
    /// </summary>
    [SerializeField]
    Color[] m_relationship_colors;
    /// <summary>
    /// Indexed exactly like m_relationship_colors by relationStateName, so both arrays need the
    /// same order and must cover the same indices.
    /// </summary>
    [SerializeField]
    string[] m_relationship_state_names;

    /// <summary>
    /// Department sprites and colors. The colors are reused widely: aero for easy difficulty, pit
    /// crew for normal, suspension for hard and for career special offers, engine for expert, and
    /// each also feeds a training or pit crew highlight tag.
    /// </summary>
    [SerializeField]
    Sprite m_engine_sprite;
    [SerializeField]
    Color m_engine_color;
    [SerializeField]
    Sprite m_aero_sprite;
    [SerializeField]
    Color m_aero_color;
    [SerializeField]
    Sprite m_suspension_sprite;
    [SerializeField]
    Color m_suspension_color;
    [SerializeField]
    Sprite m_pit_crew_sprite;
    [SerializeField]
    Color m_pit_crew_color;
    /// <summary>
    /// Completion icon and color, returned by completionIcon and completionColor; the failure icon
    /// pairs with the lowered stat color rather than a color of its own.
    /// </summary>
    [SerializeField]
    Sprite m_completed_icon;
    [SerializeField]
    Color m_completed_color;
    [SerializeField]
    Sprite m_failed_icon;

    /// <summary>
    /// Time-of-day icons for todSunIcon and todMoonIcon.
    /// </summary>
    [SerializeField]
    Sprite m_tod_sun_icon;
    [SerializeField]
    Sprite m_tod_moon_icon;

    /// <summary>
    /// Manufacturer logo sprites, each returned by one manufacturerLogo getter.
    /// </summary>
    [SerializeField]
    Sprite m_ford_logo;
    [SerializeField]
    Sprite m_chevy_logo;
    [SerializeField]
    Sprite m_toyota_logo;

    /// <summary>
    /// Returned as the same Material object to every caller, so changing its properties at run time
    /// affects every graphic that uses it.
    /// </summary>
    [SerializeField]
    Material m_grayscale_ui_material;

    /// <summary>
    /// Large series background images, one per series background getter.
    /// </summary>
    [SerializeField]
    Sprite m_series_big_image_cup;
    [SerializeField]
    Sprite m_series_big_image_xfinity;
    [SerializeField]
    Sprite m_series_big_image_truck;
    [SerializeField]
    Sprite m_series_big_image_dirt;

    /// <summary>
    /// Competition rank images, one per letter getter from A to E.
    /// </summary>
    [SerializeField]
    Sprite m_multiplayer_competition_a_rank_image;
    [SerializeField]
    Sprite m_multiplayer_competition_b_rank_image;
    [SerializeField]
    Sprite m_multiplayer_competition_c_rank_image;
    [SerializeField]
    Sprite m_multiplayer_competition_d_rank_image;
    [SerializeField]
    Sprite m_multiplayer_competition_e_rank_image;

    /// <summary>
    /// Agent expression sprites, one per agent getter.
    /// </summary>
    [SerializeField]
    Sprite m_agent_thumbs_up;
    [SerializeField]
    Sprite m_agent_hug;
    [SerializeField]
    Sprite m_agent_emphasizing;
    [SerializeField]
    Sprite m_agent_neutral;
    [SerializeField]
    Sprite m_agent_pensive;
    [SerializeField]
    Sprite m_agent_skeptical;

    /// <summary>
    /// All three vertical menu fonts return the italic font, so state changes cannot change the
    /// typeface through these getters.
    /// </summary>
    public static TMP_FontAsset TMProVerticalMenuFont{ get{ return MachStyleSupplier.Instance.m_tmpro_primary_italic_font; } }
    public static TMP_FontAsset TMProVerticalMenuSelectedFont { get { return MachStyleSupplier.Instance.m_tmpro_primary_italic_font; } }
    public static TMP_FontAsset TMProVerticalMenuDisabledFont { get { return MachStyleSupplier.Instance.m_tmpro_primary_italic_font; } }
    
    /// <summary>
    /// All three horizontal menu fonts return the regular font.
    /// </summary>
    public static TMP_FontAsset TMProHorizontalMenuFont { get { return MachStyleSupplier.Instance.m_tmpro_primary_regular_font; } }
    public static TMP_FontAsset TMProHorizontalMenuDisabledFont { get { return MachStyleSupplier.Instance.m_tmpro_primary_regular_font; } }
	public static TMP_FontAsset TMProHorizontalMenuSelectedFont{ get{ return MachStyleSupplier.Instance.m_tmpro_primary_regular_font; } }

	/// <summary>
	/// The schedule list button shares the regular font with the horizontal menu.
	/// </summary>
	public static TMP_FontAsset TMProScheduleListButtonFont{ get{ return MachStyleSupplier.Instance.m_tmpro_primary_regular_font; } }

    /// <summary>
    /// All three vertical league fonts return the italic font, like the vertical menu.
    /// </summary>
    public static TMP_FontAsset TMProVerticalLeagueFont{ get{ return MachStyleSupplier.Instance.m_tmpro_primary_italic_font; } }
    public static TMP_FontAsset TMProVerticalLeagueDisabledFont{ get{ return MachStyleSupplier.Instance.m_tmpro_primary_italic_font; } }
    public static TMP_FontAsset TMProVerticalLeagueSelectedFont{ get{ return MachStyleSupplier.Instance.m_tmpro_primary_italic_font; } }

    /// <summary>
    /// Wrapper, switch and category fonts all return the light font, as does
    /// verticalListWrapperFont further down.
    /// </summary>
    public static TMP_FontAsset TMProVerticalListWrapperFont{ get{ return MachStyleSupplier.Instance.m_tmpro_primary_light_font; } }
    public static TMP_FontAsset TMProVerticalListSwitchFont { get { return MachStyleSupplier.Instance.m_tmpro_primary_light_font; } }
    public static TMP_FontAsset TMProVerticalListCategoryButtonFont { get { return MachStyleSupplier.Instance.m_tmpro_primary_light_font; } }

    /// <summary>
    /// Plain track list entries use palette grays, while the chase variants use the two chase
    /// colors.
    /// </summary>
    public static Color championshipTrackListNumberFilled { get { return MachStyleSupplier.Instance.m_n19_palette_nearwhite; } }
    public static Color championshipTrackListNumberNotfilled { get { return MachStyleSupplier.Instance.m_n19_palette_gray_transparent; } }
    public static Color championshipTrackListTrackName { get { return MachStyleSupplier.Instance.m_n19_palette_ltgray; } }
    public static Color championshipChaseTrackListNumberFilled { get { return MachStyleSupplier.Instance.m_n19_chase_light_solid; } }
    public static Color championshipChaseTrackListTrackName { get { return MachStyleSupplier.Instance.m_n19_chase_medium_solid; } }

    /// <summary>
    /// Vertical league colors share the primary text colors with several team and multiplayer
    /// getters.
    /// </summary>
    public static Color verticalLeagueTextColor{ get{ return MachStyleSupplier.Instance.m_primary_text_color; } }
	public static Color verticalLeagueDisabledTextColor { get { return MachStyleSupplier.Instance.m_primary_text_color_disabled; } }
	public static Color verticalLeagueSelectedTextColor{ get{ return MachStyleSupplier.Instance.m_primary_text_color_selected ;} }

    /// <summary>
    /// Credits reuse list text colors rather than owning any.
    /// </summary>
    public static Color musicCreditsTrackTextColor { get { return MachStyleSupplier.Instance.m_list_category_text_color; } }
    public static Color musicCreditsArtistTextColor { get { return MachStyleSupplier.Instance.m_list_unselected_text_color; } }

    /// <summary>
    /// Difficulty colors alias department colors, so retinting a department in the Inspector also
    /// recolors its difficulty level.
    /// </summary>
    public static Color difficultyEasyColor{ get{ return MachStyleSupplier.Instance.m_aero_color; } }
	public static Color difficultyNormalColor { get { return MachStyleSupplier.Instance.m_pit_crew_color; } }
	public static Color difficultyHardColor { get { return MachStyleSupplier.Instance.m_suspension_color; } }
	public static Color difficultyExpertColor { get { return MachStyleSupplier.Instance.m_engine_color; } }

    /// <summary>
    /// These read the same fields as modeTopBarCareerColor, modeTopBarLocalColor and
    /// modeTopBarOnlineColor below.
    /// </summary>
    public static Color modeColorCareer { get { return MachStyleSupplier.Instance.m_nh19_mode_top_bar_career; } }
    public static Color modeAccentCareer { get { return MachStyleSupplier.Instance.m_nh19_mode_top_bar_career_accent; } }
    public static Color modeColorLocal { get { return MachStyleSupplier.Instance.m_nh19_mode_top_bar_local; } }
    public static Color modeAccentLocal { get { return MachStyleSupplier.Instance.m_nh19_mode_top_bar_local_accent; } }
    public static Color modeColorOnline { get { return MachStyleSupplier.Instance.m_nh19_mode_top_bar_online; } }
    public static Color modeAccentOnline { get { return MachStyleSupplier.Instance.m_nh19_mode_top_bar_online_accent; } }
    /// <summary>
    /// Builds an opening TextMeshPro color tag from the accent. ToHtmlStringRGB returns six hex
    /// digits without a hash, so a pure red accent gives color=#FF0000 inside the tag brackets. No
    /// closing tag is produced; text placed after it takes the color.
    /// </summary>
    public static string modeColorCareerFont { get { return "<color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_nh19_mode_top_bar_career_accent) + ">"; } }
    public static string modeColorLocalFont { get { return "<color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_nh19_mode_top_bar_local_accent) + ">"; } }
    public static string modeColorOnlineFont { get { return "<color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_nh19_mode_top_bar_online_accent) + ">"; } }

    /// <summary>
    /// Wrapper and switch colors read the same three list fields, so they cannot be styled apart.
    /// </summary>
    public static Color verticalListWrapperSelectedTextColor{ get{ return MachStyleSupplier.Instance.m_list_selected_text_color; } }
	public static Color verticalListWrapperUnselectedTextColor{ get{ return MachStyleSupplier.Instance.m_list_unselected_text_color; } }
	public static Color verticalListWrapperDisabledTextColor{ get{ return MachStyleSupplier.Instance.m_list_disabled_text_color; } }
	public static Color verticalListCategoryTextColor{ get{ return MachStyleSupplier.Instance.m_list_category_text_color; } }

	public static Color verticalListSwitchSelectedTextColor{ get{ return MachStyleSupplier.Instance.m_list_selected_text_color; } }
	public static Color verticalListSwitchUnselectedTextColor{ get{ return MachStyleSupplier.Instance.m_list_unselected_text_color; } }
	public static Color verticalListSwitchDisabledTextColor{ get{ return MachStyleSupplier.Instance.m_list_disabled_text_color; } }

    /// <summary>
    /// Dark mode switch colors come from the palette instead of the list text fields.
    /// </summary>
    public static Color verticalListSwitchSelectedTextColorDarkMode { get { return MachStyleSupplier.Instance.m_n19_palette_white; } }
    public static Color verticalListSwitchUnselectedTextColorDarkMode { get { return MachStyleSupplier.Instance.m_n19_palette_ltgray; } }
    public static Color verticalListSwitchDisabledTextColorDarkMode { get { return MachStyleSupplier.Instance.m_n19_palette_gray; } }

    public static Color verticalListDepartmentUpgradeSelectedTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_nearwhite; } }

    /// <summary>
    /// Vertical menu colors are the only readers of the NH17 primary text colors.
    /// </summary>
    public static Color verticalMenuTextColor{ get{ return MachStyleSupplier.Instance.m_nh17_primary_text_color; } }
	public static Color verticalMenuDisabledTextColor { get { return MachStyleSupplier.Instance.m_nh17_primary_text_color_disabled; } }
	public static Color verticalMenuSelectedTextColor { get { return MachStyleSupplier.Instance.m_nh17_primary_text_color_selected; } }

    /// <summary>
    /// Grid tile text darkens from gray to dark gray when selected.
    /// </summary>
    public static Color gridTileTextColor{ get{ return MachStyleSupplier.Instance.m_n19_palette_gray; } }
	public static Color gridTileSelectedTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_dkgray; } }

	/// <summary>
	/// Opens a size tag and a color tag in one string. With a label size of 28 and a gray
	/// transparent color of (1, 0, 0, 0.4), the result reads size=28px then color=#FF0000 in their
	/// brackets, and the 0.4 alpha is lost. Neither tag is closed.
	/// </summary>
	public static string gridStatLabelFont {
		get {
            return "<size=" + MachStyleSupplier.Instance.m_n19_tile_label_font_size + @"px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_n19_palette_gray_transparent) + ">";
        }
	}

	/// <summary>
	/// Uses the local mode accent whatever the current mode is, together with the tile amount size.
	/// </summary>
	public static string gridStatAmountFont {
		get {
			return "<size=" + MachStyleSupplier.Instance.m_n19_tile_amount_font_size + @"px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_nh19_mode_top_bar_local_accent) + ">";
		}
	}

    /// <summary>
    /// These colors feed the two vertical stat tags below, so the plain Color and the tag color
    /// stay in step.
    /// </summary>
    public static Color verticalStatTitleColor { get { return MachStyleSupplier.Instance.m_n19_palette_nearwhite; } }
    public static Color verticalStatSubtitleColor { get { return MachStyleSupplier.Instance.m_n19_palette_ltgray; } }

    /// <summary>
    /// Reads the color through verticalStatTitleColor, so it follows m_n19_palette_nearwhite.
    /// </summary>
    public static string verticalStatTitleFont {
        get {
            return "<size=" + MachStyleSupplier.Instance.m_n19_vertical_data_title_font_size + @"px><color=#" + ColorUtility.ToHtmlStringRGB(verticalStatTitleColor) + ">";
        }
    }

    /// <summary>
    /// Same shape as the title tag, using the subtitle size and verticalStatSubtitleColor.
    /// </summary>
    public static string verticalStatSubtitleFont {
        get {
            return "<size=" + MachStyleSupplier.Instance.m_n19_vertical_data_subtitle_font_size + @"px><color=#" + ColorUtility.ToHtmlStringRGB(verticalStatSubtitleColor) + ">";
        }
    }

    /// <summary>
    /// Unlike the grid and vertical stat tags, the sizes in the numbered list and challenge tags
    /// are written into the code, 32px here, so changing them needs a code edit rather than an
    /// Inspector edit.
    /// </summary>
    public static string numberedListNumberFont
    {
        get
        {
            return "<size=32px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_n19_palette_gray) + ">";
        }
    }
    /// <summary>
    /// 26px near-white text for the body of numbered list entries.
    /// </summary>
    public static string numberedListTextFont
    {
        get
        {
            return "<size=26px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_n19_palette_nearwhite) + ">";
        }
    }
    /// <summary>
    /// Uses a list background tint as a text color: the unselected green tint here, the unselected
    /// red tint for completed packs.
    /// </summary>
    public static string challengeNextRewardNumberFont
    {
        get
        {
            return "<size=32px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_nh19_list_unselected_green_bg_color) + ">";
        }
    }
    public static string challengePackCompleteNumberFont
    {
        get
        {
            return "<size=32px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_nh19_list_unselected_red_bg_color) + ">";
        }
    }
    /// <summary>
    /// Smaller 24px gray tag for the total beside a challenge count.
    /// </summary>
    public static string challengePackTotalNumberFont
    {
        get
        {
            return "<size=24px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_n19_palette_gray) + ">";
        }
    }
    /// <summary>
    /// These two open only a color tag, no size tag, so the surrounding text keeps its size.
    /// </summary>
    public static string bonusContentPaintSchemeCountTextColor
    {
        get
        {
            return "<color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_nh19_mode_top_bar_local_accent) + ">";
        }
    }
    public static string bonusContentPaintSchemeTitleTextColor
    {
        get
        {
            return "<color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_n19_palette_nearwhite) + ">";
        }
    }

    /// <summary>
    /// The vertical menu, vertical league and horizontal menu scales all read the same three NH17
    /// scale fields.
    /// </summary>
    public static Vector3 verticalMenuTextScale{ get{ return MachStyleSupplier.Instance.m_nh17_primary_text_scale; } }
	public static Vector3 verticalMenuDisabledTextScale { get { return MachStyleSupplier.Instance.m_nh17_primary_disabled_text_scale; } }
	public static Vector3 verticalMenuSelectedTextScale { get { return MachStyleSupplier.Instance.m_nh17_primary_selected_text_scale; } }

	public static Vector3 verticalLeagueTextScale{ get{ return MachStyleSupplier.Instance.m_nh17_primary_text_scale; } }
	public static Vector3 verticalLeagueDisabledTextScale { get { return MachStyleSupplier.Instance.m_nh17_primary_disabled_text_scale; } }
	public static Vector3 verticalLeagueSelectedTextScale { get { return MachStyleSupplier.Instance.m_nh17_primary_selected_text_scale; } }

	/// <summary>
	/// Horizontal menu colors come from the secondary text colors; the scales below reuse the NH17
	/// primary scales.
	/// </summary>
	public static Color horizontalMenuTextColor{ get{ return MachStyleSupplier.Instance.m_secondary_text_color; } }
	public static Color horizontalMenuDisabledTextColor { get { return MachStyleSupplier.Instance.m_secondary_text_color_disabled; } }
	public static Color horizontalMenuSelectedTextColor { get { return MachStyleSupplier.Instance.m_secondary_text_color_selected; } }
	public static Vector3 horizontalMenuTextScale { get { return MachStyleSupplier.Instance.m_nh17_primary_text_scale; } }
	public static Vector3 horizontalMenuDisabledTextScale { get { return MachStyleSupplier.Instance.m_nh17_primary_disabled_text_scale; } }
	public static Vector3 horizontalMenuSelectedTextScale { get { return MachStyleSupplier.Instance.m_nh17_primary_text_scale; } }

    /// <summary>
    /// Only getter that reads the NH19 selected tab text color.
    /// </summary>
    public static Color tabSelectedTextColor { get { return MachStyleSupplier.Instance.m_nh19_tab_text_color_selected; } }

	/// <summary>
	/// Wrapper font, sizes and backgrounds come from the NH17 list fields.
	/// </summary>
	public static TMP_FontAsset verticalListWrapperFont{ get{ return MachStyleSupplier.Instance.m_tmpro_primary_light_font; } }
	public static int verticalListWrapperSelectedTextSize{ get{ return MachStyleSupplier.Instance.m_nh17_list_selected_text_size; } }
	public static Sprite verticalListWrapperSelectedBg{ get{ return MachStyleSupplier.Instance.m_nh17_list_selected_bg; } }
    public static Sprite verticalListWrapperUnselectedBg { get{ return MachStyleSupplier.Instance.m_nh17_list_unselected_bg; } }
    public static Sprite verticalListWrapperDisabledBg { get { return MachStyleSupplier.Instance.m_nh17_list_disabled_bg; } }

    /// <summary>
    /// Disabled rows take the unselected size; there is no separate disabled size field.
    /// </summary>
    public static int verticalListWrapperDisabledTextSize { get{ return MachStyleSupplier.Instance.m_nh17_list_unselected_text_size; } }
	public static int verticalListWrapperUnselectedTextSize{ get{ return MachStyleSupplier.Instance.m_nh17_list_unselected_text_size; } }

	public static int verticalListSwitchSelectedTextSize{ get{ return MachStyleSupplier.Instance.m_nh17_list_selected_text_size; } }
	public static int verticalListSwitchUnselectedTextSize{ get{ return MachStyleSupplier.Instance.m_nh17_list_unselected_text_size; } }

    /// <summary>
    /// News menu backgrounds reuse the NH17 list sprites, with the unselected sprite as the normal
    /// state.
    /// </summary>
    public static Sprite verticalNewsMenuButtonBg{ get{ return MachStyleSupplier.Instance.m_nh17_list_unselected_bg; } }
	public static Sprite verticalNewsMenuDisabledButtonBg { get { return MachStyleSupplier.Instance.m_nh17_list_disabled_bg; } }
	public static Sprite verticalNewsMenuSelectedButtonBg { get { return MachStyleSupplier.Instance.m_nh17_list_selected_bg; } }

    /// <summary>
    /// News menu text uses the shared list text colors.
    /// </summary>
    public static Color verticalNewsMenuSelectedTextColor{ get{ return MachStyleSupplier.Instance.m_list_selected_text_color; } }
	public static Color verticalNewsMenuUnselectedTextColor { get { return MachStyleSupplier.Instance.m_list_unselected_text_color; } }
	public static Color verticalNewsMenuDisabledTextColor { get { return MachStyleSupplier.Instance.m_list_disabled_text_color; } }

    /// <summary>
    /// DLC menu backgrounds reuse the same NH17 list sprites as the news menu.
    /// </summary>
    public static Sprite verticalDLCMenuButtonBg { get { return MachStyleSupplier.Instance.m_nh17_list_unselected_bg; } }
    public static Sprite verticalDLCMenuDisabledButtonBg { get { return MachStyleSupplier.Instance.m_nh17_list_disabled_bg; } }
    public static Sprite verticalDLCMenuSelectedButtonBg { get { return MachStyleSupplier.Instance.m_nh17_list_selected_bg; } }

    /// <summary>
    /// DLC menu text uses the shared list text colors, the same as the news menu.
    /// </summary>
    public static Color verticalDLCMenuSelectedTextColor { get { return MachStyleSupplier.Instance.m_list_selected_text_color; } }
    public static Color verticalDLCMenuUnselectedTextColor { get { return MachStyleSupplier.Instance.m_list_unselected_text_color; } }
    public static Color verticalDLCMenuDisabledTextColor { get { return MachStyleSupplier.Instance.m_list_disabled_text_color; } }

    /// <summary>
    /// Results rows mix sources: the light font and NH17 text sizes, palette text colors, and NH19
    /// list sprites with NH19 tints. The plain selected background uses the non-career tint, and
    /// red and green tints each come in a selected and an unselected shade.
    /// </summary>
    public static TMP_FontAsset verticalListResultsFont { get { return MachStyleSupplier.Instance.m_tmpro_primary_light_font; } }
    public static int verticalListResultsTextSize { get { return MachStyleSupplier.Instance.m_nh17_list_unselected_text_size; } }
    public static int verticalListResultsSelectedTextSize { get { return MachStyleSupplier.Instance.m_nh17_list_selected_text_size; } }
    public static Color verticalListResultsTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_nearwhite; } }
    public static Color verticalListResultsSelectedTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_nearwhite; } }
    public static Color verticalListResultsReqTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_gray; } }
    public static Color verticalListResultsSelectedReqTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_ltgray_transparent; } }
    public static Sprite verticalListResultsBg { get { return MachStyleSupplier.Instance.m_nh19_list_unselected_bg; } }
    public static Sprite verticalListResultsSelectedBg { get { return MachStyleSupplier.Instance.m_nh19_list_selected_bg; } }
    public static Color verticalListResultsSelectedBgColor { get { return MachStyleSupplier.Instance.m_nh19_list_selected_noncareer_bg_color; } }
    public static Color verticalListResultsSelectedRedBgColor { get { return MachStyleSupplier.Instance.m_nh19_list_selected_red_bg_color; } }
    public static Color verticalListResultsRedBgColor { get { return MachStyleSupplier.Instance.m_nh19_list_unselected_red_bg_color; } }
    public static Color verticalListResultsSelectedGreenBgColor { get { return MachStyleSupplier.Instance.m_nh19_list_selected_green_bg_color; } }
    public static Color verticalListResultsGreenBgColor { get { return MachStyleSupplier.Instance.m_nh19_list_unselected_green_bg_color; } }

    /// <summary>
    /// Completion icon and its color.
    /// </summary>
    public static Sprite completionIcon{ get{ return MachStyleSupplier.Instance.m_completed_icon; } }
	public static Color completionColor { get { return MachStyleSupplier.Instance.m_completed_color; } }

	/// <summary>
	/// Failure reuses the lowered stat color rather than a color of its own.
	/// </summary>
	public static Sprite failureIcon { get { return MachStyleSupplier.Instance.m_failed_icon; } }
	public static Color failureColor { get { return MachStyleSupplier.Instance.m_lowered_stat_color; } }

    /// <summary>
    /// Chassis subtitle colors: gray normally, black as the alternative.
    /// </summary>
    public static Color chassisSubtitlePrimaryColor { get { return MachStyleSupplier.Instance.m_n19_palette_gray; } }
    public static Color chassisSubtitleAlternativeColor { get { return MachStyleSupplier.Instance.m_n19_palette_black; } }
    /// <summary>
    /// Training tags pair a 60px size with a department color. Only trainingNonhighlightedFont is
    /// smaller, at 36px gray.
    /// </summary>
    public static string trainingAeroHighlightedFont { get { return "<size=60px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_aero_color) + ">"; } }
    public static string trainingEngineHighlightFont { get { return "<size=60px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_engine_color) + ">"; } }
    public static string trainingSuspensionHighlightFont { get { return "<size=60px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_suspension_color) + ">"; } }
    public static string trainingNonhighlightedFont { get { return "<size=36px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_n19_palette_gray) + ">"; } }
    public static string trainingDeptNonhighlightedFont { get { return "<size=60px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_n19_palette_ltgray) + ">"; } }
    /// <summary>
    /// Reads through inactiveDepartmentColor, which is the gray transparent palette entry, so the
    /// tag keeps only its RGB and not its transparency.
    /// </summary>
    public static string trainingDeptDisabledFont { get { return "<size=60px><color=#" + ColorUtility.ToHtmlStringRGB(inactiveDepartmentColor) + ">"; } }
    public static string pitCrewHighlightFont { get { return "<size=60px><color=#" + ColorUtility.ToHtmlStringRGB(MachStyleSupplier.Instance.m_pit_crew_color) + ">"; } }

    /// <summary>
    /// Reputation text darkens when highlighted.
    /// </summary>
    public static Color reputationHighlightTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_dkgray; } }
    public static Color reputationUnselectedTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_gray; } }

    /// <summary>
    /// Rival is the first relationship color and friend the last; an empty array makes both throw
    /// IndexOutOfRangeException.
    /// </summary>
    public static Color reputationRivalColor { get { return MachStyleSupplier.Instance.m_relationship_colors[0]; } }
    public static Color reputationFriendColor { get { return MachStyleSupplier.Instance.m_relationship_colors[MachStyleSupplier.Instance.m_relationship_colors.Length - 1]; } }
    public static Color reputationSeriesTotalColor { get { return MachStyleSupplier.Instance.m_n19_palette_ltgray; } }

    /// <summary>
    /// Maps a signed reputation score onto m_relationship_colors around the middle entry, so zero
    /// is neutral, negative scores move toward the rival end and positive ones toward the friend
    /// end. Unlike relationStateColor, the center is derived from the array length and the index
    /// goes through iBound before use.
    /// </summary>
    public static Color reputationStateColor(int reputation_score)
    {
        // Integer division picks the middle: 11 colors give 5, 10 colors give 4, the lower of the
        // two middle entries.
        int center_index = (MachStyleSupplier.Instance.m_relationship_colors.Length - 1) / 2;
        // The score is an offset from the middle: with 11 colors a score of -3 gives 2 and a score
        // of 2 gives 7.
        int index_offset = center_index + reputation_score;

        // iBound receives 0 and Length - 1 as its limits before the index reaches the array; with
        // 11 colors those limits are 0 and 10, so a score of 9, which would give 14, is passed to
        // iBound before any lookup.
        index_offset = DORNEMEXMath.iBound(index_offset, 0, MachStyleSupplier.Instance.m_relationship_colors.Length - 1);

        return MachStyleSupplier.Instance.m_relationship_colors[index_offset];
    }

    /// <summary>
    /// Converts a score to a level through RelationManager, then places it around the fixed center
    /// 5. A non-negative score at level 3 reads index 8; a negative score at level 3 reads index 2.
    /// The index is not bounded here, so m_relationship_colors must cover every index 5 plus or
    /// minus any level ConvertScoreToLevel can return.
    /// </summary>
    public static Color relationStateColor(int relation_score)
    {
        // A new RelationManager is made on every call; only its ConvertScoreToLevel is used.
        RelationManager relationManager = new RelationManager();
        int index_offset = relationManager.ConvertScoreToLevel(relation_score);
        // The sign of the score, not of the level, decides the direction; a score of 0 counts as
        // non-negative and stays on or above the center.
        index_offset *= (relation_score < 0 ? -1 : 1);
        int center_index = 5;
        index_offset += center_index;
        return MachStyleSupplier.Instance.m_relationship_colors[index_offset];
    }

    /// <summary>
    /// Same index math as relationStateColor, but read from m_relationship_state_names, so a given
    /// score yields the name and color at the same index.
    /// </summary>
    public static string relationStateName(int relation_score)
    {
        RelationManager relationManager = new RelationManager();
        int index_offset = relationManager.ConvertScoreToLevel(relation_score);
        index_offset *= (relation_score < 0 ? -1 : 1);
        int center_index = 5;
        index_offset += center_index;
        return MachStyleSupplier.Instance.m_relationship_state_names[index_offset];
    }

    /// <summary>
    /// Mismatched chassis subtitles use the lowered stat color, matching ones use gray.
    /// </summary>
    public static Color chassisSubtitleMatchTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_gray; } }
    public static Color chassisSubtitileMismatchTextColor { get { return MachStyleSupplier.Instance.m_lowered_stat_color; } }
    /// <summary>
    /// Special offers reuse the suspension color, so they change with it.
    /// </summary>
    public static Color careerSpecialOfferColor { get { return MachStyleSupplier.Instance.m_suspension_color; } }
    public static Color careerSpecialOfferIconColor { get { return MachStyleSupplier.Instance.m_n19_palette_white; } }

    /// <summary>
    /// Failed and undone progress share the same gray; only complete and current have distinct
    /// colors.
    /// </summary>
    public static Color progressCompleteTextColor { get { return MachStyleSupplier.Instance.m_n19_racegreen; } }
    public static Color progressFailedTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_gray; } }
    public static Color progressUndoneTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_gray; } }
    public static Color progressCurrentTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_nearwhite; } }

    /// <summary>
    /// Returns the array itself, not a copy; characterCreatorPalette returns this same array.
    /// </summary>
    public static Color[] paintKitPalette { get { return MachStyleSupplier.Instance.m_paint_kit_palette; } }

    /// <summary>
    /// Lobby buttons use the light font for normal and selected states and the italic font only
    /// through multiplayerLobbyButtonFontItalic.
    /// </summary>
    public static TMP_FontAsset multiplayerLobbyButtonFontNormal { get { return MachStyleSupplier.Instance.m_tmpro_primary_light_font; } }
    public static TMP_FontAsset multiplayerLobbyButtonFontSelected { get { return MachStyleSupplier.Instance.m_tmpro_primary_light_font; } }
    public static TMP_FontAsset multiplayerLobbyButtonFontItalic { get { return MachStyleSupplier.Instance.m_tmpro_primary_italic_font; } }
    public static Color multiplayerLobbyButtonTextColorNormal { get { return MachStyleSupplier.Instance.m_list_unselected_text_color; } }
    public static Color multiplayerLobbyButtonTextColorSelected { get { return MachStyleSupplier.Instance.m_list_selected_text_color; } }
    /// <summary>
    /// The tag background reuses list text colors: the disabled text color when normal, the
    /// selected text color when selected.
    /// </summary>
    public static Color multiplayerLobbyButtonTagBackgroundNormal { get { return MachStyleSupplier.Instance.m_list_disabled_text_color; } }
    public static Color multiplayerLobbyButtonTagBackgroundSelected { get { return MachStyleSupplier.Instance.m_list_selected_text_color; } }
    public static Color multiplayerLobbyButtonTagFontColorNormal { get { return MachStyleSupplier.Instance.m_tile_button_title_font_normal_color; } }
    public static Color multiplayerLobbyButtonTagFontColorSelected { get { return MachStyleSupplier.Instance.m_list_selected_text_color; } }

    /// <summary>
    /// Countdown text uses the n19 font, the same as the entry list driver names.
    /// </summary>
    public static TMP_FontAsset multiplayerCountdownFont { get { return MachStyleSupplier.Instance.m_tmpro_primary_n19_font; } }

    /// <summary>
    /// Setup text turns near-black when selected, light gray when deselected.
    /// </summary>
    public static Color multiplayerSetupTextSelected { get { return MachStyleSupplier.Instance.m_n19_palette_nearblack; } }
    public static Color multiplayerSetupTextDeselected { get { return MachStyleSupplier.Instance.m_n19_palette_ltgray; } }

    /// <summary>
    /// Normal and selected entry list driver text share both the n19 font and the primary text
    /// color.
    /// </summary>
    public static TMP_FontAsset multiplayerEntryListDriverFontNormal { get { return MachStyleSupplier.Instance.m_tmpro_primary_n19_font; } }
    public static TMP_FontAsset multiplayerEntryListDriverFontSelected { get { return MachStyleSupplier.Instance.m_tmpro_primary_n19_font; } }
    public static Color multiplayerEntryListDriverTextColorNormal { get { return MachStyleSupplier.Instance.m_primary_text_color; } }
    public static Color multiplayerEntryListDriverColorSelected { get { return MachStyleSupplier.Instance.m_primary_text_color; } }

    /// <summary>
    /// The player's own ranking uses the alt filled sprite, others the plain filled sprite.
    /// </summary>
    public static Sprite teamRankingEmpty { get { return MachStyleSupplier.Instance.m_rank_empty; } }
    public static Sprite teamRankingFilled { get { return MachStyleSupplier.Instance.m_rank_filled; } }
    public static Sprite teamRankingPlayerFilled { get { return MachStyleSupplier.Instance.m_rank_filled_alt; } }

    /// <summary>
    /// Controller mapping backgrounds are the only readers of the NH17 primary button sprites.
    /// </summary>
    public static Sprite verticalControllerMappingButtonBg { get { return MachStyleSupplier.Instance.m_nh17_primary_button_bg; } }
    public static Sprite verticalControllerMappingDisabledButtonBg { get { return MachStyleSupplier.Instance.m_nh17_primary_button_bg_disabled; } }
    public static Sprite verticalControllerMappingSelectedButtonBg { get { return MachStyleSupplier.Instance.m_nh17_primary_button_bg_selected; } }

    /// <summary>
    /// Selected mapping text is near-black while its title uses the list selected text color.
    /// </summary>
    public static Color verticalControllerMappingSelectedTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_nearblack; } }
    public static Color verticalControllerMappingSelectedTitleTextColor { get { return MachStyleSupplier.Instance.m_list_selected_text_color; } }
    public static Color verticalControllerMappingUnselectedTextColor { get { return MachStyleSupplier.Instance.m_list_unselected_text_color; } }
    public static Color verticalControllerMappingDisabledTextColor { get { return MachStyleSupplier.Instance.m_list_disabled_text_color; } }

    /// <summary>
    /// Replay splash sprites returned unchanged.
    /// </summary>
    public static Sprite replayRestartSplash { get { return MachStyleSupplier.Instance.m_replay_restart_splash; } }
    public static Sprite replayNextClipSplash { get { return MachStyleSupplier.Instance.m_replay_next_clip_splash; } }

    /// <summary>
    /// Both replay splash texts use near-white.
    /// </summary>
    public static Color replayRestartTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_nearwhite; } }
    public static Color replayNextClipTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_nearwhite; } }

    /// <summary>
    /// Replay clip counter sprites, empty and filled.
    /// </summary>
    public static Sprite replayClipCountEmpty { get { return MachStyleSupplier.Instance.m_replay_clip_count_empty; } }
    public static Sprite replayClipCountFilled { get { return MachStyleSupplier.Instance.m_replay_clip_count_filled; } }
	
    /// <summary>
    /// Returns m_paint_kit_palette, the very array paintKitPalette returns, so changes through
    /// either getter show in both.
    /// </summary>
    public static Color[] characterCreatorPalette { get { return MachStyleSupplier.Instance.m_paint_kit_palette; } }

    /// <summary>
    /// Default palettes for the character creator, each returned as the array itself.
    /// </summary>
    public static Color[] hairDefaultsPalette { get { return MachStyleSupplier.Instance.m_hair_defaults_palette; } }
    public static Color[] skinPalette{ get{ return MachStyleSupplier.Instance.m_skin_palette; } }
    public static Color[] basementSkinPalette { get { return MachStyleSupplier.Instance.m_skin_basement_palette; } }
    public static Color[] eyeDefaultsPalette { get { return MachStyleSupplier.Instance.m_eye_defaults_palette; } }
    public static Color[] outfitDefaultsPalette { get { return MachStyleSupplier.Instance.m_outfit_defaults_palette; } }
    public static Color[] carDefaultsPalette { get { return MachStyleSupplier.Instance.m_car_defaults_palette; } }

    /// <summary>
    /// Stat colors: max and lowered have their own fields, normal and secondary alias the palette.
    /// </summary>
    public static Color maxStatColor { get { return MachStyleSupplier.Instance.m_maxed_stat_color; } }
    public static Color loweredStatColor { get { return MachStyleSupplier.Instance.m_lowered_stat_color; } }
    public static Color normalStatColor { get { return MachStyleSupplier.Instance.m_n19_palette_nearwhite; } }
    public static Color secondaryStatColor { get { return MachStyleSupplier.Instance.m_n19_palette_ltgray; } }

    /// <summary>
    /// Chassis department sprites and colors; these colors also back the difficulty colors and
    /// training highlight tags.
    /// </summary>
    public static Sprite chassisEngineSprite { get { return MachStyleSupplier.Instance.m_engine_sprite; } }
    public static Color chassisEngineColor { get { return MachStyleSupplier.Instance.m_engine_color; } }
    public static Sprite chassisAeroSprite { get { return MachStyleSupplier.Instance.m_aero_sprite; } }
    public static Color chassisAeroColor { get { return MachStyleSupplier.Instance.m_aero_color; } }
    public static Sprite chassisSuspensionSprite { get { return MachStyleSupplier.Instance.m_suspension_sprite; } }
    public static Color chassisSuspensionColor { get { return MachStyleSupplier.Instance.m_suspension_color; } }


    /// <summary>
    /// Active pit crew uses its own color; inactive departments use the gray transparent palette
    /// entry, which is also the color in trainingDeptDisabledFont.
    /// </summary>
    public static Sprite pitCrewDepartmentSprite{ get{ return MachStyleSupplier.Instance.m_pit_crew_sprite; } }
    public static Color pitCrewDepartmentColor { get { return MachStyleSupplier.Instance.m_pit_crew_color; } }
    public static Color inactiveDepartmentColor { get { return MachStyleSupplier.Instance.m_n19_palette_gray_transparent; } }

    /// <summary>
    /// Sun and moon icons for time of day.
    /// </summary>
    public static Sprite todSunIcon { get { return MachStyleSupplier.Instance.m_tod_sun_icon; } }
    public static Sprite todMoonIcon { get { return MachStyleSupplier.Instance.m_tod_moon_icon; } }

    /// <summary>
    /// Manufacturer logos, one per getter.
    /// </summary>
    public static Sprite manufacturerLogoFord { get { return MachStyleSupplier.Instance.m_ford_logo; } }
    public static Sprite manufacturerLogoChevy { get { return MachStyleSupplier.Instance.m_chevy_logo; } }
    public static Sprite manufacturerLogoToyota { get { return MachStyleSupplier.Instance.m_toyota_logo; } }

    /// <summary>
    /// The shared grayscale UI material.
    /// </summary>
    public static Material grayscaleUIMaterial { get { return MachStyleSupplier.Instance.m_grayscale_ui_material; } }

    /// <summary>
    /// Series background images, one per getter.
    /// </summary>
    public static Sprite cupBackgroundImage { get { return MachStyleSupplier.Instance.m_series_big_image_cup; } }
    public static Sprite xfinityBackgroundImage { get { return MachStyleSupplier.Instance.m_series_big_image_xfinity; } }
    public static Sprite truckBackgroundImage { get { return MachStyleSupplier.Instance.m_series_big_image_truck; } }
    public static Sprite dirtBackgroundImage { get { return MachStyleSupplier.Instance.m_series_big_image_dirt; } }

    /// <summary>
    /// Competition rank sprites from A to E.
    /// </summary>
    public static Sprite multiplayerCompetitionARankSprite { get { return MachStyleSupplier.Instance.m_multiplayer_competition_a_rank_image; } }
    public static Sprite multiplayerCompetitionBRankSprite { get { return MachStyleSupplier.Instance.m_multiplayer_competition_b_rank_image; } }
    public static Sprite multiplayerCompetitionCRankSprite { get { return MachStyleSupplier.Instance.m_multiplayer_competition_c_rank_image; } }
    public static Sprite multiplayerCompetitionDRankSprite { get { return MachStyleSupplier.Instance.m_multiplayer_competition_d_rank_image; } }
    public static Sprite multiplayerCompetitionERankSprite { get { return MachStyleSupplier.Instance.m_multiplayer_competition_e_rank_image; } }

    /// <summary>
    /// Horizontal button images reuse text colors: primary when selected, secondary when
    /// deselected.
    /// </summary>
    public static Color horizontalButtonSelectedImageColor { get { return MachStyleSupplier.Instance.m_primary_text_color; } }
    public static Color horizontalButtonDeselectedImageColor { get { return MachStyleSupplier.Instance.m_secondary_text_color; } }

    /// <summary>
    /// Top bar colors per mode; career, local and online read the same fields as modeColorCareer,
    /// modeColorLocal and modeColorOnline.
    /// </summary>
    public static Color modeTopMainMenuColor { get { return MachStyleSupplier.Instance.m_nh19_mode_top_bar_main_menu; } }
    public static Color modeTopBarCareerColor { get { return MachStyleSupplier.Instance.m_nh19_mode_top_bar_career; } }
    public static Color modeTopBarLocalColor { get { return MachStyleSupplier.Instance.m_nh19_mode_top_bar_local; } }
    public static Color modeTopBarOnlineColor { get { return MachStyleSupplier.Instance.m_nh19_mode_top_bar_online; } }
    public static Color modeTopBarOptionsColor { get { return MachStyleSupplier.Instance.m_nh19_mode_top_bar_options; } }
    /// <summary>
    /// Picks the tab color from the current game mode at each read. Multiplayer is tested first, so
    /// if both multiplayer and career report true the online color wins; anything that is neither
    /// gets the local color.
    /// </summary>
    public static Color PopupButtonTabColor
    {
        get
        {
            if ( DORNEMEX.GameState.GSProxy.IsMultiplayerMode() )
            {
                return MachStyleSupplier.Instance.m_nh19_mode_top_bar_online;
            }
            else if ( DORNEMEX.GameState.GSProxy.IsCareerMode() )
            {
                return MachStyleSupplier.Instance.m_nh19_mode_top_bar_career;
            }
            return MachStyleSupplier.Instance.m_nh19_mode_top_bar_local;
        }
    }
    /// <summary>
    /// Only career is tested: career gets the career color, every other mode, multiplayer included,
    /// gets the local color.
    /// </summary>
    public static Color ChampionshipSubTopBarColorNewRace 
    { 
        get 
        { 
            return (DORNEMEX.GameState.GSProxy.IsCareerMode()) ? 
                MachStyleSupplier.Instance.m_nh19_mode_top_bar_career : MachStyleSupplier.Instance.m_nh19_mode_top_bar_local; 
        } 
    }
    /// <summary>
    /// The previous-race bar is near-black whatever the mode.
    /// </summary>
    public static Color ChampionshipSubTopBarColorPrevRace { get { return MachStyleSupplier.Instance.m_n19_palette_nearblack; } }

    /// <summary>
    /// Selected chassis card text: filled counts in transparent gray, unfilled and work-done counts
    /// in dark gray.
    /// </summary>
    public static Color chassisCardSelectedFilledTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_gray_transparent; } }
    public static Color chassisCardSelectedUnfilledTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_dkgray; } }
    public static Color chassisCardSelectedWorkDoneTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_dkgray; } }

    /// <summary>
    /// Deselected chassis card text: filled counts in transparent gray, unfilled in light gray,
    /// work-done and max counts in white.
    /// </summary>
    public static Color chassisCardDeselectedFilledTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_gray_transparent; } }
    public static Color chassisCardDeselectedUnfilledTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_ltgray; } }
    public static Color chassisCardDeselectedWorkDoneTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_white; } }
    public static Color chassisCardDeselectedMaxTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_white; } }

    /// <summary>
    /// Team labels use the primary selected color when selected and the secondary disabled color
    /// when deselected.
    /// </summary>
    public static Color teamDepartmentLabelSelectedColor { get { return MachStyleSupplier.Instance.m_primary_text_color_selected; } }
    public static Color teamDepartmentLabelDeselectedColor { get { return MachStyleSupplier.Instance.m_secondary_text_color_disabled; } }

    /// <summary>
    /// The alternate selected employee label uses the base primary color instead of the selected
    /// one.
    /// </summary>
    public static Color teamEmployeeLabelSelectedColor { get { return MachStyleSupplier.Instance.m_primary_text_color_selected; } }
    public static Color teamEmployeeLabelAltSelectedColor { get { return MachStyleSupplier.Instance.m_primary_text_color; } }
    public static Color teamEmployeeLabelDeselectedColor { get { return MachStyleSupplier.Instance.m_secondary_text_color_disabled; } }

    /// <summary>
    /// Toggle text is white when active and gray when inactive, whether or not the toggle is
    /// selected.
    /// </summary>
    public static Color verticalListToggleActiveTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_white; } }
    public static Color verticalListToggleSelectedInactiveTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_gray; } }
    public static Color verticalListToggleDeselectedInactiveTextColor { get { return MachStyleSupplier.Instance.m_n19_palette_gray; } }

    /// <summary>
    /// The active toggle background is the career top bar color in every mode; inactive toggles are
    /// clear.
    /// </summary>
    public static Color verticalListToggleActiveBGColor { get { return MachStyleSupplier.Instance.m_nh19_mode_top_bar_career; } }
    public static Color verticalListToggleSelectedInactiveBGColor { get { return MachStyleSupplier.Instance.m_n19_palette_clear; } }
    public static Color verticalListToggleDeselectedInactiveBGColor { get { return MachStyleSupplier.Instance.m_n19_palette_clear; } }
	/// <summary>
	/// A constant rather than a serialized field, so it cannot be tuned in the Inspector.
	/// </summary>
	public static float bloopTime { get { return 0.125f; } }

	/// <summary>
	/// Agent expression sprites, one per getter.
	/// </summary>
	public static Sprite agentThumbsUp { get { return MachStyleSupplier.Instance.m_agent_thumbs_up; } }
	public static Sprite agentHug { get { return MachStyleSupplier.Instance.m_agent_hug; } }
	public static Sprite agentEmphasizing { get { return MachStyleSupplier.Instance.m_agent_emphasizing; } }
	public static Sprite agentNeutral { get { return MachStyleSupplier.Instance.m_agent_neutral; } }
	public static Sprite agentPensive { get { return MachStyleSupplier.Instance.m_agent_pensive; } }
	public static Sprite agentSkeptical { get { return MachStyleSupplier.Instance.m_agent_skeptical; } }
	
    /// <summary>
    /// Returns a TextMeshPro sprite tag naming a controller glyph for a UI control. The sprite
    /// asset comes from the platform: PlatformType.Platform.PS4 uses ps4_controller_buttons, and
    /// every other platform uses controller_buttons. The sprite name comes from the control. A
    /// control outside the nine listed yields an empty name, but the tag is still returned.
    /// </summary>
    public static string GetButtonTag( GameDigitalControlType c )
    {
        // Used as the platform when PlatformProxy has not been instantiated, so without it the tag
        // is always from the controller_buttons set.
        PlatformType.Platform platform = PlatformType.Platform.WINDOWS;

		// The platform is only queried once the PlatformProxy singleton exists.
		if(BaseSingleton<PlatformProxy>.isInstantiated)
		{
			platform = PlatformProxy.platformFeatures.GetPlatformType().platform;
		}

        string sprite_class = string.Empty;
        string sprite_name = string.Empty;
        // Only PS4 has a case of its own; the default branch handles WINDOWS and every other
        // platform.
        switch ( platform )
        {
            case PlatformType.Platform.PS4:
                {
                    sprite_class = "ps4_controller_buttons";
                    switch ( c )
                    {
                        case GameDigitalControlType.UI_ACCEPT:
                        {
                            sprite_name = "button_x";
                        }break;
                        case GameDigitalControlType.UI_CANCEL:
                        {
                            sprite_name = "button_circle";
                        }break;
                        case GameDigitalControlType.UI_UP:
                        {
                            sprite_name = "dpad_up";
                        }break;
                        case GameDigitalControlType.UI_DOWN:
                        {
                            sprite_name = "dpad_down";
                        }break;
                        case GameDigitalControlType.UI_LEFT:
                        {
                            sprite_name = "dpad_left";
                        }break;
                        case GameDigitalControlType.UI_RIGHT:
                        {
                            sprite_name = "dpad_right";
                        }break;
                        // On PS4 the two alternate controls map to square and triangle, while
                        // accept maps to button_x; in the default set button_x is the first
                        // alternate control. The same sprite name thus means a different control
                        // in each set.
                        case GameDigitalControlType.UI_ALT_1:
                        {
                            sprite_name = "button_square";
                        }break;
                        case GameDigitalControlType.UI_ALT_2:
                        {
                            sprite_name = "button_triangle";
                        }break;
                        case GameDigitalControlType.UI_START:
                        {
                            sprite_name = "button_start";
                        }break;
						// Controls not listed leave the name empty, giving a tag whose name
						// attribute is empty.
						default:
						{
							sprite_name = string.Empty;
						}break;
                    }
                }break;
            // Shared set for all platforms other than PS4, WINDOWS included.
            default:
                {
                    sprite_class = "controller_buttons";
                    switch ( c )
                    {
                        case GameDigitalControlType.UI_ACCEPT:
                        {
                            sprite_name = "button_a";
                        }break;
                        case GameDigitalControlType.UI_CANCEL:
                        {
                            sprite_name = "button_b";
                        }break;
                        case GameDigitalControlType.UI_UP:
                        {
                            sprite_name = "dpad_up";
                        }break;
                        case GameDigitalControlType.UI_DOWN:
                        {
                            sprite_name = "dpad_down";
                        }break;
                        case GameDigitalControlType.UI_LEFT:
                        {
                            sprite_name = "dpad_left";
                        }break;
                        case GameDigitalControlType.UI_RIGHT:
                        {
                            sprite_name = "dpad_right";
                        }break;
                        case GameDigitalControlType.UI_ALT_1:
                        {
                            sprite_name = "button_x";
                        }break;
                        case GameDigitalControlType.UI_ALT_2:
                        {
                            sprite_name  = "button_y";
                        }break;
                        case GameDigitalControlType.UI_START:
                        {
                            sprite_name = "button_start";
                        }break;
						default:
						{
							sprite_name = string.Empty;
						}break;
                    }
                }break;
        }

        // Quotes both values in the sprite tag; accept on PS4 gives
        // sprite="ps4_controller_buttons" name="button_x" inside the tag brackets.
        return string.Format("<sprite=\"{0}\" name=\"{1}\">", sprite_class, sprite_name);
    }
}
