/*
 * Describes a picked colour as a palette index plus a shading step rather than a raw colour, so it
 * can be saved, copied and edited later. The palette type and rainbow flag choose which
 * MachStyleSupplier array the index reads from, and the display and basement lookups differ only
 * for skin. A lookup first checks the indices and repairs them in place when they are out of
 * range. It then takes the palette entry and darkens or lightens it by the shading step.
 * MakeDefault supplies the starting colour for each character-creator part.
 */
using UnityEngine;
using Newtonsoft.Json;

namespace DORNEMEX
{
	/// <summary>
	/// The parts of a character that the creator picks colours for.
	/// </summary>
	public enum CharacterCreatorConstructorType
	{
		Hair,
		Eye,
		Skin,
		Uniform1,
		Uniform2,
		Uniform3,
	}

	[System.Serializable]
	public class DORNEMEXColorPickerColor : IMGIColor
	{
		/// <summary>
		/// Shading step that leaves the palette colour unchanged; lower steps darken it and higher
		/// steps lighten it, and is_shading_idx_valid accepts 0 to 14, giving seven steps on each
		/// side.
		/// </summary>
		public const int SHADE_STEPS = 7;
		public int color_idx;
		public int shading_idx;
		public bool rainbow_color;
		public PaletteType m_palette_type;

		/// <summary>
		/// Newtonsoft.Json uses this constructor, marked by the attribute, when it deserializes a
		/// saved colour.
		/// </summary>
		[JsonConstructor]
		public DORNEMEXColorPickerColor(int color_array_idx, int color_shading_idx, PaletteType palette_type, bool is_rainbow_color)
		{
			color_idx   = color_array_idx;
			shading_idx = color_shading_idx;
			rainbow_color = is_rainbow_color;
			m_palette_type = palette_type;
		}

		public DORNEMEXColorPickerColor(DORNEMEXColorPickerColor copy_color)
		{
			color_idx   = copy_color.color_idx;
			shading_idx = copy_color.shading_idx;
			rainbow_color = copy_color.rainbow_color;
			m_palette_type = copy_color.m_palette_type;
		}

		private bool is_color_idx_valid()
		{
			return ( color_idx < get_display_palette().Length &&  color_idx >= 0);
		}

		private bool is_shading_idx_valid()
		{
			return (shading_idx < 15 &&  shading_idx >= 0);
		}

		/// <summary>
		/// A rainbow colour reads the shared paint kit palette instead of the part's own defaults;
		/// PaintKit always uses that palette, Skin ignores the flag, and an enum value with no case
		/// also falls back to it.
		/// </summary>
		private UnityEngine.Color[] get_display_palette()
		{
			switch (m_palette_type)
			{
				case PaletteType.Hair:
					{
						return (rainbow_color == false)? MachStyleSupplier.hairDefaultsPalette:MachStyleSupplier.paintKitPalette;
					}

				case PaletteType.PaintKit:
					{
						return MachStyleSupplier.paintKitPalette;
					}

				case PaletteType.Skin:
					{
						return MachStyleSupplier.skinPalette;
					}

				case PaletteType.Eye:
					{
						return (rainbow_color == false)? MachStyleSupplier.eyeDefaultsPalette:MachStyleSupplier.paintKitPalette;
					}

				case PaletteType.Outfit:
					{
						return (rainbow_color == false)? MachStyleSupplier.outfitDefaultsPalette:MachStyleSupplier.paintKitPalette;
					}

				case PaletteType.Car:
					{
						return (rainbow_color == false)? MachStyleSupplier.carDefaultsPalette:MachStyleSupplier.paintKitPalette;
					}
			}

			//if we get here, something bad, we didn't select the right palette type
			return MachStyleSupplier.paintKitPalette;
		}

		/// <summary>
		/// Same selection as get_display_palette, except that skin reads basementSkinPalette.
		/// </summary>
		private UnityEngine.Color[] get_basement_palette()
		{
			switch (m_palette_type)
			{
				case PaletteType.Hair:
				{
					return (rainbow_color == false)? MachStyleSupplier.hairDefaultsPalette:MachStyleSupplier.paintKitPalette;
				}

				case PaletteType.PaintKit:
				{
					return MachStyleSupplier.paintKitPalette;
				}

				case PaletteType.Skin:
				{
					return MachStyleSupplier.basementSkinPalette;
				}

				case PaletteType.Eye:
				{
					return (rainbow_color == false)? MachStyleSupplier.eyeDefaultsPalette:MachStyleSupplier.paintKitPalette;
				}

				case PaletteType.Outfit:
				{
					return (rainbow_color == false)? MachStyleSupplier.outfitDefaultsPalette:MachStyleSupplier.paintKitPalette;
				}

				case PaletteType.Car:
				{
					return (rainbow_color == false)? MachStyleSupplier.carDefaultsPalette:MachStyleSupplier.paintKitPalette;
				}
			}

			//if we get here, something bad, we didn't select the right palette type
			return MachStyleSupplier.paintKitPalette;
		}

