/*
 * A MonoBehaviour exposing only a serialized root GameObject to subclasses.
 */
using UnityEngine;

#pragma warning disable 618

public class ACautionController : MonoBehaviour {

	[SerializeField] protected GameObject root;

}
