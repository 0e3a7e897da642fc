using DORNEMEX.GameState;
using DORNEMEX.Types;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.PaintKitTextureBuilder;
using UnityEngine;
using UnityEngine.UI;

namespace DORNEMEX.UI.Elements
{
    /// <summary>
    /// Shows a driver headshot as two layers. The old layer holds the previous picture and the new
    /// layer fades in over it through new_driverFader.
    /// </summary>
    public class MUI_DriverHeadshot : AValuelessElement
    {
        // Set this to the correct headshot from iPersona.producerheadshotimage
        [SerializeField]
        private Image old_driverImage;
        [SerializeField]
        private Image new_driverImage;

        // Fader image gameobject for the new driver image.
        [SerializeField]
        private CanvasGroup new_driverFader;

        [SerializeField]
        private Image old_customCarNumberImage;
        [SerializeField]
        private Image old_customCarNumberOnesImage;
        [SerializeField]
        private Image old_customCarNumberTensImage;
        [SerializeField]
        private Image old_customCarTeamImage;

        [SerializeField]
        private Image new_customCarNumberImage;
        [SerializeField]
        private Image new_customCarNumberOnesImage;
        [SerializeField]
        private Image new_customCarNumberTensImage;
        [SerializeField]
        private Image new_customCarTeamImage;

        /// <summary>
        /// Runs from 0 to TIME_TO_FADE_IN; Update raises the fader alpha while it is below the
        /// limit.
        /// </summary>
        private float m_fade_in_t = 0f;
    	private const float TIME_TO_FADE_IN = 0.15f;

        private IPersona m_persona;

        // Begin fading in the driver image based on the current setting.
        public void SetPersona(IPersona p, bool transition_immediate, bool from_right, bool hide_all_numbers)
        {
            PersonaId new_persona_guid = p.assetId;
            m_persona = p;
            // Only the career and custom player personas show a car number and team badge; every
            // other persona hides all four images.
            if (new_persona_guid == PersonaId.CAREER_PERSONA_ID || new_persona_guid == PersonaId.CUSTOM_PLAYER_ID)
            {
                LeagueType current_league_type = InterfaceSingleton<LeagueManager, ILeagueManager>.Instance.GetCurrentLeagueInfo().leagueType;

                PaintKitCarTextureBuilder.PaintKitDefinition paint_kit_definition = GSProxy.playerState.GetPaintKitDefinition(current_league_type);

                if (hide_all_numbers)
                {
                    new_customCarNumberImage.gameObject.SetActive(false);
                    new_customCarNumberOnesImage.gameObject.SetActive(false);
                    new_customCarNumberTensImage.gameObject.SetActive(false);
                }
                else
                {
                    var number_info = GSProxy.gameState.GetGameDataProvider().careerCarNumberList.GetById(paint_kit_definition.car_number);
                    // A tens sprite marks a two-digit number, which uses the separate ones and
                    // tens images; otherwise the single number image is used.
                    if (number_info.tensDigitNumTexture != null)
                    {
                        new_customCarNumberOnesImage.sprite = number_info.numTexture;
                        new_customCarNumberOnesImage.color = paint_kit_definition.car_number_color.GetColorBasement();
                        new_customCarNumberOnesImage.gameObject.SetActive(true);
                        // Offsets are multiples of the tens image width; for example, an offset of
                        // 0.5 with a width of 40 moves the digit 20 units.
                        new_customCarNumberOnesImage.rectTransform.localPosition = new Vector3(number_info.tensDigitOffset * new_customCarNumberTensImage.rectTransform.sizeDelta.x, 0, 0);

                        new_customCarNumberTensImage.sprite = number_info.tensDigitNumTexture;
                        new_customCarNumberTensImage.color = paint_kit_definition.car_number_color.GetColorBasement();
                        new_customCarNumberTensImage.gameObject.SetActive(true);
                        new_customCarNumberTensImage.rectTransform.localPosition = new Vector3(-number_info.onesDigitOffset * new_customCarNumberTensImage.rectTransform.sizeDelta.x, 0, 0);

                        new_customCarNumberImage.gameObject.SetActive(false);
                    }
                    else
                    {
                        new_customCarNumberOnesImage.gameObject.SetActive(false);
                        new_customCarNumberTensImage.gameObject.SetActive(false);

                        new_customCarNumberImage.sprite = number_info.numTexture;
                        new_customCarNumberImage.color = paint_kit_definition.car_number_color.GetColorBasement();
                        new_customCarNumberImage.gameObject.SetActive(true);
                    }
                }
                new_customCarTeamImage.gameObject.SetActive(true);
            }
            else
            {
                new_customCarNumberImage.gameObject.SetActive(false);
                new_customCarNumberOnesImage.gameObject.SetActive(false);
                new_customCarNumberTensImage.gameObject.SetActive(false);
                new_customCarTeamImage.gameObject.SetActive(false);
            }

            // The old layer gets the new headshot and the fader goes straight to full, so nothing
            // visibly fades. Setting the timer to its limit stops Update from touching alpha.
            if (transition_immediate)
            {
                old_driverImage.sprite = PersonaAssetWarehouse.GetHeadshot(m_persona);

                // Force an update.
                m_fade_in_t = TIME_TO_FADE_IN;
                new_driverFader.alpha = 1.0f;
                new_driverImage.transform.localPosition = Vector3.zero;
            }
            else
            {
                // Set up for the transition.
                old_driverImage.sprite = new_driverImage.sprite;
                m_fade_in_t = 0;
                new_driverFader.alpha = 0.0f;
            }

            // The old number and badge images copy the new ones, which are already updated above.
            // They switch at once and only the headshot crossfades, so these copies must stay
            // after the new images are set.
            old_customCarNumberOnesImage.sprite = new_customCarNumberOnesImage.sprite;
            old_customCarNumberOnesImage.color = new_customCarNumberOnesImage.color;
            old_customCarNumberOnesImage.gameObject.SetActive(new_customCarNumberOnesImage.gameObject.activeSelf);

            old_customCarNumberTensImage.sprite = new_customCarNumberTensImage.sprite;
            old_customCarNumberTensImage.color = new_customCarNumberTensImage.color;
            old_customCarNumberTensImage.gameObject.SetActive(new_customCarNumberTensImage.gameObject.activeSelf);

            old_customCarNumberImage.sprite = new_customCarNumberImage.sprite;
            old_customCarNumberImage.color = new_customCarNumberImage.color;
            old_customCarNumberImage.gameObject.SetActive(new_customCarNumberImage.gameObject.activeSelf);

            old_customCarTeamImage.gameObject.SetActive(new_customCarTeamImage.gameObject.activeSelf);
            
            old_driverImage.transform.localPosition = Vector3.zero;

            new_driverImage.sprite = PersonaAssetWarehouse.GetHeadshot(m_persona);
        }

        void Update()
        {
            // Alpha is elapsed time over TIME_TO_FADE_IN, clamped at 1. After 0.075 s alpha is
            // 0.5, and it reaches 1 after 0.15 s.
            if (m_fade_in_t < TIME_TO_FADE_IN)
    		{
    			m_fade_in_t += Time.deltaTime;
    			if (m_fade_in_t > TIME_TO_FADE_IN)
    			{
                    m_fade_in_t = TIME_TO_FADE_IN;
                }

                new_driverFader.alpha = (m_fade_in_t / TIME_TO_FADE_IN);
            }
        }
    }
}
