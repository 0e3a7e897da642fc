/*
 * Fixes the garage option controller's value type to float, adding no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using Overlay;
using DORNEMEX.Types;


public abstract class   AFloatGarageOptionController : AGarageOptionController<float> {
}
