/*
 * Holds extra settings blocks and registers each block with MemCardSystem as its own savable, so
 * the blocks save and load with the rest of the memory-card data. Each block is a data class
 * implementing IResettable, wrapped in a GenericSettingsAddendum. The wrapper answers both the
 * year-dependent and year-agnostic halves of IMemCardSavable, but only acts on the half that
 * matches its own GameYearDependence. The constructor creates the wrappers in a fixed order and
 * registers them under names numbered from 1. The typed getters read the wrappers back by array
 * position, so that order ties each block to its getter and its saved name.
 */
using DORNEMEX.Utility.MemCard;
using System;
using UnityEngine;

namespace DORNEMEX
{
  namespace GameState
  {
    public class SettingsAddenda
    {
      #region Day1

      [Serializable]
      public class Day1PatchData : IResettable
      {
        public bool enableDraftBuddies;
        public PhysType.PlayerCollisionRecoveryAid playerCollisionRecoveryAid;
        public Settings.GfxOptimizationSetting gfxOptimization;

        /// <summary>
        /// Reset runs when the memory-card system resets the agnostic half. It also sets
        /// gfxOptimization to PERFORMANCE, matching SetDefaults.
        /// </summary>
        public void Reset()
        {
          enableDraftBuddies = true;
          playerCollisionRecoveryAid = PhysType.PlayerCollisionRecoveryAid.PCRA_NORMAL;
          gfxOptimization = Settings.GfxOptimizationSetting.PERFORMANCE;
        }

        public void SetDefaults( Settings.Experience experience)
        {
          // Casual gets PCRA_MORE and the other listed experiences get PCRA_NORMAL. Any other
          // value leaves draft buddies and the aid unchanged, while gfxOptimization below is set
          // in every case.
          switch ( experience )
          {
          case Settings.Experience.Casual:
            {
              enableDraftBuddies = true;
              playerCollisionRecoveryAid = PhysType.PlayerCollisionRecoveryAid.PCRA_MORE;
              break;
            }
          case Settings.Experience.Normal:
          case Settings.Experience.Hard:
          case Settings.Experience.Expert:
            {
              enableDraftBuddies = true;
              playerCollisionRecoveryAid = PhysType.PlayerCollisionRecoveryAid.PCRA_NORMAL;
              break;
            }
          default:
             break;
          }

          gfxOptimization = Settings.GfxOptimizationSetting.PERFORMANCE;
        }
      }

      #endregion Day1

      #region Day3

      [Serializable]
      public class Day3PatchData : IResettable
      {
        public PhysType.DraftInfluenceFactor draftFactorSuperSpeedway;
        public PhysType.DraftInfluenceFactor draftFactorOther;

        public void Reset()
        {
          draftFactorSuperSpeedway = PhysType.DraftInfluenceFactor.DIF_NORMAL;
          draftFactorOther = PhysType.DraftInfluenceFactor.DIF_NORMAL;
        }
      }

      #endregion Day3

      #region IResettable and IPatchySavable

      /// <summary>
      /// The class constraint allows the "as T" cast on load, and new() lets the constructor create
      /// the instance. m_data is not reset on creation, so its fields hold type defaults (false,
      /// zeroth enum values) until a reset or a load.
      /// </summary>
      private class GenericSettingsAddendum<T> : IPatchySavable where T : class, IResettable, new()
      {
        T m_data;

        readonly int m_patch_number;
        readonly int m_version;
        readonly GameYearDependence m_year_dependence;

        public GenericSettingsAddendum(GameYearDependence year_dependence, int version, int patch_number)
        {
          m_patch_number = patch_number;
          m_version = version;
          m_year_dependence = year_dependence;
          m_data = new T();
        }

        #region utilities

        private void maybe_reset(GameYearDependence dep)
        {
          if (m_year_dependence == dep)
            m_data.Reset();
        }

        /// <summary>
        /// The half that does not match gives null, so only the block's own half carries its data.
        /// </summary>
        private object maybe_get_save_data(GameYearDependence dep)
        {
          return m_year_dependence == dep ? m_data : null;
        }

