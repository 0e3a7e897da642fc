/*
 * Serializable data for describing a packed texture: an asset, creatable from Unity's asset menu,
 * holds a title, file suffix, variance bias switch, import settings and a list of channel
 * mappings.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Alloy
{
    [Serializable]
    public class BaseTextureChannelMapping
    {
        public string Title;
        public string HelpText;
        public Color BackgroundColor;
    }

    [Serializable]
    public class NormalMapChannelTextureChannelMapping : BaseTextureChannelMapping
    {
        
    }

    [Serializable]
    public class TextureImportConfig
    {
        public bool IsLinear;
        public bool DefaultCompressed;
        /// <summary>
        /// Trilinear unless set otherwise in the inspector.
        /// </summary>
        public FilterMode Filter = FilterMode.Trilinear;
    }

    [CreateAssetMenu(fileName = "PackedMapDefinition.asset", menuName = "Alloy Packed Map Definition")]
    public class PackedMapDefinition : ScriptableObject
    {
        public string Title;
        public string Suffix;
        public bool VarianceBias = true;
        /// <summary>
        /// Created inline so a new asset starts with non-null import settings and an empty channel
        /// list.
        /// </summary>
        public TextureImportConfig ImportSettings = new TextureImportConfig();
        public List<MapTextureChannelMapping> Channels = new List<MapTextureChannelMapping>();
    }
}
