/*
 * Holds the delay setting used between the race intro and the race fade.
 */
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using TMPro;

using DORNEMEX;

public class VSCutSceneParams : VisualComponent
{
	public float raceIntroToRaceFadeDelay;
};
