/*
 * Physics layers of the game.
 */
public static class LayerManager
{
	public const int SCENE_COLLISIONS_LAYER = 8;					//!< Layer of the court's collision boxes (net, walls)
	public static readonly int sceneCollisions = 1 << SCENE_COLLISIONS_LAYER;
}
