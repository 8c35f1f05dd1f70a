/*
 * Keeps the player's progress in one serializable PlayerData object and writes it with
 * BinaryFormatter to gameSave.dat under Application.persistentDataPath. While playing, game
 * systems report changes through the Create, Remove and Set methods. SaveGame then refreshes
 * position, popularity, building progress and audio flags from live managers before overwriting
 * the file; the Update timer, the app pausing or ExitGame triggers it. LoadGame reads the file
 * into a separate object and pushes its values into the managers, and those load steps re-record
 * what they restore into the live Data, so the next save reflects the restored world. LoadFinished
 * is set when loading ends, with or without a file.
 */
using System;
using System.IO;
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;

[Serializable]
public class PlayerData
{
	//Aquí estão as posições de onde serão spawnados os edifícios
	public Dictionary<int, ActiveBuilding> ActiveBuildings;
	/// <summary>
	/// Remaining amounts of each tree and stone, keyed by the pool item's UniqueID;
	/// LoadRawResources looks items up by these keys.
	/// </summary>
	public Dictionary<int, int> TreesRawResourceAmount;
	public Dictionary<int, int> StonesRawResourceAmount;

	public Vector3Serializer PlayerPosition;
	/// <summary>
	/// Sized 3 here; the loaders and CreateResourcesData use exactly three entries.
	/// </summary>
	public int[] Resources;
	/// <summary>
	/// TradingGoods and Materials start with 5 entries, matching the 5 slots LoadResources reads.
	/// </summary>
	public int[] TradingGoods;
	public int[] Materials;
	public float Popularity;
	public int CurrentTutorial;
	public bool ShowTutorial;
	public bool PlayMusic;
	public bool PlayAudios;

	public PlayerData() {
		this.ActiveBuildings = new Dictionary<int, ActiveBuilding>();
		this.TreesRawResourceAmount = new Dictionary<int, int>();
		this.StonesRawResourceAmount = new Dictionary<int, int>();
		this.Resources = new int[3];
		this.TradingGoods = new int[5];
		this.Materials = new int[5];
	}

	/// <summary>
	/// Null and already-present IDs are ignored, so the first record for an ID stays until
	/// RemoveActiveBuilding drops it.
	/// </summary>
	public void AddActiveBuildings(ActiveBuilding activeBuilding) {
		if(activeBuilding == null)
			return;

		if(this.ActiveBuildings.ContainsKey(activeBuilding.ID))
			return;

		this.ActiveBuildings.Add(activeBuilding.ID, activeBuilding);
	}

	/// <summary>
	/// Unknown IDs are ignored.
	/// </summary>
	public void SetWorkersAtWorkplace(int buildingID, int amount) {
		if(this.ActiveBuildings.ContainsKey(buildingID)) {
			this.ActiveBuildings[buildingID].CurrentWorkers = amount;
		}
	}

	public ActiveBuilding GetActiveBuilding(int buildingID) {
		if(this.ActiveBuildings != null && this.ActiveBuildings.ContainsKey(buildingID))
			return this.ActiveBuildings[buildingID];

		return null;
	}

	public bool RemoveActiveBuilding(int buildingID) {
		if(this.ActiveBuildings != null && this.ActiveBuildings.ContainsKey(buildingID)) {
			this.ActiveBuildings.Remove(buildingID);
			return true;
		}

		return false;
	}

	/// <summary>
	/// Sets the raw resource amount on a dictionary with the uniqueID as key.
	/// </summary>
	public void SetRawResourceAmount(Resource resource) {
		// Green resources go to the tree map, every other type to the stone map; an existing key
		// is overwritten with the current amount.
		var resources = resource.ResourceType == ResourceType.Green ? TreesRawResourceAmount : StonesRawResourceAmount;
		var uniqueID = resource.PoolItem.UniqueID;

		if(resources.ContainsKey(uniqueID)) {
			resources[uniqueID] = resource.GetCurrentAmount();
			return;
		}

		resources.Add(uniqueID, resource.GetCurrentAmount());
	}
}

[Serializable]
public class ActiveBuilding {
	public int ID;
	public string BuildingName;
	//Aquí estão as posições onde serão spawnados os edifícios
	public Vector3Serializer BuildingPosition;
	public int WorkersSetAmount;
	public int CurrentWorkers;
	/// <summary>
	/// One stamina value per worker counted when the building was recorded.
	/// </summary>
	public int[] WorkersStamina;
	public int ExtratorResourceIndex;
	public int ResidenceLevel;
	public float ResideceDebts;
	public float Progress;

	public ActiveBuilding(int id, string name, Vector3 buildingPosition) {
		this.ID = id;
		this.BuildingName = name;
		this.BuildingPosition = new Vector3Serializer(buildingPosition);
	}
}

