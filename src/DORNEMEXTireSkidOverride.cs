/*
 * Holds optional inspector-assigned materials for skid marks, smoke, grass and dirt clouds, and
 * chunk particles. Each Has method reports whether its slot is assigned, and the matching Get
 * returns it, or null when unassigned. The residual dirt cloud getter alone looks further,
 * preferring an entry for the current skybox.
 */
using UnityEngine;

public class DORNEMEXTireSkidOverride : MonoBehaviour {

	[Header("Tire Skid Override Materials")]

	[SerializeField] private Material m_road;
	[SerializeField] private Material m_grass;
	[SerializeField] private Material m_dirt;

	[Header("Smoke and Particle Override Materials")]
	[SerializeField] private Material m_big_smoke;
	[SerializeField] private Material m_big_grass_dirtcloud;
	[SerializeField] private Material m_big_grass_dirtcloud_residual;
	[SerializeField] private Material m_big_dirt_dirtcloud_residual;

	[Header("Grass and Dirt Chunk Particle Override Materials")]
	[SerializeField] private Material m_dirt_chunk;
	[SerializeField] private Material m_grass_chunk;
	[SerializeField] private Material m_dirt_front_chunk;
	[SerializeField] private Material m_dirt_front_cloud_chunk;


	[SerializeField]
	Material [] m_big_dirt_dirtcloud_residual_per_skybox = new Material[10];

	
	// get overrides --

	public bool HasRoadOverride() { return m_road != null; }
	public Material GetRoadOverride() { return m_road; }

	public bool HasGrassOverride() { return m_grass != null; }
	public Material GetGrassOverride() { return m_grass; }

	public bool HasDirtOverride() { return m_dirt != null; }
	public Material GetDirtOverride() { return m_dirt; }

	public bool HasBigSmokeParticleOverride() { return m_big_smoke != null; }
	public Material GetBigSmokeParticleOverride() { return m_big_smoke; }

	public bool HasBigGrassDirtCloudParticleOverride() { return m_big_grass_dirtcloud != null; }
	public Material GetBigGrassDirtCloudParticleOverride() { return m_big_grass_dirtcloud; }

	public bool HasBigGrassDirtCloudResidualParticleOverride() { return m_big_grass_dirtcloud_residual != null; }
	public Material GetBigGrassDirtCloudResidualParticleOverride() { return m_big_grass_dirtcloud_residual; }

	/// <summary>
	/// Checks only the single fallback field, so callers that test this first reach the per-skybox
	/// entries only when that field is assigned.
	/// </summary>
	public bool HasBigDirtCloudResidualParticleOverride() { return m_big_dirt_dirtcloud_residual != null; }
	public Material GetBigDirtCloudResidualParticleOverride() {
		
		int skybox_idx = DORNEMEXPhysicsPrefabWarehouse.GetGlobal().GetSkyboxIdx();
		// For example, index 3 with entry 3 assigned returns that entry; an index of -1, 10 or
		// more, or an empty entry returns the fallback.
		if ( skybox_idx >= 0 && skybox_idx < m_big_dirt_dirtcloud_residual_per_skybox.Length && m_big_dirt_dirtcloud_residual_per_skybox[skybox_idx] != null )
			return m_big_dirt_dirtcloud_residual_per_skybox[ skybox_idx ];

		return m_big_dirt_dirtcloud_residual;
	}

	public bool HasDirtChunkParticleOverride() { return m_dirt_chunk != null; }
	public Material GetDirtChunkParticleOverride() { return m_dirt_chunk; }

	public bool HasGrassChunkParticleOverride() { return m_grass_chunk != null; }
	public Material GetGrassChunkParticleOverride() { return m_grass_chunk; }

	public bool HasDirtFrontChunkParticleOverride() { return m_dirt_front_chunk != null; }
	public Material GetDirtFrontChunkParticleOverride() { return m_dirt_front_chunk; }

	public bool HasDirtFrontCloudChunkParticleOverride() { return m_dirt_front_cloud_chunk != null; }
	public Material GetDirtFrontCloudChunkParticleOverride() { return m_dirt_front_cloud_chunk; }
	
}
