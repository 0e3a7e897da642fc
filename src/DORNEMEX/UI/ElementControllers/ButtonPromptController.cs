/*
 * Holds the attach point object for a controller of button prompt elements.
 */
using UnityEngine;

using DORNEMEX.UI.Elements;

namespace DORNEMEX.UI.ElementControllers
{
public class ButtonPromptController : AElementController<IButtonPromptElement>
{
  public GameObject AttachPoint;

  public ButtonPromptController()
  {
  }
}
}
