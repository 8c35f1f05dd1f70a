/*
 * Holds the tile grid of WorldData entries and scatters trees and stones over it. The grid is an
 * array of WorldWidth rows indexed [x].Row[z]; an empty slot means a free tile, and SetupWorldData
 * must run before any lookup. SpawnEnviroments clears previous items, then tries random even
 * positions for each tree and stone. It keeps a position only if IsValidPosition finds the tile
 * unblocked and clear of earlier items.
 */
using UnityEngine;
using System.Collections.Generic;

public class WorldManager : MonoBehaviour {
	public static WorldManager Shared;
	
	public Pool Trees;
	public Pool Stones;
	public WorldArray[] WorldData;
	public int WorldWidth = 200;
	public int WorldHeight = 200;
	private List<PoolItem> _enviroments;

	private void Awake() {
		if (Shared != null) {
			Destroy(this.gameObject);
			return;
		}

		Shared = this;
		Application.targetFrameRate = 30;
	}

	public void SetupWorldData() {
		Debug.Log("Setuping World Data");

		WorldData = new WorldArray[WorldWidth];
		for(var i = 0; i < WorldData.Length; i++)
			WorldData[i] = new WorldArray();
	}
	
	/// <summary>
	/// Returns null for out-of-range coordinates as well as empty tiles, so callers cannot tell the
	/// two apart.
	/// </summary>
	public WorldData GetWorldData(int x, int y) {
		if(x < 0 || y < 0 || x >= WorldData.Length || y >= WorldData[x].Row.Length || WorldData[x].Row[y] == null) 
			return null;

		return WorldData[x].Row[y];
	}

	public void SetWorldData(int x, int y, TileType state) {
		// Setting Nothing empties the slot instead of storing a Nothing entry.
		if(state == TileType.Nothing) {
			WorldData[x].Row[y] = null;
			return;
		}

		var worldData = GetWorldData(x,y);
		if(worldData == null) {
			WorldData[x].Row[y] = new WorldData(x, y, state);
			return;
		}

		worldData.Status = state;
	}

	public void RemoveWorldDataStatus(int x, int y) {
		var worldData = GetWorldData(x,y);
		if(worldData == null)
			return;

		worldData.Status = TileType.Nothing;
		WorldData[x].Row[y] = null;
	}

	public static WorldData GetTouchedTile(RaycastHit hit) {
		// Rounds to the nearest tile: a hit at x 3.6, z 7.2 maps to (4, 7).
		var x = Mathf.RoundToInt(hit.point.x);
		var y = Mathf.RoundToInt(hit.point.z);
		return Shared.GetWorldData(x,y);
	}
	
	public void SpawnEnviroments() {
		DespawnEnviroments();

		if(_enviroments == null)
			_enviroments = new List<PoolItem>();

		//Spawn Trees
		var rand = Random.Range(170, 280);
		// Tree count is 170 to 279 and stone count 60 to 99, since Random.Range excludes its
		// integer maximum.
		for(var i = 0; i < rand; i++) {
			int x;
			int y = 0;
			//Attempt x number of times
			for(int a = 0; a < 250; a++) {
				//get even x,y
				do {
					// Coordinates are even values from 2 to 198; after 250 failed tries the tree
					// is skipped, and a stone after 100.
					x = 2 * Random.Range(1, 100);
				}while(x % 2 != 0);
				do {
					y = 2 * Random.Range(1, 100);
				}while(y % 2 != 0);

				Vector3 pos = new Vector3(x, 0, y);
				if(IsValidPosition(pos)) {
					_enviroments.Add(Trees.Spawn(pos));
					break;
				}
			}
		}

		//Spawn Stones
		rand = Random.Range(60, 100);
		for(var i = 0; i < rand; i++) {
			int x;
			int y = 0;
			
			//Attempt x number of times
			for(int a = 0; a < 100; a++) {
				//get even x,y
				do {
					x = 2 * Random.Range(1, 100);
				}while(x % 2 != 0);
				do {
					y = 2 * Random.Range(1, 100);
				}while(y % 2 != 0);
				
				Vector3 pos = new Vector3(x, 0, y);
				if(IsValidPosition(pos)) {
					_enviroments.Add(Stones.Spawn(pos));
					break;
				}
			}
		}
	}

	private bool IsValidPosition(Vector3 position) {
		//is in a road?
		if(_enviroments == null)
			return true;

		var data = GetWorldData((int)position.x, (int)position.z);
		if(data != null) {
			if(data.Status == TileType.BlockMovement ||
			   data.Status == TileType.BlockBuilding) {
				return false;
			}
		} 

		//is in a building/enviroment
		foreach(var item in _enviroments) {
			// Rejects any position with x and z both strictly within 4 units of an earlier item:
			// with an item at (10, 0, 10), (12, 0, 8) is rejected and (14, 0, 10) is allowed.
			if(position.x > item.transform.position.x - 4 &&
			   position.x <= item.transform.position.x ||
			   position.x < item.transform.position.x + 4 &&
			   position.x >= item.transform.position.x ) {
				if(position.z > item.transform.position.z -4 &&
				   position.z <= item.transform.position.z ||
				   position.z < item.transform.position.z +4 && 
				   position.z >= item.transform.position.z ) {
					return false;		
				}
			}
		}

		return true;
	}

	public void DespawnEnviroments() {
		if(_enviroments == null)
			return;

		for(var i = 0; i < _enviroments.Count; i++) {
			if(_enviroments[i] != null) {
				_enviroments[i].Despawn();
			}
		}

		_enviroments.Clear();
	}
}
