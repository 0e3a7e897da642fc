/*
 * Drives a pop-up decal chooser made of one large and two small vertical lists that always show
 * the same data and move together. Init must run first: it fills the table of decal display names,
 * builds the two scroll animations, measures one row's pitch and instantiates enough slot objects
 * for the longest decal set. Show then rebuilds the shared decal list for the current set through
 * get_decals_ready, hands it to all three list controllers and plays the reveal transition.
 * SelectUp and SelectDown move every controller by one step and play a short eased scroll.
 * GetSelectedPayload turns the large list's selected ID back into a list entry.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using DORNEMEX.UI.Elements;
using DORNEMEX.UI.PaintKitTextureBuilder;
using DORNEMEX.AudioSystem;

namespace DORNEMEX.UI.ElementControllers.MachElementControllers
{
    /// <summary>
    /// Keeps three list controllers in lockstep over one shared list, and owns the scroll offsets
    /// and animations that make a selection change look like the lists slide.
    /// </summary>
    public class DecalPicker : MonoBehaviour
    {
        /// <summary>
        /// The large list is the reference: wrap checks, the selected ID and the selectable count
        /// are all read from this controller only.
        /// </summary>
        [SerializeField] DecalPickerVerticalMenuController m_large_decal_picker_controller;
        [SerializeField] DecalPickerVerticalMenuController m_small_above_decal_picker_controller;
        [SerializeField] DecalPickerVerticalMenuController m_small_below_decal_picker_controller;
        /// <summary>
        /// Template slots cloned in Init; their heights plus the layout spacing give the distance
        /// one row scrolls.
        /// </summary>
        [SerializeField] GameObject m_large_decal_slot_to_dupe;
        [SerializeField] GameObject m_small_decal_slot_to_dupe;
        /// <summary>
        /// Parents for the cloned slots; the large and small-above ones must carry a
        /// VerticalLayoutGroup because Init reads its spacing.
        /// </summary>
        [SerializeField] GameObject m_large_attach_point;
        [SerializeField] GameObject m_small_above_attach_point;
        [SerializeField] GameObject m_small_below_attach_point;
        /// <summary>
        /// Objects whose world y is set to the caller's offset in ChangeDecalSets.
        /// </summary>
        [SerializeField] GameObject[] m_things_that_slide_to_selected_item;
        [SerializeField] Image[] m_things_that_need_background_texture;
        [SerializeField] Animator m_anim;
        /// <summary>
        /// RectTransforms whose anchored y is driven by scroll_list_anim; the small and large
        /// groups get different distances.
        /// </summary>
        [SerializeField] RectTransform[] m_small_scroll_lists;
        [SerializeField] RectTransform[] m_large_scroll_lists;
        /// <summary>
        /// Start offset of the running scroll animation; scroll_list_anim eases the lists from this
        /// offset back to 0.
        /// </summary>
        float small_scroll_amount = 0;
        float large_scroll_amount = 0;

        /// <summary>
        /// Pitch of one row (slot height plus spacing), measured in Init; zero until then.
        /// </summary>
        float SMALL_LIST_SCROLL_AMT = 0;
        float BIG_LIST_SCROLL_AMT = 0;
        /// <summary>
        /// One entry per row: a leading blank entry with ID "-1", then IDs "0" up to
        /// m_largest_decal_list - 1. The same list instance goes to all three controllers.
        /// </summary>
        List<Elements.MachElements.MachDecalListDataElement> m_our_decals = new List<Elements.MachElements.MachDecalListDataElement>();

        /// <summary>
        /// Both durations hold the same value, so a wrap across the whole list takes as long as a
        /// single-row step.
        /// </summary>
        const float ONE_ITEM_TIME_TO_SCROLL = 0.125f;
        const float FULL_LIST_TIME_TO_SCROLL = 0.125f;
        const bool NOT_SKIPPABLE = false;
        const bool NOT_LOOPING = false;
        const string ANIM_STATE_REVEAL_DECALS = "DecalPicker_Show";
        const string ANIM_STATE_HIDE_DECALS = "DecalPicker_Hide";
        DORNEMEXAnimationSystem m_anim_system;
        DORNEMEXAnimSequence one_item_scroll_anim;
        DORNEMEXAnimSequence full_list_scroll_anim;
        /// <summary>
        /// Display names keyed by sprite lookup data; filled once by create_decal_names and
        /// searched by GetDecalName.
        /// </summary>
        Dictionary<PaintKitCarTextureBuilder.SpriteFinderData, string> m_decal_names;
        /// <summary>
        /// Row count needed for the longest decal set (largest idx_in_set plus one); Init uses it
        /// to size the slot pools, and get_decals_ready uses it to size the shared list.
        /// </summary>
        int m_largest_decal_list;

        /// <summary>
        /// Rebuilds m_our_decals for the builder's current set and returns the index of the entry
        /// matching the given sprite, for use as the initial selection. The result is -1 when the
        /// sprite data is null or its bundle index is negative. Otherwise it is 0 unless a set
        /// entry matches. With a null sprite, -1 always comes back, which is the ID of the blank
        /// first row.
        /// </summary>
        public int get_decals_ready(Screens.Common_PaintKit.PaintKitSpriteChooserData our_sprite_picker)
        {
            int return_val = 0;
            if (our_sprite_picker.sfd == null || our_sprite_picker.sfd.asset_bundle_idx < 0)
            {
                return_val = -1;
            }
            // Cleared rather than reallocated, so the controllers keep the same list reference.
            m_our_decals.Clear();
            // Starts at -1 so the blank row is first. The list ends up with m_largest_decal_list +
            // 1 entries, the same count of slots Init cloned per list; for example, 10 becomes IDs
            // -1..9, 11 rows.
            for (int i = -1; i < m_largest_decal_list; i++)
            {
                if (i == -1)
                {
                    // Blank row: empty name and default chooser data, so GetSelectedPayload can
                    // return it for ID "-1".
                    m_our_decals.Add(new Elements.MachElements.MachDecalListDataElement(i.ToString(), string.Empty, new global::DORNEMEX.UI.Screens.Common_PaintKit.PaintKitSpriteChooserData()));
                }
                else if (i >= PaintKitCarTextureBuilder.Instance.GetTotalDecalsInSet())
                {
                    // Padding rows for a current set shorter than the longest set, so every list
                    // keeps the same length whatever set is active.
                    m_our_decals.Add(new Elements.MachElements.MachDecalListDataElement(i.ToString(), string.Empty, new global::DORNEMEX.UI.Screens.Common_PaintKit.PaintKitSpriteChooserData()));
                }
                else
                {
                    // Real decal: its name comes from the static table. An unknown sprite gets an
                    // empty name.
                    Screens.Common_PaintKit.PaintKitSpriteChooserData local_data = PaintKitCarTextureBuilder.Instance.GetDecalFromCurrentSet(i);
                    m_our_decals.Add(new Elements.MachElements.MachDecalListDataElement(i.ToString(), GetDecalName(local_data.sfd), local_data));
                    if (our_sprite_picker.sfd != null)
                    {
                        // A match needs all three fields equal. If several entries match, the last
                        // one wins because the loop keeps going.
                        if (our_sprite_picker.sfd.asset_bundle_idx == local_data.sfd.asset_bundle_idx && our_sprite_picker.sfd.idx_in_set == local_data.sfd.idx_in_set && our_sprite_picker.sfd.set == local_data.sfd.set)
                        {
                            return_val = i;
                        }
                    }
                }
            }
            return return_val;
        }

        /// <summary>
        /// Animation callback shared by both scroll sequences; it writes only the y of the anchored
        /// positions and leaves x alone.
        /// </summary>
        void scroll_list_anim(float scroll_percent)
        {
            // Uses the upper half of SmoothStep, so the motion eases out. At 0 the factor is 2 -
            // 0.5*2 = 1, at 1 it is 2 - 1*2 = 0, and at 0.5 SmoothStep(0.75) = 0.84375 gives
            // 0.3125. The lists start at the full offset and settle at 0.
            float very_low_level_percent_adjuster = 2f - Mathf.SmoothStep(0, 1, scroll_percent * 0.5f + 0.5f) * 2;

            for (int i = 0; i < m_small_scroll_lists.Length; i++)
            {
                Vector2 pos = m_small_scroll_lists[i].anchoredPosition;
                // Example: a scroll amount of 50 and a factor of 0.3125 put the list at y =
                // 15.625.
                pos.y = very_low_level_percent_adjuster * small_scroll_amount;
                m_small_scroll_lists[i].anchoredPosition = pos;
            }
            for (int i = 0; i < m_large_scroll_lists.Length; i++)
            {
                Vector2 pos = m_large_scroll_lists[i].anchoredPosition;
                pos.y = very_low_level_percent_adjuster * large_scroll_amount;
                m_large_scroll_lists[i].anchoredPosition = pos;
            }
        }

        /// <summary>
        /// Builds the name table and then derives m_largest_decal_list from it. Must run before any
        /// call to GetDecalName, so before get_decals_ready.
        /// </summary>
        void create_decal_names()
        {
            m_decal_names = new Dictionary<PaintKitCarTextureBuilder.SpriteFinderData, string>();
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 0), "Smithfield");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 1), "Shriners Hospitals for Children");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 2), "Schluter Systems");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 3), "Procore");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 4), "Love's");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 5), "Liberty University");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 6), "NAPA");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 7), "Nutri Chomps");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 8), "Flex Seal");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 9), "Hooters");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 10), "Mtn Dew");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 11), "Fire Alarm Services");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 12), "AXALTA");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 13), "Can-Am");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 14), "CreditOne Bank");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 15), "Arris");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 16), "Ally");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 17), "Allegiant");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 18), "Brandt");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 19), "Nationwide");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 20), "iK9.com");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 21), "Hunt Brothers Pizza");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 22), "SiriusXM");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 23), "Pilot Flying J");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 24), "Rheem");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 25), "South Point");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 26), "Ingersoll Rand");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 27), "Safelite");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 28), "Tunity");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 29), "Valvoline");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 30), "Hertz");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 31), "Kelley Blue Book");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 32), "UniFirst");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 33), "Mac Tools");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 34), "Freightliner");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 35), "Club Car");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 36), "Ricoh");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 37), "Mechanix Wear");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 38), "Wix Filters");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 39), "Gatorade");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 40), "Fanatec");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 41), "Miller Welders");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 42), "Advocare");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 43), "Siemens");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 44), "Llumar");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 45), "Blue Cross Blue Shield");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 46), "2XU");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 47), "Off Axis Paint (throwback)");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 48), "Off Axis Paint");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 49), "Speed Digital (horizontal)");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 50), "Speed Digital");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 51), "Motorious");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 52), "Motorious (orange)");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 53), "Motorious (stack)");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 54), "Motorious (orange stack)");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 0, 55), "Nascar Heat Pro League");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 0), "Flag 1 0");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 1), "Flag 1 1");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 2), "Flag 1 2");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 3), "Flag 1 3");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 4), "Flag 1 4");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 5), "Flag 1 5");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 6), "Flag 1 6");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 7), "Flag 1 7");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 8), "Flag 1 8");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 9), "Flag 1 9");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 10), "Flag 1 10");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 11), "Flag 1 11");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 12), "Flag 1 12");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 13), "Flag 1 13");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 14), "Flag 1 14");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 15), "Flag 1 15");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 16), "Flag 1 16");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 17), "Flag 1 17");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 18), "Flag 1 18");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 19), "Flag 1 19");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 20), "Flag 1 20");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 21), "Flag 1 21");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 22), "Flag 1 22");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 23), "Flag 1 23");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 24), "Flag 1 24");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 25), "Flag 1 25");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 26), "Flag 1 26");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 1, 27), "Flag 1 27");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 0), "Flag 2 0");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 1), "Flag 2 1");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 2), "Flag 2 2");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 3), "Flag 2 3");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 4), "Flag 2 4");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 5), "Flag 2 5");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 6), "Flag 2 6");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 7), "Flag 2 7");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 8), "Flag 2 8");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 9), "Flag 2 9");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 10), "Flag 2 10");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 11), "Flag 2 11");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 12), "Flag 2 12");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 13), "Flag 2 13");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 14), "Flag 2 14");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 15), "Flag 2 15");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 16), "Flag 2 16");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 17), "Flag 2 17");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 18), "Flag 2 18");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 19), "Flag 2 19");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 20), "Flag 2 20");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 21), "Flag 2 21");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 22), "Flag 2 22");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 23), "Flag 2 23");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 24), "Flag 2 24");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 25), "Flag 2 25");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 26), "Flag 2 26");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(0, 2, 27), "Flag 2 27");

            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 0), "NASCAR Heat 4 black");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 1), "NASCAR Heat 4 white");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 2), "Durham Racing Engines");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 3), "Joe Provo Racewear.com");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 4), "Roush Yates Engines");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 5), "Bristol");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 6), "Las Vegas");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 7), "Charlotte Dirt");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 8), "Texas");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 9), "Taggart");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 10), "Drebin");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 11), "Jefferson");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 12), "Richmond");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 13), "Motorsport.com black");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 14), "Motorsport.com white");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 15), "Motorsport.com fill");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 16), "Xtreme Dirt Tour black");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 17), "Xtreme Dirt Tour white");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 18), "Fanatec");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 19), "Off Axis Paint");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 20), "Speed Digital");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 21), "Motorious");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 22), "Motorious (orange)");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(1, 3, 23), "Nascar Heat Pro League");

            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(14, 4, 0), "Motorsport.com");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(14, 4, 1), "Roush Yates Engines");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(14, 4, 2), "Durham Racing Engines");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(14, 4, 3), "NASCAR Heat 4");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(14, 4, 4), "Joe Provo Racewear.com");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(14, 4, 5), "Henderson Smoke House");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(14, 4, 6), "McCabe's Auto Salvage");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(14, 4, 7), "Glovka Construction");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(14, 4, 8), "Aspenwood Campground");
            m_decal_names.Add(new PaintKitCarTextureBuilder.SpriteFinderData(14, 4, 9), "Fanatec");

            // Scans every key for the largest idx_in_set; with an empty table the value stays -1.
            m_largest_decal_list = -1;
            foreach (PaintKitCarTextureBuilder.SpriteFinderData data in m_decal_names.Keys)
            {
                if (data.idx_in_set > m_largest_decal_list)
                {
                    m_largest_decal_list = data.idx_in_set;
                }
            }
            // Turns the largest index into a count, for example 9 becomes 10. A largest index of 0
            // is left at 0.
            if (m_largest_decal_list > 0)
            {
                m_largest_decal_list += 1;
            }
        }

        /// <summary>
        /// One-time setup; Show, ChangeDecalSets and the Select methods rely on the name table, the
        /// animation system and the row pitches it stores. Calling it again would clone another
        /// full set of slots.
        /// </summary>
        public void Init(DORNEMEXAnimationSystem anim_system)
        {
            create_decal_names();
            m_anim_system = anim_system;

            // Both sequences run scroll_list_anim over a fixed time and do not loop; only the
            // offsets set just before playing tell them apart.
            List<IAnimatableSequenceBlock> actions = new List<IAnimatableSequenceBlock>();
            actions.Add(new DORNEMEXAnimSequenceActionOverTime(ONE_ITEM_TIME_TO_SCROLL, scroll_list_anim));
            one_item_scroll_anim = new DORNEMEXAnimSequence(actions, NOT_LOOPING);

            List<IAnimatableSequenceBlock> actions2 = new List<IAnimatableSequenceBlock>();
            actions2.Add(new DORNEMEXAnimSequenceActionOverTime(FULL_LIST_TIME_TO_SCROLL, scroll_list_anim));
            full_list_scroll_anim = new DORNEMEXAnimSequence(actions2, NOT_LOOPING);

            RectTransform large_rect = m_large_decal_slot_to_dupe.GetComponent<RectTransform>();
            VerticalLayoutGroup vlg = m_large_attach_point.GetComponent<VerticalLayoutGroup>();
            // Example: a 60-high large slot with spacing 8 gives a pitch of 68 per row.
            BIG_LIST_SCROLL_AMT = large_rect.sizeDelta.y + vlg.spacing;
            
            RectTransform small_rect = m_small_decal_slot_to_dupe.GetComponent<RectTransform>();
            VerticalLayoutGroup vlg2 = m_small_above_attach_point.GetComponent<VerticalLayoutGroup>();
            // The small pitch reads its spacing from the small-above layout group only, and the
            // same value is used for the small-below lists.
            SMALL_LIST_SCROLL_AMT = small_rect.sizeDelta.y + vlg2.spacing;

            // Clones m_largest_decal_list + 1 slots into each of the three lists, one per row that
            // get_decals_ready will produce.
            for (int i = 0; i < m_largest_decal_list + 1; i++)
            {
                GameObject new_guy = GameObject.Instantiate(m_large_decal_slot_to_dupe);
                new_guy.transform.SetParent(m_large_attach_point.transform, false);
            }
            for (int i = 0; i < m_largest_decal_list + 1; i++)
            {
                GameObject new_guy = GameObject.Instantiate(m_small_decal_slot_to_dupe);
                new_guy.transform.SetParent(m_small_above_attach_point.transform, false);
            }
            for (int i = 0; i < m_largest_decal_list + 1; i++)
            {
                GameObject new_guy = GameObject.Instantiate(m_small_decal_slot_to_dupe);
                new_guy.transform.SetParent(m_small_below_attach_point.transform, false);
            }

            // Gives every listed image the shared selected-row background sprite.
            for (int i = 0; i < m_things_that_need_background_texture.Length; i++)
            {
                m_things_that_need_background_texture[i].sprite = MachStyleSupplier.verticalListWrapperSelectedBg;
            }
        }

        /// <summary>
        /// Rebuilds the shared decal list and reinitialises all three controllers with the same
        /// data and selected ID, so they start in step. The anim_system argument is not read; the
        /// stored one from Init is passed on.
        /// </summary>
        public void ChangeDecalSets(Screens.Common_PaintKit.PaintKitSpriteChooserData our_sprite_picker, float offset_y, DORNEMEXAnimationSystem anim_system)
        {
            int selectedItem = get_decals_ready(our_sprite_picker);

            // Only world y is overwritten, so these objects keep their x and z.
            for (int i = 0; i < m_things_that_slide_to_selected_item.Length; i++)
            {
                Vector3 pos = m_things_that_slide_to_selected_item[i].transform.position;
                pos.y = offset_y;
                m_things_that_slide_to_selected_item[i].transform.position = pos;
            }

            // selectedItem becomes the string ID to select; -1 selects the blank row.
            m_large_decal_picker_controller.Initialize(m_our_decals, selectedItem.ToString(), m_anim_system);
            m_small_above_decal_picker_controller.Initialize(m_our_decals, selectedItem.ToString(), m_anim_system);
            m_small_below_decal_picker_controller.Initialize(m_our_decals, selectedItem.ToString(), m_anim_system);
        }

        /// <summary>
        /// Coroutine: fills the lists before the reveal so content is in place when the animation
        /// starts, plays two UI sounds, then waits for the non-skippable show transition.
        /// </summary>
        public IEnumerator Show(Screens.Common_PaintKit.PaintKitSpriteChooserData our_sprite_picker, float offset_y)
        {
            ChangeDecalSets(our_sprite_picker, offset_y, m_anim_system);

            DORNEMEXAudio.PlayUISound(UISound.Action);
            DORNEMEXAudio.PlayUISound(UISound.PopupPresent);
            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, ANIM_STATE_REVEAL_DECALS, NOT_SKIPPABLE);
            // Yielding the transition keeps the caller's coroutine waiting until the reveal
            // finishes.
            yield return m_anim_system.PlayTransition(anim, NOT_SKIPPABLE);
        }

        /// <summary>
        /// Coroutine that plays Action when accept_sound is true and Back otherwise, followed by
        /// the close sound, then waits for the non-skippable hide transition.
        /// </summary>
        public IEnumerator HideDecals(bool accept_sound)
        {
            if (accept_sound)
            {
                DORNEMEXAudio.PlayUISound(UISound.Action);
            }
            else
            {
                DORNEMEXAudio.PlayUISound(UISound.Back);
            }
            DORNEMEXAudio.PlayUISound(UISound.PopupUnpresent);

            DORNEMEXAnimator anim = new DORNEMEXAnimator(m_anim, ANIM_STATE_HIDE_DECALS, NOT_SKIPPABLE);
            yield return m_anim_system.PlayTransition(anim, NOT_SKIPPABLE);
        }

        /// <summary>
        /// Stops a scroll animation only if it is running, so a new scroll can start cleanly from
        /// its own offset.
        /// </summary>
        void stop_if_playing_anim(DORNEMEXAnimSequence anim)
        {
            if (m_anim_system.IsDecorationPlaying(anim))
            {
                m_anim_system.StopDecoration(anim);
            }
        }

        /// <summary>
        /// Moves all three lists up one step and animates the large and small lists by one row, or
        /// by the whole list when the selection wraps.
        /// </summary>
        public void SelectUp()
        {
            // Read before the move because after SelectUp the selection has changed and the answer
            // would be different.
            bool will_wrap = m_large_decal_picker_controller.WillWrapOnUpAtThisValue();
            // Both sequences use the same offset fields, so any running scroll is stopped before
            // new offsets are written.
            stop_if_playing_anim(one_item_scroll_anim);
            stop_if_playing_anim(full_list_scroll_anim);
            // Saved to detect whether the move changed anything; if the ID is unchanged, no
            // animation plays.
            string check_id = m_large_decal_picker_controller.GetCurrentSelectedID();
            m_large_decal_picker_controller.SelectUp();
            m_small_above_decal_picker_controller.SelectUp();
            m_small_below_decal_picker_controller.SelectUp();
            if (check_id != m_large_decal_picker_controller.GetCurrentSelectedID())
            {
                if (will_wrap == true)
                {
                    // Wrap distance covers every row but one. Example: 10 selectable rows and a
                    // pitch of 50 give -9 * 50 = -450 as the start offset.
                    int MAX_LIST = m_large_decal_picker_controller.GetSelectableElementCount() - 1;
                    small_scroll_amount = -MAX_LIST * SMALL_LIST_SCROLL_AMT;
                    large_scroll_amount = -MAX_LIST * BIG_LIST_SCROLL_AMT;
                    m_anim_system.PlayDecoration(full_list_scroll_anim);
                }
                else
                {
                    // A normal step up starts the lists one row above rest (+pitch) and eases them
                    // back to 0.
                    small_scroll_amount = SMALL_LIST_SCROLL_AMT;
                    large_scroll_amount = BIG_LIST_SCROLL_AMT;
                    m_anim_system.PlayDecoration(one_item_scroll_anim);
                }
            }
        }


        /// <summary>
        /// Mirror of SelectUp: the same checks and stop-then-play order with every offset sign
        /// flipped.
        /// </summary>
        public void SelectDown()
        {
            // Read before the move for the same reason as in SelectUp.
            bool will_wrap = m_large_decal_picker_controller.WillWrapOnDownAtThisValue();
            stop_if_playing_anim(one_item_scroll_anim);
            stop_if_playing_anim(full_list_scroll_anim);
            string check_id = m_large_decal_picker_controller.GetCurrentSelectedID();
            m_large_decal_picker_controller.SelectDown();
            m_small_above_decal_picker_controller.SelectDown();
            m_small_below_decal_picker_controller.SelectDown();
            if (check_id != m_large_decal_picker_controller.GetCurrentSelectedID())
            {
                if (will_wrap == true)
                {
                    int MAX_LIST = m_large_decal_picker_controller.GetSelectableElementCount() - 1;
                    // Wrapping downward starts the lists a full list positive, the opposite of the
                    // upward wrap.
                    small_scroll_amount = MAX_LIST * SMALL_LIST_SCROLL_AMT;
                    large_scroll_amount = MAX_LIST * BIG_LIST_SCROLL_AMT;
                    m_anim_system.PlayDecoration(full_list_scroll_anim);
                }
                else
                {
                    // A normal step down starts one row negative and eases to 0.
                    small_scroll_amount = -SMALL_LIST_SCROLL_AMT;
                    large_scroll_amount = -BIG_LIST_SCROLL_AMT;
                    m_anim_system.PlayDecoration(one_item_scroll_anim);
                }
            }
        }

        /// <summary>
        /// Returns the large list's selected ID; the small lists are kept equal to it.
        /// </summary>
        public string GetSelected()
        {
            return m_large_decal_picker_controller.GetCurrentSelectedID();
        }

        /// <summary>
        /// Maps the selected ID back into m_our_decals. It depends on the IDs being the loop index
        /// from get_decals_ready, with the blank row at index 0.
        /// </summary>
        public Elements.MachElements.MachDecalListDataElement GetSelectedPayload()
        {
            // Shifts by one for the leading blank row: ID "-1" gives index 0, ID "4" gives index
            // 5. int.Parse throws if the ID is not a number.
            int my_payload_val = int.Parse(GetSelected()) + 1;
            return m_our_decals[my_payload_val];
        }

        /// <summary>
        /// Looks up a display name by comparing each key with IsEqual rather than by dictionary
        /// hashing, so the whole table is scanned in the worst case. The first match in enumeration
        /// order wins.
        /// </summary>
        public string GetDecalName(PaintKitCarTextureBuilder.SpriteFinderData sfd)
        {
            foreach (KeyValuePair<PaintKitCarTextureBuilder.SpriteFinderData, string> kvp in m_decal_names)
            {
                if (sfd.IsEqual(kvp.Key) == true)
                {
                    return kvp.Value;
                }
            }
            // Sprites not in the table get an empty name rather than an error.
            return string.Empty;
        }
    }
}
