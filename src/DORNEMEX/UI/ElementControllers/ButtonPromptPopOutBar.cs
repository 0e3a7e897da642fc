using System.Collections.Generic;
using System.Collections;
using UnityEngine;

using DORNEMEX.UI.Elements;





namespace DORNEMEX.UI.ElementControllers
{
public class ButtonPromptPopOutBar : AElementController<IButtonPromptElement>

{
  public GameObject AttachPoint;
  [SerializeField]
  private Animator m_animator;
  private const bool DOES_NOT_LOOP = false;
  private const bool NOT_SKIPPABLE = false;

  private bool m_is_visible;
  private DORNEMEXAnimationSystem m_anim_system = new DORNEMEXAnimationSystem();

  public ButtonPromptPopOutBar()
  {
  }


  public IEnumerator Anim_ShowButtonPromptBar()
  {
  if(!m_is_visible)
  {
  m_is_visible = true;
  yield return play_transition("VisualTransitionOn");
  }
  else
  {
  yield return null;
  }
  }
  public IEnumerator Anim_HideButtonPromptBar()
  {
  if(m_is_visible)
  {
  m_is_visible = false;
  yield return play_transition("VisualTransitionOff");
  }
  else
  {
  yield return null;
  }
  }
  public void Anim_ShowButtonPromptBarQuick()
  {
  if(!m_is_visible)
  {
  m_is_visible = true;
  play_immediate("VisualTransitionOn");
  }
  }
  public void Anim_HideButtonPromptBarQuick()
  {
  if(m_is_visible)
  {
  m_is_visible = false;
  play_immediate("VisualTransitionOff");
  }
  }

  public IEnumerator OnInteract()
  {
  if(m_is_visible)
  {
  yield return play_transition("VisualOnInteract");
  }
  else
  {
  yield return null;
  }
  }


  private void play_immediate(string state_name)
  {
  if(m_animator != null)
  {
  DORNEMEXAnimator animation = new DORNEMEXAnimator(m_animator, state_name, NOT_SKIPPABLE);
  animation.SkipToEnd();
  }
  else
  {
#if !FINAL
  UnityEngine.Debug.LogWarning(GetType().Name + " no animator, cannot use anim stuff bro");
#endif
  }
  }

  private IEnumerator play_transition(string state_name)
  {
  if(m_animator != null)
  {
  DORNEMEXAnimator animation = new DORNEMEXAnimator(m_animator, state_name, DOES_NOT_LOOP);
  yield return m_anim_system.PlayTransition(animation, false);
  }
  else
  {
  yield return null;
#if !FINAL
  UnityEngine.Debug.LogWarning(GetType().Name + " no animator, cannot use anim stuff bro");
#endif
  }
  }
}
}