        /// <summary>
        /// The non-matching half always reports success. For the matching half, anything that is
        /// not a T, including null, returns false and keeps the current data. A successful load
        /// replaces m_data with the loaded object itself, so an instance fetched earlier through a
        /// getter no longer holds the live data.
        /// </summary>
        private bool maybe_notify_load(object data, GameYearDependence dep)
        {
          if (m_year_dependence == dep)
          {
            T loadData = data as T;
            if (loadData is T)
            {
              m_data = loadData;
              return true;
            }
            return false;
          }
          return true;
        }

        #endregion utilities

        #region IPatchySavable

        public int GetPatchNumber()
        {
          return m_patch_number;
        }

        public int GetVersion()
        {
          return m_version;
        }

        public GameYearDependence GetYearDependence()
        {
          return m_year_dependence;
        }

        /// <summary>
        /// Returns the live instance, so changes made through the getters are what GetSaveData
        /// later hands to the memory card.
        /// </summary>
        public object GetData()
        {
          return m_data;
        }
        #endregion IPatchySavable

        #region IMemCardSavable

        void IMemCardSavable.ResetSaveDataGameYearDependent()
        {
          maybe_reset(GameYearDependence.DEPENDENT);
        }

        void IMemCardSavable.ResetSaveDataGameYearAgnostic()
        {
          maybe_reset(GameYearDependence.AGNOSTIC);
        }

        object IMemCardSavable.GetSaveDataGameYearDependent()
        {
          return maybe_get_save_data(GameYearDependence.DEPENDENT);
        }

        object IMemCardSavable.GetSaveDataGameYearAgnostic()
        {
          return maybe_get_save_data(GameYearDependence.AGNOSTIC);
        }

        bool IMemCardSavable.NotifyLoadGameYearDependent(object o)
        {
          return maybe_notify_load(o, GameYearDependence.DEPENDENT);
        }

        bool IMemCardSavable.NotifyLoadGameYearAgnostic(object o)
        {
          return maybe_notify_load(o, GameYearDependence.AGNOSTIC);
        }

        #endregion IMemCardSavable
      }

      /// <summary>
      /// Adds the version, patch number and dependence that the constructor passes to
      /// MemCardSystem.RegisterSavable.
      /// </summary>
      private interface IPatchySavable : IMemCardSavable
      {
        int GetPatchNumber();
        int GetVersion();
        GameYearDependence GetYearDependence();
        object GetData();
      }

      private interface IResettable
      {
        void Reset();
      }

      #endregion IResettable and IPatchySavable

      #region SettingsAddenda

      public SettingsAddenda()
      {
        // Index 0 must stay Day1 and index 1 must stay Day3 because the getters cast by position.
        // Both blocks are AGNOSTIC, so only the agnostic reset, save and load calls affect them.
        m_guys = new IPatchySavable [] {
          new GenericSettingsAddendum<Day1PatchData>(GameYearDependence.AGNOSTIC, 2, 1),
          new GenericSettingsAddendum<Day3PatchData>(GameYearDependence.AGNOSTIC, 0, 2)
        };

        for (int i = 0; i < m_guys.Length; ++i)
        {
          var g = m_guys[i];
          // Names follow array position ("SettingsAddendum1", "SettingsAddendum2"), so reordering
          // the array would pair each block with the other block's saved name.
          var name = string.Format("SettingsAddendum{0}", i + 1);
          MemCardSystem.RegisterSavable( name, g.GetVersion(), g.GetPatchNumber(), g );
        }
      }

      public Day1PatchData GetDay1PatchData()
      {
        // The cast throws InvalidCastException if the wrapper at index 0 holds a different type.
        return (Day1PatchData)m_guys[0].GetData();
      }

      public Day3PatchData GetDay3PatchData()
      {
        return (Day3PatchData)m_guys[1].GetData();
      }

      IPatchySavable[] m_guys;

      #endregion SettingsAddenda
    }
  }
}
