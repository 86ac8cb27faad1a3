/*
 * Returns the weight of terrain texture layer l under a transform. Its x and z are scaled to 0..1
 * across the terrain, clamped so off-terrain points read the edge, and mapped to one alphamap
 * cell.
 */
using UnityEngine;

public class GameWorldLuna : MonoBehaviour {

	public Terrain terrain;

	public float getLayer(Transform t, int l)
	{
		float xs = terrain.terrainData.alphamapWidth;
		float zs = terrain.terrainData.alphamapHeight;
		float fx = t.position.x;
		float fz = t.position.z; 
		fx -= terrain.transform.position.x;
		fx /= terrain.terrainData.size.x;
		fz -= terrain.transform.position.z;
		fz /= terrain.terrainData.size.z;
		fx = Mathf.Clamp01(fx);
		fz = Mathf.Clamp01(fz);
		int x = (int)(fx*(xs-1));
		int z = (int)(fz*(zs-1));

		float[,,] d = terrain.terrainData.GetAlphamaps (x,z,1,1);

		return d[0,0,l];
	}

}
