/// <summary>
/// Callback signature that takes a LevelScript and returns nothing.
/// </summary>
public delegate void AdditionalLevelAction(LevelScript script);
