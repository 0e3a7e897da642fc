/*
 * Holds one character-creator appearance as public fields that Newtonsoft.Json reads and writes by
 * name: style and material indices, colour-picker colours, three blendshape weight arrays and six
 * feature sliders. The two-count constructor builds a default look, while the parameterless one
 * leaves arrays and colours for the deserializer to fill. Each Randomize method zeroes all
 * blendshape arrays, gives one shape per head, body, mouth, eye and nose group a positive weight
 * and sets each in/out feature pair. The getters read those picks back by finding the first
 * positive entry. The static loaders and writer swallow every exception, returning null or false.
 */
using DORNEMEX;
using static DORNEMEX.UI.PaintKitTextureBuilder.PaintKitCarTextureBuilder;
using Newtonsoft.Json;
using System;
using System.IO;
using UnityEngine;

namespace DORNEMEX.CharacterManager
{
  /// <summary>
  /// Field names double as the JSON keys for the load and write methods below, so renaming a field
  /// stops files saved under the old name from filling it.
  /// </summary>
  [Serializable]
  public class CharacterState
  {
    // match
    public int SkinMatIdx;
    public DORNEMEXColorPickerColor SkinTone;
    public int EyeMatIdx;
    public DORNEMEXColorPickerColor EyeColor;
    public int EyelashMatIdx;
    public int EyebrowStyleIdx;
    public DORNEMEXColorPickerColor EyebrowColor;
    public int FacialHairStyleIdx;
    public DORNEMEXColorPickerColor FacialHairColor;
    public int HairStyleIdx;
    public DORNEMEXColorPickerColor HairColor;
    public int OutfitMatIdx;
    public DORNEMEXColorPickerColor OutfitColor1;
    public DORNEMEXColorPickerColor OutfitColor2;
    public DORNEMEXColorPickerColor OutfitColor3;
    public int HatStyleIdx;
    public int HatMatIdx;
    public DORNEMEXColorPickerColor HatColor1;
    public DORNEMEXColorPickerColor HatColor2;
    public DORNEMEXColorPickerColor HatColor3;
    /// <summary>
    /// The two-count constructor fills five slots whose third argument runs 1 to 5; the
    /// parameterless constructor leaves this null until JSON supplies it.
    /// </summary>
    public SpriteFinderData[] decals;
    public int GlassesIdx;
    public int LensesIdx;
    public int BodyMatIdx;
    public int TeethMatIdx;

    // shape
    public float[] BlendshapeVals;
    /// <summary>
    /// Sized 6 by get_head_blendshape_length; the randomizers write the chosen head-shape index
    /// into both this array and BlendshapeVals, so that index must stay below 6 here.
    /// </summary>
    public float[] HairBlendshapeVals;
    /// <summary>
    /// GetSelectedBodyShape indexes slots 0 to 5 directly, so this needs at least six entries;
    /// GetDefaultCharacter passes 6.
    /// </summary>
    public float[] BodyBlendshapeVals;

    // position
    public int EyePosSliderX;
    public int EyePosSliderY;
    public int NosePosSliderY;
    public int NosePosSliderZ;
    public int MouthPosSliderX;
    public int MouthPosSliderY;
    /// <summary>
    /// The initializer runs before either constructor body and before the deserializer sets
    /// members, so JSON without this key leaves it true.
    /// </summary>
    public bool HeadIsForward = true;

    /// <summary>
    /// Newtonsoft.Json builds instances through this public parameterless constructor, so only
    /// HeadIsForward has a value until the JSON is applied; arrays, decals and colours stay null
    /// unless the text contains them, yet the getters and randomizers index those arrays.
    /// </summary>
    public CharacterState()
    {
    }

    /// <summary>
    /// Face and body arrays take the caller's counts, while the hair array is fixed at 6; every
    /// index the defaults, getters and randomizers use must fit these sizes or the array access
    /// throws.
    /// </summary>
    public CharacterState(int num_blendshapes, int num_body_blendshapes)
    {
      BlendshapeVals = new float[num_blendshapes];
      HairBlendshapeVals = new float[get_head_blendshape_length()];
      BodyBlendshapeVals = new float[num_body_blendshapes];

      decals = new SpriteFinderData[5];
      decals[0] = new SpriteFinderData(14, 4, 1);
      decals[1] = new SpriteFinderData(14, 4, 2);
      decals[2] = new SpriteFinderData(14, 4, 3);
      decals[3] = new SpriteFinderData(14, 4, 4);
      decals[4] = new SpriteFinderData(14, 4, 5);

      // initialize values
      // match
      HairStyleIdx = 4; // for some reason index 4 is the default image in the viewport

      // shape
      float default_val_general = 60f;
      // Body, mouth and nose share the general default of 60; only the eye default differs, at 40.
      float default_val_body = 60f;
      float default_val_mouth = 60f;
      float default_val_eye = 40f;
      float default_val_nose = 60f;

      // set my special values
      BlendshapeVals[0] = default_val_general;
      // Gives head index 0 and hair index 0 the same weight, matching how the randomizers mirror
      // the head pick into the hair array.
      HairBlendshapeVals[0] = default_val_general;
      // With only slot 2 positive, GetSelectedBodyShape skips slots 5, 3 and 4 and returns 4 for a
      // fresh state.
      BodyBlendshapeVals[2] = default_val_body;
      // Unless an earlier mouth index is also positive, mouth shape 03 is the first positive in
      // its range, so GetSelectedMouthShape gives 4 and GetMouthWeight gives 60.
      BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_03] = default_val_mouth;
      // Likewise, when no earlier eye shape is positive, GetSelectedEyeShape gives 6 and
      // GetEyeWeight gives 40.
      BlendshapeVals[(int)BlendShapeType.BST_EYE_SHAPE_05] = default_val_eye;
      // Nose shape 00 is checked first, so GetSelectedNoseShape gives 1 and GetNoseWeight gives 60
      // for a fresh state.
      BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_00] = default_val_nose;

