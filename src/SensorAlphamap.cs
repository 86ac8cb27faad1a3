/*
 * Reports how much of terrain texture layer inputTerrainTextureIndex lies under the sensor each
 * physics step, as output from 0 to 65534. It uses the same position-to-alphamap mapping as
 * GameWorldLuna.getLayer.
 */
using UnityEngine;

/// <summary>
/// Sensor alphamap.
/// 
/// read alphamap but looks like a direction eyeball
/// 
/// </summary>
public class SensorAlphamap : Sensor {

	public Terrain inputTerrain;
	public int inputTerrainTextureIndex;
	public float inputTerrainSize;

	// vars
	public int x;
	public int y;
	public float a;
	public float b;


	public float fx;
	public float fz;

	public int probexs;
	public int probeys;

	void FixedUpdate () {

		probexs = inputTerrain.terrainData.alphamapWidth;
		probeys = inputTerrain.terrainData.alphamapHeight;


		fx = transform.position.x;
		fz = transform.position.z;
		fx -= inputTerrain.transform.position.x;
		fx /= inputTerrain.terrainData.size.x;
		fz -= inputTerrain.transform.position.z;
		fz /= inputTerrain.terrainData.size.z;
		fx = Mathf.Clamp01(fx);
		fz = Mathf.Clamp01(fz);
		x = (int)(fx*(probexs-1));
		y = (int)(fz*(probeys-1));

		float[,,] d = inputTerrain.terrainData.GetAlphamaps (x,y,1,1);
		a = d[0,0,0];
		// b reads layer 1 only when the terrain has a second layer, and is 0 otherwise.
		b = d.GetLength(2) > 1 ? d[0,0,1] : 0;
	
		output = (ushort)(65534f*d[0,0,inputTerrainTextureIndex]);

	}
}
