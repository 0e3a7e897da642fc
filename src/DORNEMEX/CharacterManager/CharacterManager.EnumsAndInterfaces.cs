/*
 * Enums and interfaces for character customization: material categories and slots, indices for
 * head and body blend shapes, gender and character kinds. It also defines the contracts for a
 * displayed character, an editable character and a manager that takes whole update bundles. Values
 * are sequential unless set, so their order matters wherever they index arrays.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System;

namespace DORNEMEX.CharacterManager
{
    [Flags]
    public enum MatCategories
    {
        Face = 0,
        Eyebrow,
        FacialHair,
        Eyelash,
        Eye,
        Hair,
        Body,
        Teeth,
        Hat,
        Glasses,
        Lenses,
        DriverFace,
        DriverEyebrow,
        /// <summary>
        /// MAX is 13, one past DriverEyebrow.
        /// </summary>
        MAX
    }

    public enum MatMainAndSubCategory
    {
        MSC_SKIN = 0,
        MSC_EYES,
        MSC_EYEBROW_STYLE,
        MSC_EYEBROW_COLOR,
        MSC_HAIR_STYLE,
        MSC_HAIR_COLOR,
        MSC_FACIAL_HAIR_STYLE,
        MSC_FACIAL_HAIR_COLOR,
        MSC_HAT_STYLE,
        MSC_GLASSES_STYLE,
        MSC_LENSES_STYLE,
    };

    public enum CharacterManagerMode
    {
        CMM_CAREER_CHARACTER,
        CMM_DRIVER
    }

    // Both of these enums are used to index into the blendshape resource arrays for the
    // correct normalized weights we want to apply to the various heads and bodies.
    public enum BlendShapeType
    {
        BST_HEAD_SHAPE_00,
        BST_HEAD_SHAPE_01,
        BST_HEAD_SHAPE_02,
        BST_HEAD_SHAPE_03,
        BST_HEAD_SHAPE_04,
        BST_HEAD_SHAPE_05,

        /// <summary>
        /// Each shape group holds six consecutive values: head 0 to 5, eye 6 to 11, nose 12 to 17
        /// and mouth 18 to 23.
        /// </summary>
        BST_EYE_SHAPE_00,
        BST_EYE_SHAPE_01,
        BST_EYE_SHAPE_02,
        BST_EYE_SHAPE_03,
        BST_EYE_SHAPE_04,
        BST_EYE_SHAPE_05,

        BST_NOSE_SHAPE_00,
        BST_NOSE_SHAPE_01,
        BST_NOSE_SHAPE_02,
        BST_NOSE_SHAPE_03,
        BST_NOSE_SHAPE_04,
        BST_NOSE_SHAPE_05,

        BST_MOUTH_SHAPE_00,
        BST_MOUTH_SHAPE_01,
        BST_MOUTH_SHAPE_02,
        BST_MOUTH_SHAPE_03,
        BST_MOUTH_SHAPE_04,
        BST_MOUTH_SHAPE_05,

        BST_CHIN_WIDTH_OUT,
        BST_CHIN_WIDTH_IN,
        BST_CHIN_LENGTH_OUT,
        BST_CHIN_LENGTH_IN,
        BST_NECK_LARGE,
        BST_NECK_SMALL,

        BST_NOSE_NOSTRIL_OUT,
        BST_NOSE_NOSTRIL_IN,
        BST_NOSE_BRIDGE_OUT,
        BST_NOSE_BRIDGE_IN,

        /// <summary>
        /// LENGTH is 34, the number of blend shapes above it, so it can size an array indexed by
        /// these values.
        /// </summary>
        LENGTH,

        /// <summary>
        /// Each group length is last minus first plus one, for example 5 - 0 + 1 = 6. All four are
        /// 6, the same number as BST_EYE_SHAPE_00, so calling ToString on that value may give
        /// either name.
        /// </summary>
        HEAD_SHAPE_LENGTH = (BST_HEAD_SHAPE_05 - BST_HEAD_SHAPE_00 + 1),
        NOSE_SHAPE_LENGTH = (BST_NOSE_SHAPE_05 - BST_NOSE_SHAPE_00 + 1),
        MOUTH_SHAPE_LENGTH = (BST_MOUTH_SHAPE_05 - BST_MOUTH_SHAPE_00 + 1),
        EYE_SHAPE_LENGTH = (BST_EYE_SHAPE_05 - BST_EYE_SHAPE_00 + 1),
    };

    public enum BlendShapeBodyType
    {
        BSBT_BODY_SHAPE_MASC_MEDIUM,
        BSBT_BODY_SHAPE_MASC_LARGE,
        BSBT_BODY_SHAPE_MASC_SMALL,

        BSBT_BODY_SHAPE_FEMME_MEDIUM,
        BSBT_BODY_SHAPE_FEMME_LARGE,
        BSBT_BODY_SHAPE_FEMME_SMALL,

        /// <summary>
        /// LENGTH is 6, three masculine plus three feminine body shapes.
        /// </summary>
        LENGTH,
    };

    public enum AssetPrefixes
    {
        A,
        L,
        M,
        N,
        S,
    }

    /// <summary>
    /// With no access modifier this enum is internal to its assembly; LENGTH is 9, the number of
    /// material slots.
    /// </summary>
    enum CharacterMaterialIndex
    {
        CMI_SKIN,
        CMI_EYES,
        CMI_EYEBROWS,
        CMI_HAIR,
        CMI_FACIAL_HAIR,
        CMI_BODY,
        CMI_TEETH,
        CMI_EYELASHES,
        CMI_HAT,
        LENGTH
    }

    [Flags]
    public enum Gender
    {
        M = 0,
        F,
        /// <summary>
        /// Length is 2, one past the last value.
        /// </summary>
        Length,
    }

    public enum CharacterType
    {
        CT_ANIM,
        CT_MOCAP,
        CT_EDITOR,          // For editor only, no weapons and props
        CT_VICTORY
    }

    public interface ICharacterInstance
    {
        void Play();
        void Hide();
        void Show();
        GameObject GetGameObject();
        bool IsStarDriver();
    }

    public interface ICharacterEditInstance
    {
        void Hide();
        void Show();
        GameObject GetGameObject();
        int GetHatCount();
        int GetGlassesCount();
        int GetLensesCount();
        void UpdateCharacter(CharacterState character_state); //Comes in as a new class.
        void TurnHeadSide();
        void TurnHeadFront();
        void IntroAnimation();
        bool isHeadForward();
    }

    public interface ICharacterInstanceManager
    {
        void UpdateCharacter(UpdateCharacterParams ucp);
    }
}
