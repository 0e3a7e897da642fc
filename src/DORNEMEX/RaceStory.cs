/*
 * Wraps one race story definition; when applied at the apply time of its definition's category, it
 * picks a target car and triggers the physics-side effect for that car. The target index starts at
 * -1 and stays there until set_target finds a car, so IsActive, the manager's effect lists and the
 * text getters all depend on that one field. Car choice goes through RaceStoryUtil, which consults
 * the manager's active stories, so the car chosen depends on stories already activated.
 */
using DORNEMEX.GameState;
using DORNEMEX.Types;
using System.Diagnostics.Contracts;
using UnityEngine;
using NMGIEngineCore;

using RaceStoryApplyTime = DORNEMEX.RaceStoryApplyTime;

namespace DORNEMEX
{
    public class RaceStory : IRaceStory
    {
        IRaceStoryDefinition m_def;
        int m_car_idx;

        public RaceStory(IRaceStoryDefinition def)
        {
            m_def = def;
            // -1 means no target yet, and IsActive reports false until a later apply finds a car.
            m_car_idx = -1;
        }

        // replace special fields in the text with car-specific values
        static private string replace_fields(int car, string text)
        {
            CarList cl = CarList.GetGlobal();
            CarEntry ce = cl[car];
            IPersona p = ce.persona;
            // Only the [NAME] token is substituted, using the driver name of the persona on the
            // car at the given index in the global car list.
            text = text.Replace("[NAME]", p.driverName);
            return text;
        }

        private void set_target()
        {
            // Pole position takes the car that qualified first. Rival and friend take an angry or
            // friendly car from RaceStoryUtil. Every other effect takes a random non-player car
            // that no active story targets. Each lookup yields -1 when nothing fits.
            switch (m_def.GetEffect())
            {
                case RaceStoryEffect.POLE_POSITION:
                    m_car_idx = RaceStoryUtil.FindCarByQualifyPos(1);
                    break;

                case RaceStoryEffect.RIVAL:
                    m_car_idx = RaceStoryUtil.FindAngryCar();
                    break;

                case RaceStoryEffect.FRIEND:
                    m_car_idx = RaceStoryUtil.FindFriendCar();
                    break;

                default:
                    m_car_idx = RaceStoryUtil.GetRandomFreshNonplayerCar();
                    break;
            }
            if (m_car_idx >= 0)
            {
                CarList cl = CarList.GetGlobal();
                CarEntry ce = cl[m_car_idx];
                PersonaId persona_id = ce.passport.persona_id;
                IPersonaList pl = GameState.GSProxy.gameState.GetGameDataProvider().personaList;
                IPersona persona = pl.GetById(persona_id);
            }
        }

        private void apply()
        {
            // The target is chosen again on every apply, so a story still without a car gets a
            // fresh search each time its apply time comes round.
            this.set_target();
            if (m_car_idx >= 0)
            {
                switch (m_def.GetEffect())
                {
                    case RaceStoryEffect.NONE:
                        break;

                    case RaceStoryEffect.FAST_CAR:
                    case RaceStoryEffect.SLOW_CAR:
                        // The definition's parameter is rounded to a whole number before being
                        // passed as the skill adjustment for the target car.
                        PhysDLL.AIAdjustSkillPosition(m_car_idx, Mathf.RoundToInt(m_def.GetParam()));
                        break;

                    case RaceStoryEffect.RIVAL:
                        // handled in the mode
                        break;

                    case RaceStoryEffect.FRIEND:
                        // friends will have their positions swapped around later so no worries
                        break;

                    case RaceStoryEffect.POLE_POSITION:
                        // handled in the qualify manager
                        break;

                    case RaceStoryEffect.START_AT_BACK:
                        PhysDLL.QMDisallowQualifyTime(m_car_idx);
                        break;
                }
            }
        }


        #region IRaceStory
        public IRaceStoryDefinition GetDef()
        {
            return m_def;
        }

        /// <summary>
        /// Calls for any other apply time do nothing, so the manager can pass each apply time to
        /// every inactive story.
        /// </summary>
        public void Apply(RaceStoryApplyTime t)
        {
            if (m_def.GetCategory().GetApplyTime() == t)
            {
                this.apply();
            }
        }

        public bool IsActive()
        {
            return m_car_idx >= 0;
        }

        int IRaceStory.GetTargetCar()
        {
            return m_car_idx;
        }

        string IRaceStory.GetCategory()
        {
            return m_def.GetCategory().GetName();
        }

        string IRaceStory.GetTitle()
        {
            return replace_fields(m_car_idx, m_def.GetTitle());
        }

        string IRaceStory.GetEffectText()
        {
            
            return replace_fields(m_car_idx, m_def.GetDesc()); 
        }

        RaceStoryEffect IRaceStory.GetEffect()
        {
            return m_def.GetEffect();
        }
        #endregion
    }
}
