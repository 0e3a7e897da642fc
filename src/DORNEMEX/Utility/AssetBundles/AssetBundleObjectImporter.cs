/*
 * Builds a name-to-object lookup from every AssetBundleObjectExporter that FindObjectsOfType
 * returns, then raises e_onObjectsImported. GetObject reads that lookup and returns null until
 * FindExportedObjs has run, after DestroyImpl, or when nothing matches.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

using DORNEMEX.Debug;
using DORNEMEX.Types;

namespace DORNEMEX.Utility.AssetBundles
{
	public class AssetBundleObjectImporter : Singleton<AssetBundleObjectImporter>
	{
		private Dictionary<string, UnityEngine.Object> m_dict;

		//may have to make this persistent if client doesn't execute it all in the same frame
		//when needed during scene load...
		//could use AssetBundleManager's event for hook-up?
		public event System.Action e_onObjectsImported;

		private void raise_on_objects_imported()
		{
			Action tmp = e_onObjectsImported;
			if (tmp != null)
			{
				tmp();
			}
		}

		public void FindExportedObjs()
		{
			// The dictionary is rebuilt from scratch, so names from an earlier scan do not
			// survive.
			m_dict = new Dictionary<string, UnityEngine.Object>();
			foreach (AssetBundleObjectExporter ex in UnityEngine.Object.FindObjectsOfType(typeof(AssetBundleObjectExporter)))
			{
				foreach (AssetBundleObjectExporter.ExportObjectPair expPair in ex.exportObjects)
				{
					// Indexer assignment: when two pairs share a name, the one seen later silently
					// replaces the earlier one.
					m_dict[expPair.name] = expPair.obj;
				}
			}

			raise_on_objects_imported();
		}

		//set the local reference to null - the dictionary would only fill again when the 
		//importer is next started via OnCampaignReady()
		protected override void DestroyImpl()
		{
			m_dict = null;
		}


		public static T GetObject<T>(string name) where T:class
		{
			if (Singleton<AssetBundleObjectImporter>.isInstantiated && 
				Instance.m_dict != null &&
				Instance.m_dict.ContainsKey(name))
			{
				// The as cast returns null when the stored object is not a T.
				return Instance.m_dict[name] as T;
			}
			return null;

		}

	}
}
