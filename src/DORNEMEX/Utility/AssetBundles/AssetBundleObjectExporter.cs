/*
 * Inspector-editable name/object pairs that AssetBundleObjectImporter collects from the scene by
 * name.
 */
using UnityEngine;

namespace DORNEMEX.Utility.AssetBundles
{
	public class AssetBundleObjectExporter : MonoBehaviour 
	{
		[System.Serializable]
		public class ExportObjectPair
		{
			public string name;
			public Object obj;
		}
		
		public ExportObjectPair[] exportObjects = new ExportObjectPair[1];

	}
}
