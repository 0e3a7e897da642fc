/*
 * Builds a runtime index of race story assets. Each RaceStoryDefinition that wakes during play
 * registers itself with its RaceStoryCategory. The asset manager, when it wakes, collects the
 * distinct categories its definitions reference, so categories list their stories only at runtime.
 * A category also works out how many instances of its stories are allowed, from its flags and the
 * current friend and rival car counts. All three types expose their data only through explicitly
 * implemented interfaces, so callers reach them as IRaceStoryAssetManager, IRaceStoryCategory and
 * IRaceStoryDefinition.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace DORNEMEX
{
	/// ---------------------------------------------------------------------------
	/// Name: RaceStoryAssetManager
	/// Notes: manager object for assets related to race stories
	/// ---------------------------------------------------------------------------
	[Serializable]
	[CreateAssetMenu(fileName = "RaceStoryAssetManager.asset", menuName = "DORNEMEX/Race Story/Race Story Asset Manager")]
	public class RaceStoryAssetManager : ScriptableObject, IRaceStoryAssetManager
	{
		[SerializeField]
		private RaceStoryDefinition[] m_storyDefs;
		/// <summary>
		/// Not serialized and filled only by Awake during play, so in the editor GetCategories
		/// returns an empty list.
		/// </summary>
		private List<IRaceStoryCategory> m_categories = new List<IRaceStoryCategory>(16);

		//
		//
		//
		void Awake()
		{
			if (Application.isPlaying)
			{
				if (m_storyDefs != null)
				{
					// categories are being reconstructed due to the serialization process
					// going: story_def.category -> story_category -> story_def[array]
					// will cause the arrays to have repeat data
					for (int i = 0; i < m_storyDefs.Length; ++i)
					{
						IRaceStoryDefinition def = m_storyDefs[i];
						IRaceStoryCategory category = def.GetCategory();
						// Many definitions can share one category, and this check keeps each
						// category in the list once, in the order it is first met.
						if (!m_categories.Contains(category))
						{
							m_categories.Add(category);
						}
					}
				}
			}
		}

		IList<IRaceStoryDefinition> IRaceStoryAssetManager.GetStoryDefs()
		{
			// Wraps the serialized array without copying it, so callers see the definitions in
			// inspector order but cannot replace entries.
			return Array.AsReadOnly<IRaceStoryDefinition>(m_storyDefs);
		}

		IList<IRaceStoryCategory> IRaceStoryAssetManager.GetCategories()
		{
			return m_categories.AsReadOnly();
		}
	}

	/// ---------------------------------------------------------------------------
	/// Name: RaceStoryCategory
	/// Notes: ScriptableObject represent racing story category
	/// ---------------------------------------------------------------------------
	[Serializable]
	[CreateAssetMenu(fileName = "NewRaceStoryCategory.asset", menuName = "DORNEMEX/Race Story/Race Story Category")]
	public class RaceStoryCategory : ScriptableObject, IRaceStoryCategory
	{
		[SerializeField]
		private string m_name;
		[SerializeField]
		private int m_chance;
		[SerializeField]
		private RaceStoryApplyTime m_applyTime;
		[SerializeField]
		private RaceStoryCategoryFlags m_flags;

		/// <summary>
		/// Value GetMaximumInstances returns when no flag caps the count.
		/// </summary>
		public const int INFINITE_INSTANCES = 999;

		/// <summary>
		/// Not serialized; each definition's Awake fills it at runtime through AddStory.
		/// </summary>
		private List<IRaceStoryDefinition> m_story_defs = new List<IRaceStoryDefinition>(32);

		//
		//
		//
		private bool has_flag(RaceStoryCategoryFlags f)
		{
			// True only when every bit of f is set, so a combined mask needs all of its flags.
			return ((m_flags & f) == f);
		}

		//
		//
		//
		public void AddStory( IRaceStoryDefinition def )
		{
			// There is no duplicate check, so each Awake call of a definition appends it once
			// more.
			m_story_defs.Add( def );
		}

        string IRaceStoryCategory.GetName()
        {
            return m_name;
        }

		int IRaceStoryCategory.GetChance()
		{
			return m_chance;
		}

		int IRaceStoryCategory.GetMaximumInstances()
		{
			// Each set flag can only lower the result. Example: REQ_RIVAL and EXCLUSIVE set with 3
			// angry cars gives min(999, 3) = 3, then min(3, 1) = 1. With no flags the result stays
			// 999.
			int res = INFINITE_INSTANCES;

			if ( has_flag(RaceStoryCategoryFlags.REQ_RIVAL) )
			{
				int anger_count = RaceStoryUtil.GetAngryCarCount();
				res = DORNEMEXMath.iMin( res, anger_count );
			}

			if ( has_flag(RaceStoryCategoryFlags.REQ_FRIEND) )
			{
				int friend_count = RaceStoryUtil.GetFriendCarCount();
				res = DORNEMEXMath.iMin( res, friend_count );
			}

			if ( has_flag(RaceStoryCategoryFlags.EXCLUSIVE) )
			{
				res = DORNEMEXMath.iMin( res, 1 );
			}

			return res;
		}

		RaceStoryApplyTime IRaceStoryCategory.GetApplyTime()
		{
			return m_applyTime;
		}

		bool IRaceStoryCategory.HasFlag(RaceStoryCategoryFlags f)
		{
			return has_flag(f);
		}

		IList<IRaceStoryDefinition> IRaceStoryCategory.GetStoryDefs()
		{
			return m_story_defs.AsReadOnly();
		}
	}

	/// ---------------------------------------------------------------------------
	/// Name: RaceStoryDefinition
	/// Notes: ScriptableObject representing a racing story
	/// ---------------------------------------------------------------------------
	[Serializable]
	[CreateAssetMenu(fileName = "NewRaceStory.asset", menuName = "DORNEMEX/Race Story/Race Story Definition")]
	public class RaceStoryDefinition : ScriptableObject, IRaceStoryDefinition
	{
		[SerializeField]
		private string m_title;
		/// <summary>
		/// This reference is the only link that puts a definition into its category's story list at
		/// runtime.
		/// </summary>
		[SerializeField]
		private RaceStoryCategory m_category;
		[SerializeField]
		private string m_desc;
		[SerializeField]
		private int m_chance;
		[SerializeField]
		private RaceStoryEffect m_effect;
		[SerializeField]
		private float m_param;

		//
		//
		//
		void Awake()
        {
			// Registration happens only in play mode, so editing assets never fills a category's
			// runtime list.
			if (Application.isPlaying)
			{
				if ( m_category != null )
				{
					m_category.AddStory(this);
				}
			}
		}
		
        int IRaceStoryDefinition.GetChance()
        {
            return m_chance;
        }

        string IRaceStoryDefinition.GetTitle()
        {
            return m_title;
        }

        string IRaceStoryDefinition.GetDesc()
        {
            return m_desc;
        }

        RaceStoryEffect IRaceStoryDefinition.GetEffect()
        {
            return m_effect;
        }

        float IRaceStoryDefinition.GetParam()
        {
            return m_param;
        }

        IRaceStoryCategory IRaceStoryDefinition.GetCategory()
        {
            return m_category;
        }
	}
}