		/// <summary>
		/// Overwrites all four fields in place, so every existing reference to this object sees the
		/// new colour.
		/// </summary>
		public void CopyColor(DORNEMEXColorPickerColor color_to_copy)
		{
			color_idx = color_to_copy.color_idx;
			shading_idx = color_to_copy.shading_idx;
			rainbow_color = color_to_copy.rainbow_color;	
			m_palette_type = color_to_copy.m_palette_type;
		}

		/// <summary>
		/// Builds a non-rainbow colour for the given part; a value the switch does not list yields
		/// null.
		/// </summary>
		public static DORNEMEXColorPickerColor MakeDefault(CharacterCreatorConstructorType palette_type)
		{
			switch(palette_type)
			{
				case CharacterCreatorConstructorType.Hair:
				{
					return new DORNEMEXColorPickerColor(2, 18, PaletteType.Hair, false);
				}

				case CharacterCreatorConstructorType.Eye:
				{
					return new DORNEMEXColorPickerColor(19, 18, PaletteType.Eye, false);
				}

				case CharacterCreatorConstructorType.Skin:
				{
					return new DORNEMEXColorPickerColor(24, 18, PaletteType.Skin, false);
				}

				//defaults are made per uniform here, since the player and manager uniforms don't use the same color

				//player uniform
				case CharacterCreatorConstructorType.Uniform1:
				{
					return new DORNEMEXColorPickerColor(2, 18, PaletteType.Outfit, false);
				}

				//manager left shoulder
				case CharacterCreatorConstructorType.Uniform2:
				{
					return new DORNEMEXColorPickerColor(4, 18, PaletteType.Outfit, false);
				}

				//manager right shoulder
				case CharacterCreatorConstructorType.Uniform3:
				{
					return new DORNEMEXColorPickerColor(6, 18, PaletteType.Outfit, false);
				}
			}

			return null;

		}

		public bool IsValid()
		{
			return (is_shading_idx_valid() && is_color_idx_valid());
		}

		/// <summary>
		/// The shading_idx parameter shadows the field, so the caller chooses the step. Darkening
		/// moves toward black by (1 - idx/7) * 0.7, so step 0 is 70% black and step 3 is 40%;
		/// lightening moves toward white by (idx - 7)/7 * 0.55, so step 14 is 55% white and step 10
		/// about 24%.
		/// </summary>
		public UnityEngine.Color GetShadedColor(UnityEngine.Color base_color, int shading_idx)
		{
			// darken (negative range)
			if (shading_idx == SHADE_STEPS)
			{
				return base_color;
			}
			else if (shading_idx < SHADE_STEPS)
			{
				return UnityEngine.Color.Lerp(base_color, UnityEngine.Color.black, ((1.0f - ((float)shading_idx / (float)SHADE_STEPS)) * 0.7f));
			}

			//lighten (positive range)
			const float SATURATION_BALANCE = 0.55f;
			return UnityEngine.Color.Lerp(base_color, UnityEngine.Color.white, (((float)(shading_idx-SHADE_STEPS) / (float)SHADE_STEPS) * SATURATION_BALANCE));
		}

		public UnityEngine.Color GetColorDisplay()
		{
			return get_color_from_palette(get_display_palette());
		}

		public UnityEngine.Color GetColorBasement()
		{
			return get_color_from_palette(get_basement_palette());
		}

		/// <summary>
		/// When IsValid fails, this repairs the stored fields, so a Get call can change the object:
		/// shading resets to the neutral step 7, and a colour index past the palette end moves to
		/// the last entry. An index exactly equal to the palette length stays in the field but is
		/// read one lower; for example, 32 in a 32-entry palette reads entry 31.
		/// </summary>
		private UnityEngine.Color get_color_from_palette(UnityEngine.Color[] palette)
		{
			if(!IsValid())
			{
				shading_idx = 7;

				if( this.color_idx > palette.Length)
				{
					this.color_idx = palette.Length - 1; //just need a valid color to be here, since it's not, go to the max palette color that's valid
				}
			}

			int color_idx = this.color_idx;

			//we need to keep the color valid, for editing purposes later, so limit what we get here
			//if is too long, go back a bit
			if(color_idx == palette.Length)
				color_idx--;

			return GetShadedColor(palette[color_idx], shading_idx);
		}

		/// <summary>
		/// System.Random.Next excludes its upper bound, so the colour index lands in 0 to 30 and
		/// shading in 0 to 29; the palette type and rainbow flag stay unchanged.
		/// </summary>
		public void Randomize(System.Random r)
		{
			this.color_idx    = r.Next(0, 31);
			this.shading_idx  = r.Next(0, 30);
		}
	}
}
