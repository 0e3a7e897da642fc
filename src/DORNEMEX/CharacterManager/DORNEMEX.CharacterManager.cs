/*
 * Lists the model part categories as an enum usable only inside its own assembly.
 */
namespace DORNEMEX.CharacterManager
{
	internal enum ModelCategories
	{
		Bust,
		Head,
		Eye,
		Hair,
		Hat,
		Body,
		Teeth
	}
}
