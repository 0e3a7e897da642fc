/*
 * Logs the configured stateName to the console whenever this Animator state is entered.
 */
using UnityEngine;

public class LogState : StateMachineBehaviour {

	public string stateName;

	override public void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
	{
		Debug.Log("Entered this state: " + stateName);
	}
}
