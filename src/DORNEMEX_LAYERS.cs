/// <summary>
/// Layer numbers, each with its shadow and face settings.
/// </summary>
public enum DORNEMEX_LAYERS
{
    /// <summary>
    /// Objects that only cast shadows.
    /// </summary>
    SHADOWS_ONLY = 0,
    CAR_SHADOW_ON = 1,              // Layer for car, casting and receiving shadows, front faces
    CAR_SHADOW_OFF = 2,             // Layer for inside interior cams, not casting or receiving shadows, front faces
    CAR_SHADOW_TWOSIDED = 3,        // Layer for windows, casting and receiving shadows, front and back faces
    TERRAIN_SHADOW_ON = 4,          // Layer for terrain, no casting of shadows, receiving shadows, front faces
    TERRAIN_SHADOW_OFF = 5,         // Layer for terrain, not casting or receiving shadows, front faces
    REGULAR_SHADOW_ON = 6,          // Layer for all other objects, casting and receiving shadows, front faces 
    REGULAR_SHADOW_TWOSIDED = 7,    // Layer for grass and moons, casting and receiving shadows, front and back faces
    NO_SHADOWS = 8,                 // Layer for sparks and wall reflection meshes, no shadow anywhere shape, front faces
    /// <summary>
    /// Number of layers, not a layer itself.
    /// </summary>
    MAX,
}
