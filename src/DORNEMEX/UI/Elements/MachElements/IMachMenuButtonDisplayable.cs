/*
 * Data that list entries receive through SetData, such as IMachVListSwitchable's. It pairs setters
 * for the enabled, selectable, visible and blank-line flags with matching getters. It also exposes
 * an id, five labels, a title, a subheading, two images, a color, a float, a team id and
 * career-specific views.
 */
namespace DORNEMEX.UI.Elements.MachElements {
    using UnityEngine;
    using DORNEMEX.GameState;

    public interface IMachMenuButtonDisplayable {
        void SetIsEnabled(bool is_enabled);
        void SetIsSelectable(bool is_selectable);
        void SetIsVisible(bool is_visible);
        void SetIsBlankLine(bool is_blank_line);

        string GetId();
        string GetLabel();
        string GetLabel2();
        string GetLabel3();
        string GetLabel4();
        string GetLabel5();
        float GetFloatValue();
        string GetTitle();
        string GetSubHeading();

        Sprite GetImage();
        Sprite GetImage2();

        /// <summary>
        /// Eleven numbered bool slots; nothing here ties a number to a meaning, so each implementer
        /// and its reader must agree on what every slot carries.
        /// </summary>
        bool GetBool();
        bool GetBool2();
        bool GetBool3();
        bool GetBool4();
        bool GetBool5();
        bool GetBool6();
        bool GetBool7();
        bool GetBool8();
        bool GetBool9();
        bool GetBool10();
        bool GetBool11();

        bool IsEnabled();
        bool IsSelectable();
        bool IsVisible();
        bool IsBlankLine();

        Color GetColor();

        /// <summary>
        /// Ten numbered int slots, GetInt through GetInt10, follow the same unnamed convention.
        /// </summary>
        int GetInt();
        int GetInt2();
        int GetInt3();
        int GetInt4();
        int GetInt5();
        int GetInt6();
        int GetInt7();
        int GetInt8();
        int GetInt9();
        int GetInt10();
        TeamId GetTeamId();

        ISeasonProgress GetSeasonProgress();
        ISeasonProgressViewModel GetSeasonProgressViewModel();
        ChassisWorkPlanDisplay GetWorkPlanDisplay();
        EmployeeDisplay GetEmployeeDisplay();
    }
}
