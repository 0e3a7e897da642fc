/*
 * Contract for a controller built from input mappings: it resolves active devices and mutes the
 * keyboard. It builds digital and analog mappings through IEnumerator coroutines, clears them per
 * control, and saves or loads user, standard-product and default XInput mapping sets.
 */
using System.Collections.Generic;
using DORNEMEX.Input;

namespace DORNEMEX.Platform.PC
{
	public interface IVirtualPCController
	{
		void ResolveActiveDevices();
		void SetKeyboardMuted(bool b);
		System.Collections.IEnumerator AddDigitalMapping(ControllerDigitalControlType con);
		System.Collections.IEnumerator AddAnalogMapping(ControllerAnalogControlType con);
		void ClearDigitalMappingsForControl(ControllerDigitalControlType con);
		void ClearAnalogMappingsForControl(ControllerAnalogControlType con);
		IList<IInputMapping<ControllerDigitalControlType> > GetDigitalMappings();
		IList<IInputMapping<ControllerAnalogControlType> > GetAnalogMappings();
		void SaveMappings();
		void SaveStandardProductMappings();
		bool HasSavedMappings();
		bool HasStandardMappings(string filename);
		void LoadMappings();
		void LoadStandardMappings();
		void AddStandardMappings();
		void LoadDefaultXInputMappings();
	}
}
