/*
 * Finds a route across the tile grid with an A*-style search over four-way moves on x and z.
 * FindPath picks the open node with the smallest travelled-plus-remaining cost. It then queues
 * that node's neighbours that IsValidTile accepts against WorldManager data, and records each new
 * neighbour's parent in a position map. When the picked node reaches the goal's integer x and z,
 * FinalPath walks that map back to the start. The lists and map belong to the shared instance and
 * are cleared at the start of every search.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PathNode {
	public Vector3 Position;
	public PathNode Parent;
	public float DistanceToGoal = float.MaxValue;
	public float DistanceTraveled = float.MaxValue;

	public PathNode(Vector3 position) {
		this.Position = position;
	}
}

public class Pathfinder : MonoBehaviour {
	public static Pathfinder Shared;
	public float TimeStep = 0.5f;
	private float timeSinceLastSearchStep;

	// list of nodes to search
	private List<Node> openList;
	// list of nodes we've already searched
	private List<Node> closedList;
	// caches movements we've already tried
	private Dictionary<Vector3, Vector3> paths;

	/// <summary>
	/// Search entry; costs are whole tile steps, so the cost sum compared in SelectNodeToVisit is
	/// always an integer.
	/// </summary>
	private struct Node {
		public Vector3 Position;
		public int DistanceToGoal;
		public int DistanceTraveled;
		
		public Node(Vector3 mapPosition, int distanceToGoal, int distanceTraveled) {
			Position = mapPosition;
			DistanceToGoal = distanceToGoal;
			DistanceTraveled = distanceTraveled;
		}
	}

	private void Awake() {
		if (Shared != null) {
			Destroy(this.gameObject);
			return;
		}

		Shared = this;
		openList = new List<Node>();
		closedList = new List<Node>();
		paths = new Dictionary<Vector3, Vector3>();
	}

	/// <summary>
	/// Returns the positions from initialPoint to endPoint inclusive, or null once the open list
	/// empties without reaching the goal. Each neighbour costs one step more than the node that
	/// found it.
	/// </summary>
	public List<Vector3> FindPath(Vector3 initialPoint, Vector3 endPoint) {
		openList.Clear();
		closedList.Clear();
		paths.Clear();

		var initialNode = new Node(initialPoint, GetDistance(initialPoint, endPoint), 0);
		openList.Add(initialNode);

		while (openList.Count > 0) {
			Node currentNode;
			var nodeFound = SelectNodeToVisit(out currentNode);
			if(nodeFound) {
				var currentPosition = currentNode.Position;
				var validNeighborNodes = GetNeighborNodes(currentPosition);

				foreach(var node in validNeighborNodes) {
					var neighbor = new Node(node, GetDistance(node, endPoint), currentNode.DistanceTraveled + 1);
					// A position already queued or visited keeps its first parent; membership
					// ignores y and fractional parts.
					if(!InList(openList, node) && !InList(closedList, node)) {
						openList.Add(neighbor);
						paths[node] = currentNode.Position;
					}
				}

				// The goal test runs after expansion and before the node moves to the closed list,
				// and compares truncated x and z only.
				if(((int)currentPosition.x == (int)endPoint.x) && ((int)currentPosition.z == (int)endPoint.z)) {
					return FinalPath(endPoint);
				}

				openList.Remove(currentNode);
				closedList.Add(currentNode);
			}
		}

		return null;
	}

	/// <summary>
	/// Picks the open node with the lowest travelled-plus-remaining cost; among equal costs a later
	/// node replaces the current pick only if it has travelled further, so deeper nodes win ties.
	/// Example: cost 6 with 2 travelled, then cost 6 with 4 travelled, selects the second.
	/// </summary>
	private bool SelectNodeToVisit(out Node result) {
		result = new Node();
		var nodeFound = false;

		if(openList.Count > 0) {
			var leastHeuristicValue = Mathf.Infinity;
			var heuristic = 0f;
			foreach(var currentNode in openList) {
				heuristic = Heuristic(currentNode);
				if(heuristic <= leastHeuristicValue) {
					if(heuristic < leastHeuristicValue) {
						nodeFound = true;
						result = currentNode;
						leastHeuristicValue = heuristic;
					}
					else if((int)heuristic == (int)leastHeuristicValue && currentNode.DistanceTraveled > result.DistanceTraveled) {
						nodeFound = true;
						result = currentNode;
						leastHeuristicValue = heuristic;		
					}
				}
			}
		}

		return nodeFound;
	}

	private List<Vector3> FinalPath(Vector3 endPoint) {
		var path = new List<Vector3>();
		
		var pathNode = endPoint;
		path.Insert(0, pathNode);
		
		// The start never gets a map entry, because it sits in the open or closed list whenever
		// neighbours are checked, so the walk stops there and the start ends up first.
		while(paths.ContainsKey(pathNode)) {
			pathNode = paths[pathNode];
			path.Insert(0, pathNode);
		}

		return path;
	}

	//g + h
	private static float Heuristic(Node location) {
		return location.DistanceTraveled + location.DistanceToGoal;
	}

	private IEnumerable<Vector3> GetNeighborNodes(Vector3 node) {
		var retorno = new List<Vector3>();
		var up = new Vector3(node.x, node.y, node.z + 1);
		if(IsValidTile(up))
			retorno.Add(up);

		var down = new Vector3(node.x, node.y, node.z - 1);
		if(IsValidTile(down)) 
			retorno.Add(down);

		var right = new Vector3(node.x+1, node.y, node.z);
		if(IsValidTile(right)) 
			retorno.Add(right);

		var left = new Vector3(node.x-1, node.y, node.z);
		if(IsValidTile(left)) 
			retorno.Add(left);
		
		return retorno;
	}

	/// <summary>
	/// Return false if exists a worldData with status BlockMovement
	/// </summary>
	private bool IsValidTile(Vector3 current) {
		var worldData = WorldManager.Shared.GetWorldData((int)current.x, (int)current.z);
		// Empty tiles are walkable only inside the world bounds, which keeps the search on the
		// map.
		if(worldData == null)
			return (current.x >= 0 && current.x < WorldManager.Shared.WorldWidth) && (current.z >= 0 && current.z < WorldManager.Shared.WorldHeight);
		
		if(worldData.Status == TileType.BlockMovement || worldData.Status == TileType.BlockBuilding) {
			return false;
		}
		
		return true;
	}

	/// <summary>
	/// Manhattan distance on x and z, each axis truncated to int: (0,0,0) to (3,0,-4.5) gives 3 + 4
	/// = 7.
	/// </summary>
	public int GetDistance(Vector3 pointA, Vector3 pointB) {
		var x = (int)Mathf.Abs(pointA.x - pointB.x);
		var y = (int)Mathf.Abs(pointA.z - pointB.z);
		return x + y;
	}

	private bool InList(List<Node> list, Vector3 point) {
		foreach(var i in list) {
			if(((int)i.Position.x == (int)point.x) && ((int)i.Position.z == (int)point.z)) {
				return true;
			}
		}
		
		return false;
	}
}
