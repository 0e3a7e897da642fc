/*
 * Sorts scenario packs into DLC (0), Standard (1) or FreeUpdate (2).
 */
using UnityEngine;

public enum ScenarioSet { DLC, Standard, FreeUpdate };
