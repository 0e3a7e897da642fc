using UnityEngine;
using UnityEngine.UI;
using DORNEMEX.UI.ElementControllers;
using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers
{
    /*
        abstarct base class for element controllers.

        this is a way to associate a set of UI elements that share a common behavior, for 
        keyboard/gamepad
    */

    public abstract class AElementController<T> : ABaseElementController where T : IElement
    {
        /// <summary>
        /// Rebuilt from children on Start and after each add, so it reflects the hierarchy at that
        /// moment.
        /// </summary>
        protected T[] m_elements;                           //this will store all of the UI elements we manage

        /// <summary>
        /// Includes inactive children only as far as GetComponentsInChildren does by default, which
        /// skips them.
        /// </summary>
        private void populate_from_children()
        {
            /*
                we store a list of all the objects that this class manages based on the an overriden implementation 
                                                                to get the UI elements
            */
            m_elements = GetComponentsInChildren<T>();

            /*
                turn off automatic navigation on all buttons and items that react to button presses
            */
            for (int i = 0; i < m_elements.Length; i++)
            {
                // Elements without a Button are left as they are.
                Button back = m_elements[i].GetTransform().GetComponent<Button>();
                if (back != null )
                {
                    // Mode None stops Unity UI moving focus on its own, so keyboard and gamepad
                    // movement is left to the controller.
                    Navigation nav = new Navigation();
                    nav.mode = Navigation.Mode.None;
                    back.navigation = nav;
                }
            }
        }

        /// <summary>
        /// Subclasses overriding Start must call base or the element list stays null.
        /// </summary>
        protected virtual void Start()
        {
            populate_from_children();
        }

        protected void RepopulateFromChildren()
        {
            populate_from_children();
        }

        protected virtual void AddChild(T newChild)
        {
            // New children are parented before the rescan so they are picked up by it.
            newChild.GetTransform().SetParent(this.transform); //set its parent to this

            populate_from_children();
        }
    }
}
