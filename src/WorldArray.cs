/*
 * Serializable row of 200 WorldData slots, allocated up front.
 */
using UnityEngine;

[System.Serializable]
public class WorldArray {

	public WorldData[] Row = new WorldData[200];

}