[Serializable]
public class Vector3Serializer {
	public float x;
	public float y;
	public float z;
	
	public Vector3Serializer(Vector3 vector3) {
		this.Fill(vector3);
	}

	public Vector3 ToVector {
		get { return new Vector3(x, y, z); }
		set { this.Fill(value); }
	}

	public void Fill(Vector3 v3) {
		this.x= v3.x;
		this.y= v3.y;
		this.z= v3.z;
	}
}

public class PlayerDataManager : MonoBehaviour {
	public UnityEngine.UI.Button LoadGameButton;
	public static PlayerDataManager Shared;

	public PlayerData Data;
	public float SaveGameTime = 10f;
	public bool LoadFinished;

	/// <summary>
	/// Joined with persistentDataPath and the platform separator in every file operation below.
	/// </summary>
	private string _fileName = "gameSave.dat";
	/// <summary>
	/// Filled by LoadBuildings and read by LoadWorkers to pair each saved record with the building
	/// spawned for it.
	/// </summary>
	private Dictionary<ActiveBuilding, Building> _buildingsLoaded;
	private float _elapsedTime;
	private bool _isSaving;
	
	private void Awake() {
		if (Shared != null) {
			Destroy(this.gameObject);
			return;
		}
		
		Shared = this;
		// Set before SaveGame or LoadGame can build a BinaryFormatter.
		Environment.SetEnvironmentVariable("MONO_REFLECTION_SERIALIZER", "yes");
		Data = new PlayerData();
	}

