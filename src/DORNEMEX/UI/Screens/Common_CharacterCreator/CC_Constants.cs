/*
 * Defines the string constants that the character creator uses for its name entries, option
 * categories and option rows, plus a small value type that pairs a name field with entered text.
 * Most rows have an ID constant and a LABEL constant. The two are separate strings, so the text
 * shown for a label can differ from the ID used to look a row up. Labels repeat across categories.
 * For example, "  Shape" is the label for body, head, nose, mouth, eye brow and eye rows. Only the
 * IDs tell rows apart, and every ID value in this file is distinct.
 */
namespace DORNEMEX.UI.Screens.Common_CharacterCreator
{
	/// <summary>
	/// The class has no access modifier, so it is internal to its assembly, and it holds only
	/// compile-time constants. Callers get these values inlined, so changing a value means
	/// rebuilding whatever code uses it.
	/// </summary>
	class CC_Constants
	{
		// Names
		public const string FIRST_NAME_ENTRY_ID  = "FirstName";
		public const string FIRST_NAME_ENTRY_LABEL = "First Name";

		public const string LAST_NAME_ENTRY_ID  = "LastName";
		public const string LAST_NAME_ENTRY_LABEL = "Last Name";

		// Presets
		public const string PRESET_CATEGORY_ID = "Preset Select";
		/// <summary>
		/// The preset category ID ("Preset Select") and the preset row ID ("Preset") are different
		/// strings, so the category and its single row can be told apart.
		/// </summary>
		public const string PRESET_ID = "Preset";
		public const string PRESET_LABEL = "  Preset";

		//Body settings
		public const string BODY_CATEGORY_ID = "Body";
		public const string BODY_SHAPE_ID = "Body Shape";
		public const string BODY_SHAPE_LABEL = "  Shape";
		public const string BODY_SHAPE_STRENGTH_ID = "Body Shape Strength";
		public const string BODY_SHAPE_STRENGTH_LABEL = "  Volume";

		// Hair type and color settings
		public const string HAIR_CATEGORY_ID = "Hair";
		/// <summary>
		/// The hair row IDs are written as indented, label-like text with leading spaces.
		/// HAIR_COLOR_ID has no matching label constant. Lookups must use these exact strings,
		/// spaces included.
		/// </summary>
		public const string HAIR_STYLE_ID = "  Style";
		public const string HAIR_STYLE_LABEL = " Style";
		public const string HAIR_COLOR_ID = "  Color";

		//Head settings
		public const string HEAD_CATEGORY_ID = "Head";

		public const string HEAD_SHAPE_ID = "Head Shape";
		public const string HEAD_SHAPE_LABEL = "  Shape";

		public const string HEAD_SHAPE_STRENGTH_ID = "Head Shape Strength";
		public const string HEAD_SHAPE_STRENGTH_LABEL = "  Fullness";

		// Facial Hair
		public const string FACIAL_HAIR_CATEGORY_ID = "Facial Hair";
		public const string FACIAL_HAIR_STYLE_LABEL = "  Style";
		public const string FACIAL_HAIR_STYLE_ID = "Facial Hair Style";
		public const string FACIAL_HAIR_COLOR_LABEL = "  Color";
		public const string FACIAL_HAIR_COLOR_ID = "Facial Hair Color";

		//Eyebrow settings
		public const string EYE_BROW_CATEGORY_ID = "Eye Brow";
		public const string EYE_BROW_SHAPE_LABEL = "  Shape";
		public const string EYE_BROW_SHAPE_ID = "Eye Brow Shape";
		public const string EYE_BROW_COLOR_LABEL = "  Color";
		public const string EYE_BROW_COLOR_ID = "Eye Brow Color";

		//Complexion settings
		public const string SKIN_CATEGORY_ID = "Complexion";
		public const string SKIN_COMPLEXION_ID = "Skin Complexion";
		public const string SKIN_COMPLEXION_LABEL = "  Apperance";
		public const string SKIN_TONE_ID = "Skin Tone";
		public const string SKIN_TONE_LABEL = "  Tone";
		
		//Nose settings
		public const string NOSE_CATEGORY_ID = "Nose";
		public const string NOSE_SHAPE_ID = "Nose Shape";
		public const string NOSE_SHAPE_LABEL = "  Shape";

		public const string NOSE_SHAPE_STRENGTH_ID = "Nose Shape Strength";
		public const string NOSE_SHAPE_STRENGTH_LABEL = "  Fullness";

		/// <summary>
		/// Nostril and bridge have only an ID, with no LABEL constant. The ID text itself is in the
		/// indented label style.
		/// </summary>
		public const string NOSE_NOSTRIL_ID = "  Nostril";
		public const string NOSE_BRIDGE_ID = "  Bridge";

		public const string NOSE_POS_Y_ID = "Nose Up/Down";
		public const string NOSE_POS_Y_LABEL = "  Up/Down";

		/// <summary>
		/// The ID text ("Front/Back") and the label text ("In/Out") differ for the same row. This
		/// shows that IDs and labels are kept independently.
		/// </summary>
		public const string NOSE_POS_Z_ID = "Nose Front/Back";
		public const string NOSE_POS_Z_LABEL = "  In/Out";


		//Mouth settings
		public const string MOUTH_CATEGORY_ID = "Mouth";
		public const string MOUTH_SHAPE_ID = "Mouth Shape";
		public const string MOUTH_SHAPE_LABEL = "  Shape";

		public const string MOUTH_SHAPE_STRENGTH_ID = "Mouth Shape Strength";
		public const string MOUTH_SHAPE_STRENGTH_LABEL = "  Fullness";

