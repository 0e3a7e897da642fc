/*
 * Stores one payload as a plain object: SetPayload keeps any value, and GetPayload casts it back
 * to the requested type, which throws if that type does not match.
 */
namespace DORNEMEX.UI.Elements.MachElements
{
    public abstract class AMachDataElement
    {
        protected object m_payload = null;


        protected AMachDataElement() { }


        public virtual void SetPayload<T>(T payload)
        {
            m_payload = payload;
        }
        
        public virtual T GetPayload<T>()
        {
            T ret = (T)m_payload;
            return ret;
        }

    }   // end class AMachDataElement

}   // end namespace DORNEMEX
