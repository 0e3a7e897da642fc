/*
 * Plays slide_on or slide_off on the given player's chooser animator: player 0 uses the child
 * SetupChooser0 and any other number uses SetupChooser1.
 */
using UnityEngine;

public class VSGarageSetupCustomOrRecommendedBars : MonoBehaviour {

    private void Awake() {
    }

    public void GarageCustomOrRecommendedEditting(int player_num) {
        var animator = VSUtil.FindChildComponent<Animator>(gameObject, (player_num == 0) ? "SetupChooser0" : "SetupChooser1");
        animator.Play("slide_on");
    }

    public void LeavingGarageCustomOrRecommendedEditting(int player_num) {
        var animator = VSUtil.FindChildComponent<Animator>(gameObject, (player_num == 0) ? "SetupChooser0" : "SetupChooser1");
        animator.Play("slide_off");
    }

    private void OnEnable() {
    }
}
