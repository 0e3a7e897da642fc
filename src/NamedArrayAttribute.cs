/*
 * Inspector attribute that stores the enum type given to its constructor.
 */
using System;
using UnityEngine;

public class NamedArrayAttribute : PropertyAttribute {
  public Type TargetEnum;

  public NamedArrayAttribute(Type targetEnum) {
    TargetEnum = targetEnum;
  }
}
