/*
 * Switches a car's chassis texture by time of day. ModifyChassis picks the day or night texture
 * and passes it, with "Chassis" and "_CombinedTex", to the material manager's
 * SwapTextureUsingSuffix. Times other than DAY and NIGHT change nothing. Copy takes both textures
 * from another changer.
 */
using UnityEngine;
using DORNEMEX;
using DORNEMEX.Utility;

public class ChassisChanger : MonoBehaviour 
{
    [SerializeField]
    private Texture m_day_chassis_maos;

    [SerializeField]
    private Texture m_night_chassis_maos;

    private void swap_textures(MaterialManager<MeshRenderer> mat_manager, Texture maos)
    {
        mat_manager.SwapTextureUsingSuffix("Chassis", maos, "_CombinedTex");
    }

    public void Copy(ChassisChanger other)
    {
        m_day_chassis_maos = other.m_day_chassis_maos;
        m_night_chassis_maos = other.m_night_chassis_maos;
    }

    public void ModifyChassis(MaterialManager<MeshRenderer> mat_manager, DORNEMEX.EventData.TimeOfDay tod)
    {
        switch(tod) 
        {
            case DORNEMEX.EventData.TimeOfDay.DAY: 
            {
                swap_textures(mat_manager, m_day_chassis_maos);
                break;
            }

            case DORNEMEX.EventData.TimeOfDay.NIGHT: 
            {
                swap_textures(mat_manager, m_night_chassis_maos);
                break;
            }
        }
    }
}