      // Each colour comes from MakeDefault for one category; eyebrow and facial hair reuse the
      // Hair category, and the three hat colours reuse Uniform1 to Uniform3 like the outfit.
      HairColor = DORNEMEXColorPickerColor.MakeDefault(CharacterCreatorConstructorType.Hair);
      EyebrowColor = DORNEMEXColorPickerColor.MakeDefault(CharacterCreatorConstructorType.Hair);
      FacialHairColor = DORNEMEXColorPickerColor.MakeDefault(CharacterCreatorConstructorType.Hair);
      EyeColor = DORNEMEXColorPickerColor.MakeDefault(CharacterCreatorConstructorType.Eye);
      SkinTone = DORNEMEXColorPickerColor.MakeDefault(CharacterCreatorConstructorType.Skin);
      OutfitColor1 = DORNEMEXColorPickerColor.MakeDefault(CharacterCreatorConstructorType.Uniform1);
      OutfitColor2 = DORNEMEXColorPickerColor.MakeDefault(CharacterCreatorConstructorType.Uniform2);
      OutfitColor3 = DORNEMEXColorPickerColor.MakeDefault(CharacterCreatorConstructorType.Uniform3);
      HatColor1 = DORNEMEXColorPickerColor.MakeDefault(CharacterCreatorConstructorType.Uniform1);
      HatColor2 = DORNEMEXColorPickerColor.MakeDefault(CharacterCreatorConstructorType.Uniform2);
      HatColor3 = DORNEMEXColorPickerColor.MakeDefault(CharacterCreatorConstructorType.Uniform3);

