/// <summary>
/// Named values used across the game. Several are cast to int and used as array indexes, so their
/// order must match those arrays. ResourceType.Green picks the tree pool, and any other value picks
/// the stone pool.
/// </summary>
public enum ResourceType { Green, Grey, Yellow }

/// <summary>
/// The int value indexes MaterialsDemands, CurrentRawMaterial and MaterialsSprites, so reordering
/// these shifts all three lookups.
/// </summary>
public enum MaterialType { Grain, Ink, Marble, Paper, Water }

public enum GoodsType { Culture, Drink, Education, Faith, Food }

public enum BuildingType { Scenario, Workshop, Residence }

public enum WorkplaceType { Residence, GoodsProducer, MaterialProducer, Extractor, Monolith }

public enum TileType { Nothing, Building, BlockMovement, BlockBuilding }

public enum InputType { Nothing, Touch, Hold, Swipe }

public enum SwipeDirection { Nothing, Up, Down, Left, Right }

public enum Direction { Forward, Backward, Left, Right, Center }

public enum GameCondition { Intro, Running, Win, Lose }

/// <summary>
/// Indexes SoundEffectsManager.AudioClips.
/// </summary>
public enum AudioClipName { PopIn, PopOut, Money, GrowReady }