		/// <summary>
		/// For the mouth, the In/Out row is the X position. For the nose, the In/Out label belongs
		/// to the Z position constant.
		/// </summary>
		public const string MOUTH_POS_X_ID = "Mouth In/Out";
		public const string MOUTH_POS_X_LABEL = "  In/Out";

		public const string MOUTH_POS_Y_ID = "Mouth Up/Down";
		public const string MOUTH_POS_Y_LABEL = "  Up/Down";


		//Chin settings
		public const string CHIN_CATEGORY_ID = "Chin";
		public const string CHIN_WIDTH_ID = "Chin Width";
		public const string CHIN_WIDTH_LABEL = "  Width";

		public const string CHIN_LENGTH_LABEL = "  Length";
		public const string CHIN_LENGTH_ID = "Chin Length";

		//Eye settings
		public const string EYE_CATEGORY_ID = "Eye";
		public const string EYE_SHAPE_ID = "Eye Shape";
		public const string EYE_SHAPE_LABEL = "  Shape";

		public const string EYE_SHAPE_STRENGTH_ID = "Eye Shape Strength";
		public const string EYE_SHAPE_STRENGTH_LABEL = "  Fullness";

		public const string EYE_COLOR_ID = "Eye Color";
		public const string EYE_COLOR_LABEL = "  Color";

		public const string EYE_POS_X_ID = "Eye In/Out";
		public const string EYE_POS_X_LABEL = "  In/Out";

		public const string EYE_POS_Y_ID = "Eye Up/Down";
		public const string EYE_POS_Y_LABEL = "  Up/Down";

		// Outfit
		public const string OUTFIT_CATEGORY_ID = "Outfit";

		public const string OUTFIT_STYLE_ID = "Outfit Style";
		public const string OUTFIT_STYLE_LABEL = "  Style";

		public const string OUTFIT_COLOR1_ID = "Outfit Color 1";
		public const string OUTFIT_COLOR1_LABEL = "  Primary";

		public const string OUTFIT_COLOR2_ID = "Outfit Color 2";
		public const string OUTFIT_COLOR2_LABEL = "  Secondary";

		public const string OUTFIT_COLOR3_ID = "Outfit Color 3";
		public const string OUTFIT_COLOR3_LABEL = "  Accent";

		// Hat
		public const string OUTFIT_HAT_CATEGORY_ID = "Hat";

		public const string OUTFIT_HAT_ID = "Outfit Hat";
		public const string OUTFIT_HAT_LABEL = "  Shape";

		public const string OUTFIT_HAT_PINSTRIPE_ID = "Hat Pinstripe";
		public const string OUTFIT_HAT_PINSTRIPE_LABEL = "  Style";

		public const string OUTFIT_HAT_COLOR1_ID = "Hat Color 1";
		public const string OUTFIT_HAT_COLOR1_LABEL = "  Primary";

		public const string OUTFIT_HAT_COLOR2_ID = "Hat Color 2";
		public const string OUTFIT_HAT_COLOR2_LABEL = "  Secondary";

		public const string OUTFIT_HAT_COLOR3_ID = "Hat Color 3";
		public const string OUTFIT_HAT_COLOR3_LABEL = "  Accent";

		/// <summary>
		/// The hat decal row has only an ID, in the indented label style, like the four decal IDs
		/// below it.
		/// </summary>
		public const string OUTFIT_HAT_DECAL_ID = "  Hat Decal";

		// Glasses
		public const string OUTFIT_GLASSES_CATEGORY_ID = "Glasses";
		
		public const string OUTFIT_GLASSES_ID = "Outfit Glasses";
		public const string OUTFIT_GLASSES_LABEL = "  Frames";

		public const string OUTFIT_LENSES_ID = "Outfit Lenses";
		public const string OUTFIT_LENSES_LABEL = "  Lenses";

		/// <summary>
		/// These four decal IDs have no separate labels. Their text is indented like the labels
		/// elsewhere in this file.
		/// </summary>
		public const string DECAL_1_ID = "  Chest";
		public const string DECAL_2_ID = "  Right Shoulder";
		public const string DECAL_3_ID = "  Left Shoulder";
		public const string DECAL_4_ID = "  Back";
		
		/// <summary>
		/// There are ten buffer bar IDs, numbered 1 to 10. Each has a distinct ID string and none
		/// has a label.
		/// </summary>
		public const string BUFFER1_ID = "Buffer Bar 1";
		public const string BUFFER2_ID = "Buffer Bar 2";
		public const string BUFFER3_ID = "Buffer Bar 3";
		public const string BUFFER4_ID = "Buffer Bar 4";
		public const string BUFFER5_ID = "Buffer Bar 5";
		public const string BUFFER6_ID = "Buffer Bar 6";
		public const string BUFFER7_ID = "Buffer Bar 7";
		public const string BUFFER8_ID = "Buffer Bar 8";
		public const string BUFFER9_ID = "Buffer Bar 9";
		public const string BUFFER10_ID = "Buffer Bar 10";
	}

	/// <summary>
	/// NamePacket is a value type that carries a field ID together with the entered name text.
	/// Because it is a struct, assigning it copies both fields. A default-constructed NamePacket
	/// has both strings null.
	/// </summary>
	struct NamePacket
	{
		public string fieldId;
		public string nameEntry;
		/// <summary>
		/// The constructor stores both arguments as given, with no checks. Null or empty strings
		/// pass straight through.
		/// </summary>
		public NamePacket(string field_id, string name_entry)
		{
			fieldId = field_id;
			nameEntry = name_entry;
		}
	}
}