      // position
      EyePosSliderX = 3;
      EyePosSliderY = 3;
      NosePosSliderY = 3;
      NosePosSliderZ = 3;
      MouthPosSliderX = 3;
      MouthPosSliderY = 3;
    }

    /// <summary>
    /// Fixed at 6 and used only to size HairBlendshapeVals in the two-count constructor.
    /// </summary>
    private static int get_head_blendshape_length()
    {
      return 6;
    }

    private static int get_eyelid_shadow_blendshape_length()
    {
      return 6;
    }

    // avoid, this is bad in case anything gets updated
    public static CharacterState GetDefaultCharacter()
    {
      // Passes 34 face and 6 body entries; LoadCharacterStateFromIPersona falls back here when a
      // persona has no preset.
      var x = new CharacterState(34, 6); // If you see this call, don't use it! only meant for initialization.
      return x;
    }

    // returns the currently selected blend shape value or a negated value of the opposite blendshape
    private float get_selected_blendshape_amount_helper( float[] blendshape_vals, int lower_blend_shape_idx, int upper_blend_shape_idx)
    {
      // An in/out feature is stored as two non-negative slots: a positive lower slot wins and
      // comes back negated, otherwise the upper slot is returned as is. Example: lower 40 and
      // upper 0 gives -40, lower 0 and upper 60 gives 60, both zero gives 0; if both were positive
      // the upper value would be ignored.
      float return_val = 0.0f;
      if (blendshape_vals[lower_blend_shape_idx] > 0.0f)
      {
        return_val = -1.0f * blendshape_vals[lower_blend_shape_idx];
      }
      else
      {
        return_val = blendshape_vals[upper_blend_shape_idx];
      }

      return return_val;
    }
    

    /// <summary>
    /// Casts the enum pair to array indices, so a negative result means the lower shape is in use
    /// and a positive one the upper; randomize_min_max writes pairs in this same form.
    /// </summary>
    public float get_selected_blendshape_min_max_amount(BlendShapeType lower_blend_shape, BlendShapeType upper_blend_shape)
    {
      return get_selected_blendshape_amount_helper(BlendshapeVals, (int)lower_blend_shape, (int)upper_blend_shape);
    }

    /// <summary>
    /// Nostril in reads as negative and nostril out as positive; the nose bridge and chin width and
    /// length getters follow the same convention.
    /// </summary>
    public float GetNostrilStrength()
    {
      return get_selected_blendshape_min_max_amount(BlendShapeType.BST_NOSE_NOSTRIL_IN, BlendShapeType.BST_NOSE_NOSTRIL_OUT);
    }

    public float GetNoseBridgeStrength()
    {
      return get_selected_blendshape_min_max_amount(BlendShapeType.BST_NOSE_BRIDGE_IN, BlendShapeType.BST_NOSE_BRIDGE_OUT);
    }

    public float GetChinWidthStength()
    {
      return get_selected_blendshape_min_max_amount(BlendShapeType.BST_CHIN_WIDTH_IN, BlendShapeType.BST_CHIN_WIDTH_OUT);
    }
    public float GetChinLengthStength()
    {
      return get_selected_blendshape_min_max_amount(BlendShapeType.BST_CHIN_LENGTH_IN, BlendShapeType.BST_CHIN_LENGTH_OUT);
    }

    /// <summary>
    /// The upper bound is inclusive, so the shape at upper_blend_shape itself is also checked.
    /// The first positive value in the range is returned, and 60 is returned when none are set.
    /// </summary>
    private float get_selected_blendshape_from_range_amount(BlendShapeType lower_blend_shape, BlendShapeType upper_blend_shape)
    {
      // The loop walks integer indices from lower to upper, so each group must occupy consecutive
      // enum values for the scan to cover exactly that group; with eye shapes 00 to 04 zero and 05
      // at 40, it returns 40.
      for (int i = (int)lower_blend_shape; i <= (int)upper_blend_shape; ++i)
      {
        if (BlendshapeVals[i] > 0.0f)
        {
          return BlendshapeVals[i];
        }
      }

      return 60.0f;
    }

    public float GetHeadWeight()
    {
      return get_selected_blendshape_from_range_amount(BlendShapeType.BST_HEAD_SHAPE_00, BlendShapeType.BST_HEAD_SHAPE_05);
    }

    public float GetNoseWeight()
    {
      return get_selected_blendshape_from_range_amount(BlendShapeType.BST_NOSE_SHAPE_00, BlendShapeType.BST_NOSE_SHAPE_05);
    }

    public float GetMouthWeight()
    {
      return get_selected_blendshape_from_range_amount(BlendShapeType.BST_MOUTH_SHAPE_00, BlendShapeType.BST_MOUTH_SHAPE_05);
    }

    public float GetEyeWeight()
    {
      return get_selected_blendshape_from_range_amount(BlendShapeType.BST_EYE_SHAPE_00, BlendShapeType.BST_EYE_SHAPE_05);
    }

    /// <summary>
    /// Returns the 1-based position of the first positive eye shape, 00 through 05, or 0 when all
    /// six are zero; after a randomize call only one is positive, so the first match is the pick.
    /// Example: only EYE_SHAPE_02 at 60 gives 3.
    /// </summary>
    public int GetSelectedEyeShape()
    {
      if (BlendshapeVals[(int)BlendShapeType.BST_EYE_SHAPE_00] > 0.0f)
      {
        return 1;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_EYE_SHAPE_01] > 0.0f)
      {
        return 2;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_EYE_SHAPE_02] > 0.0f)
      {
        return 3;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_EYE_SHAPE_03] > 0.0f)
      {
        return 4;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_EYE_SHAPE_04] > 0.0f)
      {
        return 5;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_EYE_SHAPE_05] > 0.0f)
      {
        return 6;
      }

      return 0;
    }

    /// <summary>
    /// Same 1-based scan as the eye version over mouth shapes 00 to 05, returning 0 when none is
    /// set.
    /// </summary>
    public int GetSelectedMouthShape()
    {
      if (BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_00] > 0.0f)
      {
        return 1;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_01] > 0.0f)
      {
        return 2;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_02] > 0.0f)
      {
        return 3;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_03] > 0.0f)
      {
        return 4;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_04] > 0.0f)
      {
        return 5;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_MOUTH_SHAPE_05] > 0.0f)
      {
        return 6;
      }

      return 0;
    }

    /// <summary>
    /// Same scan over nose shapes; a fresh two-count state returns 1 because NOSE_SHAPE_00 starts
    /// at 60.
    /// </summary>
    public int GetSelectedNoseShape()
    {
      if (BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_00] > 0.0f)
      {
        return 1;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_01] > 0.0f)
      {
        return 2;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_02] > 0.0f)
      {
        return 3;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_03] > 0.0f)
      {
        return 4;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_04] > 0.0f)
      {
        return 5;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_NOSE_SHAPE_05] > 0.0f)
      {
        return 6;
      }

      return 0;
    }

    /// <summary>
    /// Same scan over head shapes 00 to 05.
    /// </summary>
    public int GetSelectedHeadShape()
    {
      if (BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_00] > 0.0f)
      {
        return 1;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_01] > 0.0f)
      {
        return 2;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_02] > 0.0f)
      {
        return 3;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_03] > 0.0f)
      {
        return 4;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_04] > 0.0f)
      {
        return 5;
      }
      if (BlendshapeVals[(int)BlendShapeType.BST_HEAD_SHAPE_05] > 0.0f)
      {
        return 6;
      }

      return 0;
    }

    public float GetSelectedBlendshapeAmount(BlendShapeBodyType lower_blend_shape, BlendShapeBodyType upper_blend_shape)
    {
      // Unlike the face range scan, this loop stops before upper_blend_shape, so that index itself
      // is never checked; when every scanned slot is zero the result falls back to 60.
      for (int i = (int)lower_blend_shape; i < (int)upper_blend_shape; ++i)
      {
        if (BodyBlendshapeVals[i] > 0.0f)
        {
          return BodyBlendshapeVals[i];
        }
      }

      return 60.0f;
    }

    public float GetBodyWeight()
    {
      // Scans the body array from MASC_MEDIUM up to, but not including, FEMME_SMALL.
      return GetSelectedBlendshapeAmount(BlendShapeBodyType.BSBT_BODY_SHAPE_MASC_MEDIUM, BlendShapeBodyType.BSBT_BODY_SHAPE_FEMME_SMALL);
    }

    public int GetSelectedBodyShape()
    {
      // Checks body slots in the order 5, 3, 4, 2, 0, 1 and returns 1 to 6 for the first positive
      // one, or 0 if none.
      if (BodyBlendshapeVals[5] > 0.0f)
      {
        return 1;
      }
      if (BodyBlendshapeVals[3] > 0.0f)
      {
        return 2;
      }
      if (BodyBlendshapeVals[4] > 0.0f)
      {
        return 3;
      }
      if (BodyBlendshapeVals[2] > 0.0f)
      {
        return 4;
      }
      if (BodyBlendshapeVals[0] > 0.0f)
      {
        return 5;
      }
      if (BodyBlendshapeVals[1] > 0.0f)
      {
        return 6;
      }

      return 0;
    }

    private float random_weight_range()
    {
      // Integer Random.Range excludes its upper bound, so the terms give 0 to 2 and 1 to 3,
      // summing to 1 to 5; times 20 that yields 20, 40, 60, 80 or 100 with chances 1, 2, 3, 2 and
      // 1 in 9, and never zero, so the chosen shape always reads back as positive.
      return (UnityEngine.Random.Range(0,3) + UnityEngine.Random.Range(1,4)) * 20.0f;
    }

    private void randomize_min_max(BlendShapeType min, BlendShapeType max, int limit_min = 5, int limit_max = 5)
    {
      // Each roll runs from 0 to its limit inclusive, or is 0 when the limit is not positive.
      int rand_min = (limit_min > 0) ? (UnityEngine.Random.Range(0, limit_min+1)) : 0;
      int rand_max = (limit_max > 0) ? (UnityEngine.Random.Range(0, limit_max + 1)) : 0;


      // With both limits at 5 the sum runs 0 to 10, so value runs from -100 to 100 in steps of 20;
      // example: rolls 1 and 2 give (3 - 5) * 20 = -40.
      float value = (rand_min + rand_max - limit_min) * 20.0f;

      // A negative value stores its magnitude in the lower slot (40 in the example), while zero or
      // positive goes to the upper slot; only one slot is written, so the partner must already be
      // zero, which the randomizers ensure by clearing the arrays first.
      if (value < 0.0f)
      {
        BlendshapeVals[(int)min] = -1.0f * value;
      }
      else
      {
        BlendshapeVals[(int)max] = value;
      }
    }

    private int randomize_enum_range(int min, int max)
    {
      var half_range = (int)((max - min) * 0.5f);
      var odd_offset = (max - min) - half_range;

      var index = min + (UnityEngine.Random.Range(0, half_range + 1) + UnityEngine.Random.Range(0, odd_offset + 1));
      return index;
    }

    private int randomize_enum_range_with_map(int min, int max, int[] remap_array)
    {
      // Splits the span max - min into two dice whose sum covers 0 to span, favouring middle
      // rolls; for span 5, half_range is 2 and odd_offset is 3, so the roll runs 0 to 5.
      var half_range = (int)((max - min) * 0.5f);
      var odd_offset = (max - min) - half_range;

      int roll = UnityEngine.Random.Range(0, half_range + 1) + UnityEngine.Random.Range(0, odd_offset + 1);

      // The roll indexes remap_array from 0 whatever min is, and each entry is a 1-based offset
      // from min, so the array needs span + 1 entries. Example: min 3, roll 1 and remap_array[1] =
      // 2 give index 4.
      var index = min + (remap_array[roll]-1);
      return index;
    }

    private int randomize_enum_range_with_map(int min, int max, CC_LabelMapPair[] remap_array)
    {
      var half_range = (int)((max - min) * 0.5f);
      var odd_offset = (max - min) - half_range;

      int roll = UnityEngine.Random.Range(0, half_range + 1) + UnityEngine.Random.Range(0, odd_offset + 1);

      // Same as the int overload, reading the 1-based offset from each pair's idx.
      var index = min + (remap_array[roll].idx - 1);
      return index;
    }

    private void randomize_eye_nose_mouth_placement()
    {
      // Adding 1 to the exclusive bound lets each slider reach EyeNoseMouthMoverMax itself.
      EyePosSliderX = UnityEngine.Random.Range(0, CharacterStateConsts.EyeNoseMouthMoverMax + 1);
      EyePosSliderY = UnityEngine.Random.Range(0, CharacterStateConsts.EyeNoseMouthMoverMax + 1);
      NosePosSliderY = UnityEngine.Random.Range(0, CharacterStateConsts.EyeNoseMouthMoverMax + 1);
      NosePosSliderZ = UnityEngine.Random.Range(0, CharacterStateConsts.EyeNoseMouthMoverMax + 1);
      MouthPosSliderX = UnityEngine.Random.Range(0, CharacterStateConsts.EyeNoseMouthMoverMax + 1);
      MouthPosSliderY = UnityEngine.Random.Range(0, CharacterStateConsts.EyeNoseMouthMoverMax + 1);
    }

    /// <summary>
    /// Rerolls styles, slider positions, face and body shapes, paired features and hair, eye and
    /// skin colours; outfit, hat, glasses, lenses, decals and material indices keep their current
    /// values. Colours are changed field by field on the existing colour values, with shading fixed
    /// at 7 and rainbow off.
    /// </summary>
    public void RandomizeAllGender()
    {
      // match
      HairStyleIdx = UnityEngine.Random.Range(0, CharacterManager.GetOptionCount(MatMainAndSubCategory.MSC_HAIR_STYLE));
      // only have a 50/50 chance to have facial hair
      if (UnityEngine.Random.Range(0,2) == 0)
      {
        // Index 0 serves as the no-facial-hair choice; the other branch can also roll 0, so 0
        // comes up somewhat more than half the time.
        FacialHairStyleIdx = 0;
      }
      else
      {
        FacialHairStyleIdx = UnityEngine.Random.Range(0, CharacterManager.GetOptionCount(MatMainAndSubCategory.MSC_FACIAL_HAIR_STYLE));
      }
      EyebrowStyleIdx = UnityEngine.Random.Range(0, CharacterManager.GetOptionCount(MatMainAndSubCategory.MSC_EYEBROW_STYLE));

      randomize_eye_nose_mouth_placement();
      
      // Five independent weights of 20 to 100; drawing them before the arrays are cleared does not
      // affect them.
      float weight_top_blendshape = random_weight_range();
      float weight_body_blendshape = random_weight_range();
      float weight_mouth_blendshape = random_weight_range();
      float weight_eye_blendshape = random_weight_range();
      float weight_nose_blendshape = random_weight_range();

      // make the body more variant, dont scale 5 and 0, these are used to control min/max so should never be set

      // clear all
      for (int i = 0; i < BlendshapeVals.Length; ++i) { BlendshapeVals[i] = 0.0f; }
      // Zeroing every array before writing guarantees one positive shape per group, which the
      // GetSelected scans and the single-slot writes of randomize_min_max depend on.
      for (int i = 0; i < BodyBlendshapeVals.Length; ++i) { BodyBlendshapeVals[i] = 0.0f; }
      for (int i = 0; i < HairBlendshapeVals.Length; ++i) { HairBlendshapeVals[i] = 0.0f; }


      // shape (face)
      int chosen_head_shape = randomize_enum_range_with_map((int)BlendShapeType.BST_HEAD_SHAPE_00, (int)BlendShapeType.BST_HEAD_SHAPE_05, CharacterStateConsts.HEAD_SHAPES);
      // Body uses raw slots 0 to 5 rather than an enum range, with BodySizeMap turning each roll
      // into a slot.
      int chosen_body_shape = randomize_enum_range_with_map(0, 5, CharacterStateConsts.BodySizeMap);
      int chosen_mouth_shap = randomize_enum_range_with_map((int)BlendShapeType.BST_MOUTH_SHAPE_00, (int)BlendShapeType.BST_MOUTH_SHAPE_05, CharacterStateConsts.MouthSizeMap);
      int chosen_eye_shape = randomize_enum_range_with_map((int)BlendShapeType.BST_EYE_SHAPE_00, (int)BlendShapeType.BST_EYE_SHAPE_05, CharacterStateConsts.EyeShapeMap);
      int chosen_nose_shape = randomize_enum_range_with_map((int)BlendShapeType.BST_NOSE_SHAPE_00, (int)BlendShapeType.BST_NOSE_SHAPE_05, CharacterStateConsts.NoseShapeMap);

      BlendshapeVals[chosen_head_shape] = weight_top_blendshape;
      // The head pick is mirrored into the hair array at the same index, so hair follows the head
      // shape.
      HairBlendshapeVals[chosen_head_shape] = weight_top_blendshape;
      BodyBlendshapeVals[chosen_body_shape] = weight_body_blendshape;
      BlendshapeVals[chosen_mouth_shap] = weight_mouth_blendshape;
      BlendshapeVals[chosen_eye_shape] = weight_eye_blendshape;
      BlendshapeVals[chosen_nose_shape] = weight_nose_blendshape;

      // Each paired feature gets an in or out amount from -100 to 100, stored as described in
      // randomize_min_max.
      randomize_min_max(BlendShapeType.BST_NOSE_NOSTRIL_IN, BlendShapeType.BST_NOSE_NOSTRIL_OUT);
      randomize_min_max(BlendShapeType.BST_NOSE_BRIDGE_IN, BlendShapeType.BST_NOSE_BRIDGE_OUT);
      randomize_min_max(BlendShapeType.BST_CHIN_WIDTH_IN, BlendShapeType.BST_CHIN_WIDTH_OUT);
      randomize_min_max(BlendShapeType.BST_CHIN_LENGTH_IN, BlendShapeType.BST_CHIN_LENGTH_OUT);

      // hair
      int max_colors = 36;
      // hair, facial_hair, eyebrow
      int random_hair_color = UnityEngine.Random.Range(0, max_colors);
      // One colour index from 0 to 35 is shared by hair, facial hair and eyebrows, so they always
      // match.
      HairColor.color_idx = random_hair_color;
      HairColor.shading_idx = 7; // 7 has been deemed the best overall shading idx
      HairColor.rainbow_color = false;

      FacialHairColor.color_idx = random_hair_color;
      FacialHairColor.shading_idx = 7;
      FacialHairColor.rainbow_color = false;

      EyebrowColor.color_idx = random_hair_color;
      EyebrowColor.shading_idx = 7;
      EyebrowColor.rainbow_color = false;


      // dont bother using shading_idx, most common in game is 8. 7 has historically been deemed the best overall
      // eye
      int random_eye_color = UnityEngine.Random.Range(0, max_colors);
      // Eye colour is rolled separately from the same 36 choices.
      EyeColor.color_idx = random_eye_color;
      EyeColor.shading_idx = 7;
      EyeColor.rainbow_color = false;

      // skin
      int max_skin_colors = 37;
      // Skin draws from 37 indices, 0 to 36.
      int random_skin_tone = UnityEngine.Random.Range(0, max_skin_colors);
      SkinTone.color_idx = random_skin_tone;
      SkinTone.shading_idx = 7;
      SkinTone.rainbow_color = false;
    }

    /// <summary>
    /// Follows RandomizeAllGender step for step; only the body-shape roll is narrower.
    /// </summary>
    public void RandomizeMale()
    {
      // match
      HairStyleIdx = UnityEngine.Random.Range(0, CharacterManager.GetOptionCount(MatMainAndSubCategory.MSC_HAIR_STYLE));
      // only have a 50/50 chance to have facial hair
      if (UnityEngine.Random.Range(0,2) == 0)
      {
        FacialHairStyleIdx = 0;
      }
      else
      {
        FacialHairStyleIdx = UnityEngine.Random.Range(0, CharacterManager.GetOptionCount(MatMainAndSubCategory.MSC_FACIAL_HAIR_STYLE));
      }
      EyebrowStyleIdx = UnityEngine.Random.Range(0, CharacterManager.GetOptionCount(MatMainAndSubCategory.MSC_EYEBROW_STYLE));

      randomize_eye_nose_mouth_placement();
      
      float weight_top_blendshape = random_weight_range();
      float weight_body_blendshape = random_weight_range();
      float weight_mouth_blendshape = random_weight_range();
      float weight_eye_blendshape = random_weight_range();
      float weight_nose_blendshape = random_weight_range();

      // make the body more variant, dont scale 5 and 0, these are used to control min/max so should never be set

      // clear all
      for (int i = 0; i < BlendshapeVals.Length; ++i) { BlendshapeVals[i] = 0.0f; }
      for (int i = 0; i < BodyBlendshapeVals.Length; ++i) { BodyBlendshapeVals[i] = 0.0f; }
      for (int i = 0; i < HairBlendshapeVals.Length; ++i) { HairBlendshapeVals[i] = 0.0f; }


      // shape (face)
      int chosen_head_shape = randomize_enum_range_with_map((int)BlendShapeType.BST_HEAD_SHAPE_00, (int)BlendShapeType.BST_HEAD_SHAPE_05, CharacterStateConsts.HEAD_SHAPES);
      // Span 2 gives half_range 1 and odd_offset 1, so the roll runs 0 to 2 and the slot is
      // BodySizeMap's entry minus 1, using only the first three map entries.
      int chosen_body_shape = randomize_enum_range_with_map(0, 2, CharacterStateConsts.BodySizeMap);  // male only gen
      int chosen_mouth_shap = randomize_enum_range_with_map((int)BlendShapeType.BST_MOUTH_SHAPE_00, (int)BlendShapeType.BST_MOUTH_SHAPE_05, CharacterStateConsts.MouthSizeMap);
      int chosen_eye_shape = randomize_enum_range_with_map((int)BlendShapeType.BST_EYE_SHAPE_00, (int)BlendShapeType.BST_EYE_SHAPE_05, CharacterStateConsts.EyeShapeMap);
      int chosen_nose_shape = randomize_enum_range_with_map((int)BlendShapeType.BST_NOSE_SHAPE_00, (int)BlendShapeType.BST_NOSE_SHAPE_05, CharacterStateConsts.NoseShapeMap);

      BlendshapeVals[chosen_head_shape] = weight_top_blendshape;
      HairBlendshapeVals[chosen_head_shape] = weight_top_blendshape;
      BodyBlendshapeVals[chosen_body_shape] = weight_body_blendshape;
      BlendshapeVals[chosen_mouth_shap] = weight_mouth_blendshape;
      BlendshapeVals[chosen_eye_shape] = weight_eye_blendshape;
      BlendshapeVals[chosen_nose_shape] = weight_nose_blendshape;

      randomize_min_max(BlendShapeType.BST_NOSE_NOSTRIL_IN, BlendShapeType.BST_NOSE_NOSTRIL_OUT);
      randomize_min_max(BlendShapeType.BST_NOSE_BRIDGE_IN, BlendShapeType.BST_NOSE_BRIDGE_OUT);
      randomize_min_max(BlendShapeType.BST_CHIN_WIDTH_IN, BlendShapeType.BST_CHIN_WIDTH_OUT);
      randomize_min_max(BlendShapeType.BST_CHIN_LENGTH_IN, BlendShapeType.BST_CHIN_LENGTH_OUT);

      // hair
      int max_colors = 36;
      // hair, facial_hair, eyebrow
      int random_hair_color = UnityEngine.Random.Range(0, max_colors);
      HairColor.color_idx = random_hair_color;
      HairColor.shading_idx = 7; // 7 has been deemed the best overall shading idx
      HairColor.rainbow_color = false;

      FacialHairColor.color_idx = random_hair_color;
      FacialHairColor.shading_idx = 7;
      FacialHairColor.rainbow_color = false;

      EyebrowColor.color_idx = random_hair_color;
      EyebrowColor.shading_idx = 7;
      EyebrowColor.rainbow_color = false;

      // dont bother using shading_idx, most common in game is 8. 7 has historically been deemed the best overall
      // eye
      int random_eye_color = UnityEngine.Random.Range(0, max_colors);
      EyeColor.color_idx = random_eye_color;
      EyeColor.shading_idx = 7;
      EyeColor.rainbow_color = false;

      // skin
      int max_skin_colors = 37;
      int random_skin_tone = UnityEngine.Random.Range(0, max_skin_colors);
      SkinTone.color_idx = random_skin_tone;
      SkinTone.shading_idx = 7;
      SkinTone.rainbow_color = false;
    }

    /// <summary>
    /// Picks one entry of limited_options uniformly, uses it as a position in remap_map and returns
    /// the stored value unchanged; callers subtract 1 where the map holds 1-based offsets.
    /// </summary>
    private int randomize_from_a_array_and_a_map(int[] limited_options, int[] remap_map)
    {
      var roll = limited_options[UnityEngine.Random.Range(0, limited_options.Length)];
      return remap_map[roll];
    }

    private int randomize_from_a_array_and_a_map(int[] limited_options, CC_LabelMapPair[] remap_map)
    {
      var roll = limited_options[UnityEngine.Random.Range(0, limited_options.Length)];
      // Same pick, returning the pair's idx.
      return remap_map[roll].idx;
    }
    
    /// <summary>
    /// Same flow as the other randomizers, but hair, eyebrow, head and nose picks come from fixed
    /// short lists, facial hair is always 0, and the body roll is limited to slots from 3 upward.
    /// </summary>
    public void RandomizeFemale()
    {
      
      // These numbers are positions in the CharacterStateConsts maps, not final indices; the map
      // value at the picked position is what gets used.
      int[] limited_head_options = new int[] { 0, 1, 2, 3 };
      int[] limited_hair_options = new int[] { 4, 5, 6, 7 };
      int[] limited_eye_brow_options = new int[] { 3, 6, 7 };
      int[] limited_nose_options = new int[] { 0, 1, 2 };

      // match
      HairStyleIdx = randomize_from_a_array_and_a_map(limited_hair_options, CharacterStateConsts.HAIR_STYLES);
      // Always the index-0 facial hair choice.
      FacialHairStyleIdx = 0;
      EyebrowStyleIdx = randomize_from_a_array_and_a_map(limited_eye_brow_options, CharacterStateConsts.EYE_BROWS);

      randomize_eye_nose_mouth_placement();
      
      float weight_top_blendshape = random_weight_range();
      float weight_body_blendshape = random_weight_range();
      float weight_mouth_blendshape = random_weight_range();
      float weight_eye_blendshape = random_weight_range();
      float weight_nose_blendshape = random_weight_range();

      // make the body more variant, dont scale 5 and 0, these are used to control min/max so should never be set

      // clear all
      for (int i = 0; i < BlendshapeVals.Length; ++i) { BlendshapeVals[i] = 0.0f; }
      for (int i = 0; i < BodyBlendshapeVals.Length; ++i) { BodyBlendshapeVals[i] = 0.0f; }
      for (int i = 0; i < HairBlendshapeVals.Length; ++i) { HairBlendshapeVals[i] = 0.0f; }


      // shape (face)
      int chosen_head_shape = randomize_from_a_array_and_a_map(limited_head_options, CharacterStateConsts.HEAD_SHAPES) - 1; // shape offset by 1
      // Span 2 again, so the roll runs 0 to 2 and the slot is 3 plus BodySizeMap's entry minus 1.
      int chosen_body_shape = randomize_enum_range_with_map(3, 5, CharacterStateConsts.BodySizeMap);
      int chosen_mouth_shap = randomize_enum_range_with_map((int)BlendShapeType.BST_MOUTH_SHAPE_00, (int)BlendShapeType.BST_MOUTH_SHAPE_05, CharacterStateConsts.MouthSizeMap);
      int chosen_eye_shape = randomize_enum_range_with_map((int)BlendShapeType.BST_EYE_SHAPE_00, (int)BlendShapeType.BST_EYE_SHAPE_05, CharacterStateConsts.EyeShapeMap);
      // The nose map value is a 1-based offset from NOSE_SHAPE_00, so only the shapes stored at
      // map positions 0 to 2 can come up.
      int chosen_nose_shape = (int)BlendShapeType.BST_NOSE_SHAPE_00 + randomize_from_a_array_and_a_map(limited_nose_options, CharacterStateConsts.NoseShapeMap) - 1;  // constrain to the small ones

      BlendshapeVals[chosen_head_shape] = weight_top_blendshape;
      HairBlendshapeVals[chosen_head_shape] = weight_top_blendshape;
      BodyBlendshapeVals[chosen_body_shape] = weight_body_blendshape;
      BlendshapeVals[chosen_mouth_shap] = weight_mouth_blendshape;
      BlendshapeVals[chosen_eye_shape] = weight_eye_blendshape;
      BlendshapeVals[chosen_nose_shape] = weight_nose_blendshape;

      randomize_min_max(BlendShapeType.BST_NOSE_NOSTRIL_IN, BlendShapeType.BST_NOSE_NOSTRIL_OUT);
      randomize_min_max(BlendShapeType.BST_NOSE_BRIDGE_IN, BlendShapeType.BST_NOSE_BRIDGE_OUT);
      randomize_min_max(BlendShapeType.BST_CHIN_WIDTH_IN, BlendShapeType.BST_CHIN_WIDTH_OUT);
      randomize_min_max(BlendShapeType.BST_CHIN_LENGTH_IN, BlendShapeType.BST_CHIN_LENGTH_OUT);

      // hair
      int max_colors = 36;
      // hair, facial_hair, eyebrow
      int random_hair_color = UnityEngine.Random.Range(0, max_colors);
      HairColor.color_idx = random_hair_color;
      HairColor.shading_idx = 7; // 7 has been deemed the best overall shading idx
      HairColor.rainbow_color = false;

      FacialHairColor.color_idx = random_hair_color;
      FacialHairColor.shading_idx = 7;
      FacialHairColor.rainbow_color = false;

      EyebrowColor.color_idx = random_hair_color;
      EyebrowColor.shading_idx = 7;
      EyebrowColor.rainbow_color = false;

      // dont bother using shading_idx, most common in game is 8. 7 has historically been deemed the best overall
      // eye
      int random_eye_color = UnityEngine.Random.Range(0, max_colors);
      EyeColor.color_idx = random_eye_color;
      EyeColor.shading_idx = 7;
      EyeColor.rainbow_color = false;

      // skin
      int max_skin_colors = 37;
      int random_skin_tone = UnityEngine.Random.Range(0, max_skin_colors);
      SkinTone.color_idx = random_skin_tone;
      SkinTone.shading_idx = 7;
      SkinTone.rainbow_color = false;
    }

    /// <summary>
    /// Returns null when the file is missing, unreadable or not valid JSON, since every exception
    /// is caught and dropped; callers must check for null.
    /// </summary>
    public static CharacterState LoadCharacterStateFromFile(string path)
    {
      CharacterState d = null;

      if (File.Exists(path))
      {
        try
        {
          var json_string = File.ReadAllText(path);
          // TypeNameHandling.None keeps the reader from choosing types from embedded type names,
          // even though WriteCharacterStateToFile writes them.
          d = JsonConvert.DeserializeObject<CharacterState>(json_string, new JsonSerializerSettings
          {
            TypeNameHandling = TypeNameHandling.None,
          });
        }
        catch (Exception)
        {
        }
      }

      return d;
    }

    /// <summary>
    /// True for the custom player id and the career persona id, both of which take their look from
    /// the career state instead of a preset.
    /// </summary>
    public static bool is_custom_driver(IPersona persona)
    {
      return persona.assetId == PersonaId.CUSTOM_PLAYER_ID || persona.assetId == PersonaId.CAREER_PERSONA_ID;
    }

    /// <summary>
    /// Checks the custom-driver case first, then the preset, then the default; a preset whose text
    /// fails to parse yields null rather than falling through to the default.
    /// </summary>
    public static CharacterState LoadCharacterStateFromIPersona(IPersona persona)
    {
      // custom driver. handle as a special case
      if (is_custom_driver(persona))
      {
        return GameState.CareerCharacterState.GetCharacterState();
      }

      if (persona.characterPreset != null)
      {
        // The preset is turned into text with ToString and parsed as CharacterState JSON.
        return LoadCharacterStateFromString(persona.characterPreset.ToString());
      }

      //legacy default character state in case persona didn't have preset
      return GetDefaultCharacter();
    }
  
    /// <summary>
    /// Parses JSON text with the same settings as the file loader and returns null for text that is
    /// null, malformed or the JSON literal null.
    /// </summary>
    public static CharacterState LoadCharacterStateFromString(string input_string)
    {
      CharacterState d = null;

      try
      {
        d = JsonConvert.DeserializeObject<CharacterState>(input_string, new JsonSerializerSettings
        {
          TypeNameHandling = TypeNameHandling.None,
        });
      }
      catch (Exception)
      {
      }

      return d;
    }

    /// <summary>
    /// Fills an existing instance instead of creating one, so keys absent from the file keep their
    /// current values; a missing file changes nothing, and a failure partway can leave members read
    /// before the error already overwritten.
    /// </summary>
    public static void LoadCharacterStateFromFile(string path, CharacterState overwrite_this_state)
    {
      if (File.Exists(path))
      {
        try
        {
          var json_string = File.ReadAllText(path);
          JsonConvert.PopulateObject(json_string, overwrite_this_state, new JsonSerializerSettings
          {
            TypeNameHandling = TypeNameHandling.None,
          });
        }
        catch (Exception)
        {
        }
      }
    }

    public static bool WriteCharacterStateToFile(CharacterState d, string path)
    {
      try
      {
        // Writes indented JSON with TypeNameHandling.All, so type names are embedded; the loaders
        // do not use them because they read with TypeNameHandling.None.
        var json_string = JsonConvert.SerializeObject(d, Formatting.Indented, new JsonSerializerSettings
        {
          TypeNameHandling = TypeNameHandling.All,
        });

        // WriteAllText replaces any existing file; true is returned only after the write
        // completes, and any serialization or I/O exception gives false.
        File.WriteAllText(path, json_string);
        return true;
      }
      catch (Exception)
      {
      }

      return false;
    }

  }

}
