/*
 * Data entries for paint kit chooser lists. PaintKitSpriteChooserData uses its name as both id and
 * label, so two entries with the same name share an id. SeriesMakeChooserData returns an empty id
 * for every instance and supplies two images.
 */
using DORNEMEX.UI.Elements.MachElements;
using DORNEMEX.UI.PaintKitTextureBuilder;
using UnityEngine;

namespace DORNEMEX.UI.Screens.Common_PaintKit
{
    public class PaintKitSpriteChooserData : AMachListDataElement
    {
        public PaintKitCarTextureBuilder.SpriteFinderData sfd;
        public Sprite sprite;
        public string name;
        public override string GetId()
        {
            return name;
        }

        public override Sprite GetImage() { return sprite; }
        public override string GetLabel() { return name; }
    }

    public class SeriesMakeChooserData : AMachListDataElement
    {
        public Sprite series_sprite;
        public Sprite make_sprite;

        public override string GetId()
        {
            return string.Empty;
        }

        public override Sprite GetImage() { return series_sprite; }
        public override Sprite GetImage2() { return make_sprite; }
    }

}
