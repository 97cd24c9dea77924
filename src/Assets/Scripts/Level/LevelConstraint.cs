/*
 * Predicate over a level prefab, its script and a preset.
 */
using UnityEngine;

public delegate bool LevelConstraint(GameObject levelPrefab, LevelScript script, LevelPreset preset);