	private void Start() {
		// The load button is usable only when a save file exists.
		LoadGameButton.interactable = File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + _fileName);
	}

	public void Update() {
		// Autosave is skipped while the game isn't Running or a save is in progress, and the timer
		// only advances when it isn't skipped. With SaveGameTime 10 the file is rewritten about
		// every 10 seconds of scaled game time.
		if(GameManager.CurrentGameCondition != GameCondition.Running ||
		   _isSaving)
			return;
		
		_elapsedTime += Time.deltaTime;
		if(_elapsedTime >= this.SaveGameTime) {
			_elapsedTime = 0;
			SaveGame();
		}
	}
	
	/// <summary>
	/// Saves on entering pause only, after stopping this object's coroutines.
	/// </summary>
	private void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus) {
			StopAllCoroutines();
			SaveGame();
		}
	}

	public void OverrideData() {
		if(File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + _fileName)) {
			File.Delete(Application.persistentDataPath + Path.DirectorySeparatorChar + _fileName);
		}
	}

	public bool DataExist() {		
		return File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + _fileName); 
	}

	/// <summary>
	/// timeScale is restored to 1 before the first scene in the build is loaded.
	/// </summary>
	public void ExitGame() {
		StopAllCoroutines();
		SaveGame();
		Time.timeScale = 1;
		Application.LoadLevel(0);
	}

	/// <summary>
	/// Runs synchronously; File.Create truncates any previous save, and _isSaving holds off Update
	/// during the write.
	/// </summary>
	public void SaveGame() {
		_isSaving = true;
		Data.PlayerPosition = new Vector3Serializer(Player.Shared.transform.position);
		Data.Popularity = PopularityManager.Shared.PopularityLevel;
		UpdateProductionAndConsumationLevel();
		Data.PlayMusic = SoundEffectsManager.Shared.PlayMusic;
		Data.PlayAudios = SoundEffectsManager.Shared.PlayAudioEffects;
		
		var bf = new BinaryFormatter();
		var file = File.Create (Application.persistentDataPath + Path.DirectorySeparatorChar + _fileName);
		bf.Serialize(file, Data);
		file.Close ();

		_isSaving = false;
	}
	
	public void CreateBuildingData(Building building) {
		if(building == null) {
			return;
		}

		Debug.Log(building.UniqueID);
		Debug.Log(building.PoolItem.MyPool.name);
		Debug.Log(building.transform.position);

		var activeBuilding = new ActiveBuilding(building.UniqueID, building.PoolItem.MyPool.name, building.transform.position);
		var workplace = building.GetComponent<Workplace>();
		if(workplace != null) {
			activeBuilding.WorkersSetAmount = workplace.MaxWorkers;
			activeBuilding.CurrentWorkers = workplace.WorkersCount;
			activeBuilding.Progress = workplace.ProductionProgress;
			
			// The array is sized from WorkersCount, while stamina comes from the CurrentWorkers
			// list; the bound check leaves a slot at 0 when the list is shorter. Example:
			// WorkersCount 3 with two listed workers fills slots 0 and 1 and leaves slot 2 at 0.
			activeBuilding.WorkersStamina = new int[activeBuilding.CurrentWorkers];
			for(var i = 0; i < activeBuilding.CurrentWorkers; i++) {
				if(i < activeBuilding.WorkersStamina.Length && i < workplace.CurrentWorkers.Count)
					activeBuilding.WorkersStamina[i] = workplace.CurrentWorkers[i].Stamina;
			}
			
			var ex = workplace.GetComponent<Extractor>();
			if(ex != null) {
				activeBuilding.ExtratorResourceIndex = ex.CurrentResourceIndex;
			}
		}
		
		// Ignored if this UniqueID is already recorded, so calling this again does not refresh an
		// existing entry.
		Data.AddActiveBuildings(activeBuilding);
	}

	public void RemoveBuildingData(Building building) {
		Data.RemoveActiveBuilding(building.UniqueID);
	}

	/// <summary>
	/// Copies progress for workshops, and progress, level and debt for residences, only into
	/// buildings already recorded in Data.
	/// </summary>
	public void UpdateProductionAndConsumationLevel() {
		var buildings = StructuresManager.Shared.GetBuildingList();
		if(buildings != null && buildings.Count > 0) {
			for(var i = 0; i < buildings.Count; i++) {
				if(buildings[i].Type == BuildingType.Workshop) {
					var workplace = buildings[i].transform.GetComponent<Workplace>();
					if(workplace != null && Data.ActiveBuildings.ContainsKey(buildings[i].UniqueID)) {
						Data.ActiveBuildings[buildings[i].UniqueID].Progress = workplace.ProductionProgress;
					}
				}
				else if(buildings[i].Type == BuildingType.Residence) {
					var residence = buildings[i].transform.GetComponent<Residence>();
					if(residence != null && Data.ActiveBuildings.ContainsKey(buildings[i].UniqueID)) {
						Data.ActiveBuildings[buildings[i].UniqueID].Progress = residence.Progress;
						Data.ActiveBuildings[buildings[i].UniqueID].ResidenceLevel = residence.Level;
						Data.ActiveBuildings[buildings[i].UniqueID].ResideceDebts = residence.Consumer.TotalOfDebt;
					}
				}
			}
		}
	}
	
	/// <summary>
	/// Copies only the first three entries; popularity is captured at the same time.
	/// </summary>
	public void CreateResourcesData(int[] currentResources) {
		Data.Popularity = PopularityManager.Shared.PopularityLevel;
		Data.Resources = new int[3];
		Array.Copy(currentResources, Data.Resources, 3);
	}
	
	/// <summary>
	/// Data gets its own copy, so later changes to the manager's array don't reach it until this is
	/// called again.
	/// </summary>
	public void CreateMaterialData(int[] materials) {
		Data.Materials = new int[materials.Length];
		Array.Copy(materials, Data.Materials, materials.Length);
	}

	public void CreateGoodsData(int[] goods) {
		Data.TradingGoods = new int[goods.Length];
		Array.Copy(goods, Data.TradingGoods, goods.Length);
	}
		
	public void LoadGame() {
		if(File.Exists(Application.persistentDataPath + Path.DirectorySeparatorChar + _fileName)) {
			var bf = new BinaryFormatter();
			var file = File.Open (Application.persistentDataPath + Path.DirectorySeparatorChar + _fileName, FileMode.Open);
			PlayerData loadData;
			// If the file cannot be deserialized, the current resources are recorded as they stand
			// and loading ends there; the finally closes the file on both paths.
			try {
				loadData = (PlayerData)bf.Deserialize(file);
			} catch(SerializationException) {
				// A save that can't be read leaves the village as a new game starts it.
				CreateResourcesData(ResourcesManager.Shared.CurrentResources);
				LoadFinished = true;
				return;
			} finally {
				file.Close();
			}

			// Order matters: raw resources and resource counts are restored before buildings
			// spawn, and LoadPopularityData runs last so the bar and labels show the restored
			// values.
			LoadRawResources(loadData);
			LoadTutorialData(loadData);
			LoadAudioData(loadData);
			LoadResources(loadData);
			LoadPlayerPosition(loadData);
			LoadBuildings(loadData);
			LoadPopularityData();
		}

		LoadFinished = true;
	}

	private static void LoadTutorialData(PlayerData data) {
		TutorialSystem.Shared.SetTutorial(data.ShowTutorial);
		// Saved tutorial progress is resumed only when SetTutorial leaves tutorials on; the
		// opening window is suppressed for a resumed game.
		if(TutorialSystem.Shared.ShowTutorial) {
			TutorialSystem.Shared.ShowInitialTutorialWindow = false;
			TutorialSystem.Shared.CurrentTutorial = data.CurrentTutorial;
			TutorialSystem.Shared.ResumeTutorial();
		}
	}

	private static void LoadPopularityData() {
		PopularityManager.Shared.UpdateBarLevel();
		// Refreshes the labels for resource types 0 to 2, the three entries in CurrentResources.
		for(var i = 0; i < 3; i++) {
			ResourcesManager.Shared.UpdateResourceLabel((ResourceType)i);
		}
	}
	
	private void LoadPlayerPosition(PlayerData data) {
		if(data.PlayerPosition != null) {
			Player.Shared.transform.position = data.PlayerPosition.ToVector;
		}
	}
	
	private void LoadBuildings(PlayerData data) {
		// Each saved building is spawned from the pool named by BuildingName at its saved
		// position, given its workplace or residence state, then recorded again through
		// CreateBuildingData under the spawned building's UniqueID.
		if(data.ActiveBuildings.Count > 0) {
			_buildingsLoaded = new Dictionary<ActiveBuilding, Building>();
			foreach(var a in data.ActiveBuildings) {
				var activeBuilding = a.Value;
				var building = PoolOfBuildings.GetPoolOfBuilding(activeBuilding.BuildingName).Spawn(activeBuilding.BuildingPosition.ToVector).GetComponent<Building>();
				if(building == null)
					return;

				var workplace = building.GetComponent<Workplace>();
				if(workplace != null) {
					workplace.MaxWorkers = activeBuilding.WorkersSetAmount;
					workplace.SetProductionValue(activeBuilding.Progress);
					var extractor = workplace.GetComponent<Extractor>();
					if(extractor != null) {
						extractor.LoadExtractorData(activeBuilding.ExtratorResourceIndex);
					}
				}
				else {
					var residence = building.GetComponent<Residence>();
					if(residence != null) {
						residence.Progress = activeBuilding.Progress;
						residence.ForceUpgrade(activeBuilding.ResidenceLevel);
						residence.Consumer.SetTotalOfDebt(activeBuilding.ResideceDebts);
					}
				}

				_buildingsLoaded.Add(activeBuilding, building);
				Shared.CreateBuildingData(building);
			}
		}

		// Workers are added only after the buildings are spawned, one ForceAddWorker call per
		// saved CurrentWorkers.
		LoadWorkers();
	}

	private static void LoadAudioData(PlayerData data) {
		SoundEffectsManager.Shared.SetAudioStatus(data.PlayAudios);
		SoundEffectsManager.Shared.SetMusicStatus(data.PlayMusic);
	}

	private void LoadWorkers() {
		if(_buildingsLoaded != null && _buildingsLoaded.Count > 0) {
			foreach(var a in _buildingsLoaded) {
				var workplace = a.Value.GetComponent<Workplace>();
				if(workplace != null) {
					for(var i = 0; i < a.Key.CurrentWorkers; i++) {
						WorkerManager.Shared.ForceAddWorker(workplace);
					}
				}
			}
		}
	}

	/// <summary>
	/// Looks up each saved tree or stone by its ID in the world pools and restores its remaining
	/// amount.
	/// </summary>
	private void LoadRawResources(PlayerData data) {
		if(data.TreesRawResourceAmount.Count > 0) {
			foreach(var t in data.TreesRawResourceAmount) {
				var resource = WorldManager.Shared.Trees.GetItemById(t.Key).GetComponent<Resource>();
				if(resource != null) {
					resource.SetCurrentAmount(t.Value);
				}
			}
		}
		
		if(data.StonesRawResourceAmount.Count > 0) {
			foreach(var s in data.StonesRawResourceAmount) {
				var resource = WorldManager.Shared.Stones.GetItemById(s.Key).GetComponent<Resource>();
				if(resource != null) {
					resource.SetCurrentAmount(s.Value);
				}
			}
		}
	}

	private void LoadResources(PlayerData data) {
		for(var i = 0; i < 3; i++) {
			ResourcesManager.Shared.CurrentResources[i] = data.Resources[i];
		}

		// Materials and goods are read for 5 slots; a saved 0 leaves the manager's current value
		// in place.
		for(var i = 0; i < 5; i++) {
			if(data.Materials != null && data.Materials[i] != 0)
				ResourcesManager.Shared.CurrentRawMaterial[i] = data.Materials[i];
			
			if(data.TradingGoods != null && data.TradingGoods[i] != 0)
				ResourcesManager.Shared.CurrentGoods[i] = data.TradingGoods[i];
		}

		PopularityManager.Shared.PopularityLevel = data.Popularity;
		// The restored counts are copied into Data so the next save carries them.
		CreateResourcesData(ResourcesManager.Shared.CurrentResources);
		CreateMaterialData(ResourcesManager.Shared.CurrentRawMaterial);
		CreateGoodsData(ResourcesManager.Shared.CurrentGoods);
	}
}
