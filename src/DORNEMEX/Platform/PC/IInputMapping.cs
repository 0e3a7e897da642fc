namespace DORNEMEX.Platform.PC
{
    // Interface to an object that maps some windows control
    // to to a virtual control
    public interface IInputMapping<T>
    {
        /// <summary>
        /// Names of the physical control and the device it lives on.
        /// </summary>
        string GetControlName();

        string GetControllerName();

        /// <summary>
        /// The virtual control this mapping feeds.
        /// </summary>
        T GetVirtualControl();
    }
}
