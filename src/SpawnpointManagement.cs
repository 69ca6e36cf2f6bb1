using UnityEngine;

/// <summary>
/// Start positions for the planes: the allies below the centre of the field and the axis above it,
/// as they start flying up (90) and down (270). The spread grows with the level size.
/// </summary>
public class SpawnpointManagement {
	private const int SIDE_ALLIES = 0;

	/// <summary>
	/// Indexed by level size (small, medium, large), as LevelManagement's field size.
	/// </summary>
	private static readonly float[] FIELDSIZE = { 0.45f, 0.66f, 1.0f };
	private const float SPAWNRANGE = 40f;

	/// <summary>
	/// A point within SPAWNRANGE times the size factor of the centre: x anywhere across, y at least
	/// a quarter of that range away from the middle line on the side's own half.
	/// </summary>
	public Vector2 newSpawnPoint(int side, int levelsize) {
		float range = SPAWNRANGE * FIELDSIZE[levelsize];
		float x = Random.Range(-range, range);
		float y = Random.Range(range * 0.25f, range);
		if(side == SIDE_ALLIES) {
			y = -y;
		}
		return new Vector2(x, y);
	}
}
