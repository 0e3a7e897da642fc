namespace DORNEMEX.UI.Screens.Common_PaintKit
{
	//These are the string keys for the various paint kit payloads
	public class PK_Constants
	{
		public const string SERIES_AND_MAKE_ID = "Series / Manufacturer";

		public const string CAR_NUMBER_ID = "Number";
		public const string CAR_NUMBER_COLOR_ID = "Number Fill";

		public const string DECAL_1_ID = "Hood";
		public const string DECAL_2_ID = "Decklid";
		public const string DECAL_3_ID = "Rear TV";
		public const string DECAL_4_ID = "Side"; //side doors
		public const string DECAL_5_ID = "Rear Quarter"; //side rear

		/// <summary>
		/// Read by the handler through GetPayloadById; a value of -1 is taken as no stripe and
		/// hides all stripe colour rows.
		/// </summary>
		public const string PINSTRIPE_ID = "Paint Scheme"; //this one has select options -- 0 == random pin, 1-n is preset pins

		public const string PINSTRIPE_1_START_COLOR_ID  = "Stripe 1 Start"; //this one has a color swatch
		public const string PINSTRIPE_1_END_COLOR_ID    = "Stripe 1 End"; //this one has a color swatch

		public const string PINSTRIPE_2_START_COLOR_ID  = "Stripe 2 Start"; //this one has a color swatch
		public const string PINSTRIPE_2_END_COLOR_ID    = "Stripe 2 End"; //this one has a color swatch

		public const string PINSTRIPE_3_START_COLOR_ID  = "Stripe 3 Start"; //this one has a color swatch
		public const string PINSTRIPE_3_END_COLOR_ID    = "Stripe 3 End"; //this one has a color swatch

		public const string BASE_COLOR_ID = "Base Paint";
		public const string RIM_COLOR_ID = "Rim Style";

		/// <summary>
		/// Buffer bars are spacer rows in the menu, keyed like the others.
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
}
