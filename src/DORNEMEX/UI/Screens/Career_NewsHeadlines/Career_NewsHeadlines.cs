/*
 * Displays a news headline screen: headline, sub-header and category text, a highlighted series
 * logo, driver headshots, a large photo and two button prompts. Every element is set through named
 * immediate actions registered in mach_init, which lets the handler fill the screen without direct
 * references. OnInteract is registered as an action but finishes at once.
 */
using System.Collections;
using DORNEMEX.UI.MachUI;
using DORNEMEX.Types;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Screens.Career_NewsHeadlines
{
    public class Career_NewsHeadlines : AMachScreen
    {
        /// <summary>
        /// Text fields written by SetHeadline, SetSubHeader and SetCategoryText.
        /// </summary>
        [SerializeField] private TextMeshProUGUI m_headline;
        [SerializeField] private TextMeshProUGUI m_sub_header;
        [SerializeField] private TextMeshProUGUI m_article_category;
        /// <summary>
        /// Every headshot in this array gets the same persona from SetDriverImage.
        /// </summary>
        [SerializeField] private Elements.MUI_DriverHeadshot[] m_driver_display;
        [SerializeField] private Image m_second_driver_display;
        [SerializeField] private Image m_big_photo;
        /// <summary>
        /// Indexed by the integer value of LeagueType, so element n must be the logo for the league
        /// whose value is n.
        /// </summary>
        [SerializeField] private GameObject[] m_series_logos;
        /// <summary>
        /// The two prompts are always shown or hidden together by show_buttons.
        /// </summary>
        [SerializeField] private Elements.MUI_ButtonPrompt m_a_button;
        [SerializeField] private Elements.MUI_ButtonPrompt m_b_button;

        protected override void mach_init()
        {
            m_msg_handler_registry.RegisterAction("OnInteract", on_interact);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetHeadline", set_headline);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetSubHeader", set_sub_header);
            m_msg_handler_registry.RegisterImmediateAction<string>("SetCategoryText", set_category_text);
            m_msg_handler_registry.RegisterImmediateAction<LeagueType>("SetSeries", set_series);
            m_msg_handler_registry.RegisterImmediateAction<IPersona>("SetDriverImage", set_driver_image);
            m_msg_handler_registry.RegisterImmediateAction<IPersona>("SetSecondDriverImage", set_second_driver_image);
            m_msg_handler_registry.RegisterImmediateAction<Sprite>("SetBigPhoto", set_big_photo);
            m_msg_handler_registry.RegisterImmediateAction<bool>("ShowButtons", show_buttons);
        }

        /// <summary>
        /// Yields nothing and ends immediately, so interacting has no effect on this screen.
        /// </summary>
        private IEnumerator on_interact()
        {
            yield break;
        }

        private void set_headline(string headline_text)
        {
            m_headline.text = headline_text;
        }

        private void set_sub_header(string sub_header_text)
        {
            m_sub_header.text = sub_header_text;
        }

        private void set_category_text(string category_text)
        {
            m_article_category.text = category_text;
        }

        private void show_buttons(bool show)
        {
            m_a_button.gameObject.SetActive(show);
            m_b_button.gameObject.SetActive(show);
        }

        /// <summary>
        /// Highlights a single league logo and leaves every other logo as set up in the inspector.
        /// </summary>
        private void set_series(LeagueType desired_series)
        {
            // MAX and anything above it are ignored, which keeps the index within the leagues the
            // array covers.
            if(desired_series >= LeagueType.MAX)
            {
                return;
            }

            int seriesValue = (int)desired_series;

            //  Set the object visible and highlight the logo
            Image logoObj = m_series_logos[seriesValue].GetComponent<Image>();
            // Clearing the material makes the Image fall back to its default material.
            // SetMaterialDirty makes UI rebuild it with that change.
            logoObj.material = null;
            logoObj.SetMaterialDirty();

            // Full opacity, with the logo drawn 20 percent larger on all axes to stand out.
            m_series_logos[seriesValue].GetComponent<CanvasGroup>().alpha = 1.0f;

            m_series_logos[seriesValue].GetComponent<RectTransform>().localScale = new Vector3(1.2f, 1.2f, 1.2f);
        }

        private void set_driver_image(IPersona persona)
        {
            // The custom-car check runs once per headshot. Each headshot gets the same persona,
            // and the last argument is true when the player is not driving a custom car in the
            // current league.
            foreach (var driver in m_driver_display)
            {
                bool isCustom = GameState.GSProxy.gameState.GetCareerProgress().IsPlayerDrivingCustomCar(InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType);
                driver.SetPersona(persona, true, false, !isCustom);
            }
        }

        private void set_second_driver_image(IPersona persona)
        {
            //  Explicitly a stub function
        }

        /// <summary>
        /// Replaces the large photo's sprite directly.
        /// </summary>
        private void set_big_photo(Sprite photo)
        {
            m_big_photo.sprite = photo;
        }
    }
}
