/*
 * Answers terrain height queries by casting a ray straight down against the Terrain layer. The
 * constructor caches every MeshCollider on that layer together with a surface type taken from its
 * physics material's name. When a query sets the surface flag, the hit collider is matched against
 * that cache by instance ID to report its surface type.
 */
using UnityEngine;
using PhysType;
using NHostData;
using CalmeNo;
using System.Collections.Generic;
using DORNEMEX;

public class DORNEMEXTerrainProvider:NHostData.ITerrainProvider {

	public class MeshColliderInfo
	{
		MeshCollider m_mc;
		SurfaceType m_st;

		public MeshColliderInfo(MeshCollider mc)
		{
			m_mc=mc;
			// The surface type is worked out once, at construction; later changes to the material
			// are not picked up.
			m_st=get_surface_type_from_material(mc.material);
		}

		/// <summary>
		/// Checks name prefixes in a fixed order, and any name that matches none of them counts as
		/// asphalt. The command-line pave option overrides everything and returns asphalt.
		/// </summary>
		public static SurfaceType get_surface_type_from_material(PhysicMaterial m)
		{
			if (PlatformProxy.isInstantiated && PlatformProxy.platformFeatures.GetCommandLineParams().ShouldPaveTheWorld())
			{
				return SurfaceType.TERRAIN_ASPHALT;
			}

			if(m.name.StartsWith("Grass")) {
				return SurfaceType.TERRAIN_PENALTY_GRASS;
			}

			if(m.name.StartsWith("Berm")) {
				return SurfaceType.TERRAIN_PENALTY_BERM;
			}

			if(m.name.StartsWith("Sand")) {
				return SurfaceType.TERRAIN_PENALTY_SAND;
			}

			if(m.name.StartsWith("Apron")) {
				return SurfaceType.TERRAIN_APRON;
			}

			if(m.name.StartsWith("DirtTrack")) {
				return SurfaceType.TERRAIN_TRACK_DIRT;
			}

			//	Default to asphalt.
			return SurfaceType.TERRAIN_ASPHALT;
		}

		public MeshCollider GetMC()
		{
			return m_mc;
		}

		public SurfaceType GetSurfaceType()
		{
			return m_st;
		}
	}

	public DORNEMEXTerrainProvider()
	{
		int terrain_layer_index=LayerMask.NameToLayer("Terrain");
		m_terrain_layer_mask=1<<terrain_layer_index;

		m_mci=new List<MeshColliderInfo>(MAX_MESH_COLLIDERS);

		// Only colliders that exist now are cached; any added later will have no surface type.
		var mc_list=Object.FindObjectsOfType<MeshCollider>();

		for(int i=0;i<mc_list.Length;i++)
		{
			if(mc_list[i].gameObject.layer!=terrain_layer_index) { continue; }
			m_mci.Add(new MeshColliderInfo(mc_list[i]));
		}
	}

	private MeshColliderInfo find_collider_info(MeshCollider mc)
	{
		for(int i=0;i<m_mci.Count;i++)
		{
			// Linear match on instance ID, returning null if the collider is not cached.
			if(m_mci[i].GetMC().GetInstanceID()==mc.GetInstanceID())
			{
				return m_mci[i];
			}
		}

		return null;
	}

	static int get_invalid_cookie() { return INVALID_COOKIE; }

	bool perform_query(out TerrainHeightResult result,TerrainHeightQuery query)
	{
		bool res=false;

		result=new TerrainHeightResult();

		//	This is a temporary solution until we decided where to start this physics ray test...
		//	The sphere collision doesn't call the Terrain Provider to cast a ray, instead it calls SphereIntersection.
		float	surface_estimate=100.0f;					//	We realize were above 0,0 , but the point we pass in may not be a meter above that.
		float	fudge=200.0f;

		// The ray starts at y=100 and reaches 200 down, so only surfaces between y=100 and y=-100
		// are found.
		Ray r=new Ray(new Vector3(query.x,
			surface_estimate,
			query.z),
			Vector3.down);

		RaycastHit hit;
		if(Physics.Raycast(r,
			out hit,
			fudge,
			m_terrain_layer_mask))
		{
			result.new_cookie=INVALID_COOKIE;			//	Lets not worry about cookies yet.
			result.height=hit.point.y;
			result.normal=new Point3D(hit.normal);
			// Stays ST_INVALID unless the surface flag is set and the hit collider is cached.
			result.surface_type=(int)SurfaceType.ST_INVALID;


			bool want_terrain_data=(query.flags&TERRAIN_QUERY_SURFACE_FLAG)!=0;
			if(want_terrain_data)
			{
				MeshCollider mc=hit.collider as MeshCollider;
				if(mc!=null)
				{
					MeshColliderInfo info=find_collider_info(mc);
					if(info!=null)
					{
						result.surface_type=(int)info.GetSurfaceType();
					}
				}
			}

			res=true;
		}

		return res;
	}

	public bool DebugQuery(out Vector3 n,out float height,float x,float z,bool __obsolete)
	{
		// On a miss, these zero values are returned along with false.
		n=Vector3.zero;
		height=0.0f;

		var tq=new TerrainHeightQuery();
		// 10 AND 4 is 0, so these queries leave the surface type at ST_INVALID.
		tq.flags=TERRAIN_QUERY_FLAGS;
		tq.x=x;
		tq.z=z;
		tq.cur_cookie=get_invalid_cookie();
		TerrainHeightResult r;
		bool ok=perform_query(out r,tq);
		if(ok)
		{
			n=r.normal.Convert();

			height=r.height;
		}

		return ok;
	}



	//	ITerrainProvider interface
	bool ITerrainProvider.PerformQuery(out TerrainHeightResult result,TerrainHeightQuery query)
	{
		return perform_query(out result,query);
	}

	int ITerrainProvider.GetInvalidCookie()
	{
		return get_invalid_cookie();
	}

	bool ITerrainProvider.PerformSphereIntersection(out TerrainSphereResult result,TerrainSphereQuery query)
	{
		// Always returns false with a default result.
		DORNEMEXDebug.Assert(false);		//	Not implemented
		result=new TerrainSphereResult();
		return false;
	}

	//	not a part of ITerrainProvider
	public SurfaceType GetSurfaceTypeForCollider(MeshCollider mc)
	{
		var mci=find_collider_info(mc);
		if(mci!=null)
		{
			return mci.GetSurfaceType();
		}
		else
		{
			return SurfaceType.ST_INVALID;
		}
	}

//	private:
	int m_terrain_layer_mask;
	List<MeshColliderInfo> m_mci;

	const int INVALID_COOKIE				=	-1;
	const int TERRAIN_QUERY_FLAGS			=	10;
	const int TERRAIN_QUERY_SURFACE_FLAG	=	4;

	const int MAX_MESH_COLLIDERS			=	64;			//	I think there are about 16 right now.
}
