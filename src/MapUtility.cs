/*
 * Converts map editor data into protobuf messages and files, and reads them back. Cells from the
 * editor's GridContainer are cut into 5×5 chunks. Each cell's seven layer slots become
 * MapElementData, which is then turned into PBMapGrid records filtered by export type, and the
 * result is written as one .map file per map. Quest status files, road manifests and a navigation
 * point list follow parallel paths. SavePBToFile and LoadPBFromFile do the file writing and
 * reading for maps, quest status and roads, and both choose XML or protobuf binary from the same
 * GameDefines flag, so a file reads back only under the setting it was written with.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using SelbeRix.Config;
using ProtoBuf;
using UnityEngine;

public class MapUtility
{
	/// <summary>
	/// Chooses which layers TransGridToPB keeps: Navgation keeps only navigation and public trigger
	/// layers, Map drops those and blueprint layers, and Both applies no type filter.
	/// </summary>
	public enum ExportType
	{
		Navgation,
		Map,
		Both,
	}

	public enum DeserializeType
	{
		Game,
		Editor
	}

	public delegate void OnInstantiate(MapElement element);

	//序列化文件名字
	public static string SerializeDataName = "MapData";
	//反序列化文件名字
	public static string DeserializeDataName = "MapData";
	//序列化文件名字
	public static string SerializeQuestName = "QuestData";
	//反序列化文件名字
	public static string DeserializeQuestName = "QuestData";
	//序列化文件名字
	public static string SerializeDistrictName = "DistrictData";
	//反序列化文件名字
	public static string DeserializeDistrictName = "DistrictData";
	//序列化文件名字
	public static string SerializeRoadName = "RoadData";
	//反序列化文件名字
	public static string DeserializeRoadName = "RoadData";

	/// <summary>
	/// Writes the grid of the scene's MapEditor to GameDefines.DIRECTORY_SAVEDATA_MAP/{mapId}.map,
	/// and needs a MapEditor to be present in the scene.
	/// </summary>
	public static void SerializeInEditor(string mapId, ExportType type)
	{
		string path = GameDefines.DIRECTORY_SAVEDATA_MAP;
		MapEditor mapEditor = GameObject.FindObjectOfType<MapEditor>();
		SerializeMapData(mapEditor.gridContainer, path, mapId, type);
	}
	
	public static void SerializeQuestInEditor(string mapId)
	{
		MapEditor mapEditor = GameObject.FindObjectOfType<MapEditor>();
		SerializeMapStatusData(mapEditor.mapDataWithQuest,mapId);
	}

	public static void SerializeRoadInEditor()
	{
		string path = GameDefines.DIRECTORY_SAVEDATA_ROAD;
		MapEditor mapEditor = GameObject.FindObjectOfType<MapEditor>();
		SerializeRoadData(mapEditor.roadManifest, path);
	}
	
	/// <summary>
	/// Writes the editor's nav point index list with BinarySerialize to a fixed file under
	/// StreamingAssets; DserializeNavPointData reads the same path back as a List&lt;int&gt;.
	/// </summary>
	public static void SerializeNavPointData()
	{
		BinarySerialize binarySerialize = new BinarySerialize();
		MapEditor mapEditor = GameObject.FindObjectOfType<MapEditor>();
		binarySerialize.SerializeToFile( SelbeRix.AssetPathDefine.StreamingAssetsPath + "/NavPointData/Data.nav", mapEditor.navPointIndexs);
	}
	
	public static List<int> DserializeNavPointData()
	{
		BinarySerialize binarySerialize = new BinarySerialize();
		MapEditor mapEditor = GameObject.FindObjectOfType<MapEditor>();
		var navPointData = binarySerialize.DeserializeFromFile<List<int>>(SelbeRix.AssetPathDefine.StreamingAssetsPath + "/NavPointData/Data.nav");
		return navPointData;
	}
	
	/// <summary>
	/// Creates the target directory if it is missing, copies district roads and map roads into a
	/// PBRoadManifest in list order, and saves it as path/RoadData through SavePBToFile.
	/// </summary>
	public static void SerializeRoadData(RoadManifest manifest,string path)
	{
		DirectoryInfo dir = new DirectoryInfo(path);
		if (!dir.Exists)
		{
			dir.Create();
		}

		var pbRoadManifest = new PBRoadManifest();
		foreach (var road in manifest.districtRoads)
		{
			var pbMapRoad = new PBMapRoad();
			pbMapRoad.roadId = road.roadId;
			pbMapRoad.gridIndex.AddRange(road.gridIndex);
			pbRoadManifest.districtRoads.Add(pbMapRoad);
		}

		foreach (var road in manifest.mapRoads)
		{
			var pbMapRoad = new PBMapRoad();
			pbMapRoad.roadId = road.roadId;
			pbMapRoad.gridIndex.AddRange(road.gridIndex);
			pbRoadManifest.mapRoads.Add(pbMapRoad);
		}

		SavePBToFile(pbRoadManifest, string.Format("{0}/{1}", path, SerializeRoadName));
	}

	/// <summary>
	/// Reads from the fixed road directory rather than a caller-given path, so it finds what
	/// SerializeRoadData wrote only when that was given GameDefines.DIRECTORY_SAVEDATA_ROAD.
	/// </summary>
	public static RoadManifest DeserializeRoadData()
	{
		var manifest = new RoadManifest();
		manifest.districtRoads = new List<MapRoad>();
		manifest.mapRoads = new List<MapRoad>();
		string path = string.Format("{0}/{1}", GameDefines.DIRECTORY_SAVEDATA_ROAD, DeserializeRoadName);
		var road = LoadPBFromFile<PBRoadManifest>(path);
		foreach (var pbRoad in road.districtRoads)
		{
			var mapRoad = new MapRoad(pbRoad.roadId);
			// Assigns the list loaded from the file by reference instead of copying it.
			mapRoad.gridIndex = pbRoad.gridIndex;
			manifest.districtRoads.Add(mapRoad);
		}

		foreach (var pbRoad in road.mapRoads)
		{
			var mapRoad = new MapRoad(pbRoad.roadId);
			mapRoad.gridIndex = pbRoad.gridIndex;
			manifest.mapRoads.Add(mapRoad);
		}

		return manifest;
	}
	
	// 序列化地图数据
	public static PBMap SerializeMap(GridContainer container, string mapId, ExportType type)
	{
		const int CHUNK_SIZE = 5; // 分块大小
		
		PBMap map = new PBMap();
		map.map_id = mapId;
		map.col = container.col;
		map.row = container.row;
		map.chunk_size = CHUNK_SIZE;
		map.diagonal = container.diagonal;
		map.grid_size = container.side;
		map.id_counter = container.navPointIndex;
		// 地图分块运算
		int chunkColNum = container.col/CHUNK_SIZE;
		int chunkRowNum = container.row/CHUNK_SIZE;
		
		// Chunk counts round up so edge cells still get a chunk: 12 columns give 12/5 = 2 with
		// remainder 2, so 3 chunk columns, while 10 columns give exactly 2.
		if(container.col % CHUNK_SIZE != 0)
			chunkColNum += 1;
		
		if(container.row % CHUNK_SIZE != 0)
			chunkRowNum += 1;
		
		// 序列化地图块
		for(var chunkRow=0;chunkRow<chunkRowNum;chunkRow++)
		{
			for (int chunkCol = 0; chunkCol < chunkColNum; chunkCol++)
			{
				int offsetRow = chunkRow*CHUNK_SIZE;
				int offsetCol = chunkCol*CHUNK_SIZE;
				PBMapChunk chunk = SerializeMapChunk(container, offsetRow, offsetCol, CHUNK_SIZE, type);
				if (chunk != null)
				{
					// Chunks are numbered row-major, so with 3 chunk columns, chunk row 1, column
					// 2 gets 1*3+2 = 5.
					chunk.chunk_idx = chunkRow*chunkColNum+chunkCol;
					map.chunks.Add(chunk);
				}
			}
		}
		return map;
	}

	// 序列化地图块
	public static PBMapChunk SerializeMapChunk(GridContainer container,int offsetRow,int offsetCol,int chunkSize, ExportType type)
	{
		// Walks the chunkSize×chunkSize block starting at (offsetRow, offsetCol), clipped to the
		// grid edge, so on a 12-column grid the third chunk column covers only columns 10 and 11.
		PBMapChunk chunk = new PBMapChunk();
		chunk.start_col = offsetCol;
		chunk.start_row = offsetRow;
		
		// 序列化单个块的数据
		for (int r = offsetRow; r < offsetRow + chunkSize && r < container.row; r++)
		{
			for (int c = offsetCol; c < offsetCol + chunkSize && c < container.col; c++)
			{
				// Cell indices are row-major, col*r+c: row 6, column 7 of a 12-column grid is 79,
				// and this value replaces the grid_idx that TransGridToPB copied from the element.
				int index = container.col*r+c;
				GridElement gridElement = container[index];
				var element = TransGridToPB(SerializeMapGrid(gridElement), type);
				if (element != null)
				{
					element.grid_idx = index;
					chunk.grids.Add(element);
				}
			}
		}
		return chunk;
	}
	
	// 序列化单个地图元素
	public static GridElementData SerializeMapGrid(GridElement gridElement)
	{
		// Snapshots the seven layer slots of one editor cell; a slot with no element or an empty
		// asset path stays unset. Offsets are stored relative to the cell pivot, so an element at
		// x 3.5 over a pivot at x 3 stores 0.5.
		GridElementData data = new GridElementData();
		data.available = gridElement.available;
		data.index = gridElement.elementID;
		for (int l = 0; l < 7; l++)
		{
			MapElement mapElement = gridElement[(EMapGridLayer) l];
			if(mapElement == null || string.IsNullOrEmpty(mapElement.assetsPath))
				continue;
			
			MapElementData dataLayer = new MapElementData();
			dataLayer.id = mapElement.id;
			dataLayer.layer = mapElement.layer;
			dataLayer.assetsPath = mapElement.assetsPath;
			dataLayer.sortingLayer = mapElement.renderer.sortingOrder;
			dataLayer.offset_x = mapElement.transform.position.x - gridElement.pivot.x;
			dataLayer.offset_y = mapElement.transform.position.y - gridElement.pivot.y;
			dataLayer.offset_z = mapElement.transform.position.z - gridElement.pivot.z;
			
			dataLayer.groupIndex = mapElement.groupIndex;
			dataLayer.type = mapElement.type;
			dataLayer.interactionPoint = mapElement.interactionPoint;
			data[l] = dataLayer;
		}
		return data;
	}

	//序列化地图元素格子到PB结构
	public static PBMapGrid TransGridToPB(GridElementData data, ExportType type)
	{
		// Returns a grid even when every layer was filtered out, so cells without layers still
		// appear in the chunk with their availability.
		var grid = new PBMapGrid();
		grid.available = data.available;
		grid.grid_idx = data.index;
		for (int i = 0; i < 7; i++)
		{
			if(data[i] == null || string.IsNullOrEmpty(data[i].assetsPath))
				continue;

			// Blueprint-bound layers are dropped here for every export type, before the type
			// filter runs.
			if (data[i].type == EMapGridLayerBindType.MBT_BluePrint)
			{
				continue;
			}
			
			if (type == ExportType.Navgation)
			{
				//只序列化 通路，交互点，蓝图
				if(data[i].type != EMapGridLayerBindType.MBT_Navgation 
				   && data[i].type != EMapGridLayerBindType.MBT_PublicTrigger
				   && data[i].type != EMapGridLayerBindType.MBT_BluePrint)
					continue;
			}
			else if (type == ExportType.Map)
			{
				if(data[i].type == EMapGridLayerBindType.MBT_Navgation 
				   || data[i].type == EMapGridLayerBindType.MBT_PublicTrigger
				   || data[i].type == EMapGridLayerBindType.MBT_BluePrint)
					continue;
			}

			var layer = new PBMapGridLayer();
			layer.id = data[i].id;
			layer.group_index = data[i].groupIndex;
			layer.layer = data[i].layer;
			layer.type = data[i].type;
			layer.offset_x = data[i].offset_x;
			layer.offset_y = data[i].offset_y;
			// offset_z is written as 0 for every layer, so the z offset captured by
			// SerializeMapGrid does not reach the file.
			layer.offset_z = 0;
			layer.interaction_point = data[i].interactionPoint;
			
			layer.sorting_layer = data[i].sortingLayer;
			layer.asset_path = data[i].assetsPath.Replace("bunnyhouse_image2","bunnyhouse_image4");//解决导出时橡胶场景的路径问题
			if (layer.type == EMapGridLayerBindType.MBT_BluePrint)
			{
				layer.asset_path = layer.asset_path.Replace("publicTrigger", "bluePrint").Replace("buildingTrigger", "bluePrint");
			}
			grid.layers.Add(layer);
		}
		return grid;
	}

	//将地图元素格子从PB结构转回到编辑器数据结构
	public static GridElementData TransPBToGird(PBMapGrid data)
	{
		// Reverses TransGridToPB, placing each layer in the slot numbered by its layer enum; two
		// layers with the same enum value leave only the later one.
		var grid = new GridElementData();
		grid.available = data.available;
		grid.index = data.grid_idx;
		for (int i = 0; i < data.layers.Count; i++)
		{
			var layer = data.layers[i];
			var layerData = new MapElementData();
			layerData.assetsPath = layer.asset_path;
			layerData.type = layer.type;
			layerData.layer = layer.layer;
			layerData.offset_x = layer.offset_x;
			layerData.offset_y = layer.offset_y;
			layerData.offset_z = layer.offset_z;
			layerData.sortingLayer = layer.sorting_layer;
			layerData.id = layer.id;
			layerData.groupIndex = layer.group_index;
			layerData.interactionPoint = layer.interaction_point;
			grid[(int)layer.layer] = layerData;
		}
		return grid;
	}
	
	// 根据开发数据生成地图文件
	public static void SerializeMapData(GridContainer layer,string path, string mapId, ExportType type)
	{
		// Creates the directory if needed and writes the map as {path}/{map_id}.map, replacing any
		// existing file.
		DirectoryInfo dir = new DirectoryInfo(path);
		if (!dir.Exists)
		{
			dir.Create();
		}
		PBMap map = SerializeMap(layer,mapId, type);
		string filename = string.Format("{0}/{1}.map", path, map.map_id);
		SavePBToFile(map,filename);
	}

	public static void SavePBToFile<T>(T pb, string path)
	{
		// The XML output is UTF-8, and the empty namespace entry keeps the serializer from adding
		// its default xmlns attributes; otherwise protobuf-net writes binary. FileMode.Create
		// overwrites an existing file in both branches.
		if (GameDefines.MAP_XML_FILE)
		{
			XmlSerializer xmlSerializer = new XmlSerializer(pb.GetType());
			using (FileStream fs = new FileStream(path, FileMode.Create))
			using (StreamWriter sw = new StreamWriter(fs, System.Text.Encoding.UTF8))
			{
				XmlSerializerNamespaces xmlSerializerNamespaces = new XmlSerializerNamespaces();
				xmlSerializerNamespaces.Add(string.Empty, string.Empty);
				xmlSerializer.Serialize(sw, pb, xmlSerializerNamespaces);
			}
		}
		else
		{
			using (FileStream fs = new FileStream(path, FileMode.Create))
			{
				Serializer.Serialize(fs, pb);
			}	
		}
	}
	
	public static T LoadPBFromFile<T>(string path) where T: class
	{
		if (GameDefines.MAP_XML_FILE)
		{
			// The XML branch deserializes as typeof(T), and its as-cast yields null if the root
			// object is not a T.
			XmlSerializer xmlSerializer = new XmlSerializer(typeof(T));
			using (FileStream fs = new FileStream(path, FileMode.Open))
			{
				T pb = xmlSerializer.Deserialize(fs) as T;
				return pb;
			}	
		}
		else
		{
			using (FileStream fs = new FileStream(path, FileMode.Open))
			{
				T pb = Serializer.Deserialize<T>(fs);
				return pb;
			}
		}
	}
	
	public static void SerializeMapStatusData(MapDataWithQuest mapData, string mapId)
	{
		// Writes nothing unless the scene has a MapEditor with a grid container whose mapId is
		// set; files still go under the mapId argument, not the container's.
		MapEditor mapEditor = GameObject.FindObjectOfType<MapEditor>();
		if (mapEditor == null)
			return;
		
		if (mapEditor.gridContainer == null)
			return;
		
		if (string.IsNullOrEmpty(mapEditor.gridContainer.mapId))
			return;

		if (!Directory.Exists(GameDefines.DIRECTORY_SAVEDATA_QUEST + "/" + mapId))
		{
			Directory.CreateDirectory(GameDefines.DIRECTORY_SAVEDATA_QUEST + "/" + mapId);
		}

		DebugWrapper.GetInstance().Log(mapData.questIDList.Count + ":" + mapData.questAreaList.Count);
		// questIDList and questAreaList are matched by position; when their counts differ, the
		// error is logged and no file is written.
		if (mapData.questIDList.Count != mapData.questAreaList.Count)
		{
			DebugWrapper.GetInstance().LogError("id与area数量不统一 ", null);
			return;
		}
		
		//遍历所有的GridData 写入文件
		for (int i = 0; i < mapData.Count; i++)
		{
			QuestMapArea area = mapData.questAreaList[i];
			PBMapStatus mapStatusPB = new PBMapStatus();
			string questId = mapData.questIDList[i];
			mapStatusPB.status_id = questId;
			mapStatusPB.grid_idxes.AddRange(area.gridsIndex);
			for(int j = 0;j < area.steps.Count;j++)
			{
				QuestMapStep step = area.steps[j];
				PBMapStatusStep stepPB = new PBMapStatusStep();
				stepPB.step_idx = step.stepIndex;

				// A working copy of the step's availability changes; entries matched by a saved
				// grid are removed, so only unmatched indices reach the loop below.
				List<int> changeCache = new List<int>();
				changeCache.AddRange(step.changeAvailableGridIdx);
				
				foreach (GridElementData data in step.gridDataList)
				{
					// Step grids use the Map filter and start available unless listed in the
					// cache: with changes [3, 9] and saved grid 3, grid 3 is written unavailable
					// and 9 is left over.
					var pbGrid = TransGridToPB(data, ExportType.Map);
					pbGrid.available = true;
					if (changeCache.Contains(pbGrid.grid_idx))
					{
						pbGrid.available = false;
						changeCache.Remove(pbGrid.grid_idx);
					}
					stepPB.grids.Add(pbGrid);
				}

				// Each leftover index becomes a layerless grid with justAvailableFlag set, marking
				// an availability change with no grid content.
				foreach (var index in changeCache)
				{
					var pbGrid = new PBMapGrid();
					pbGrid.grid_idx = index;
					pbGrid.available = false;
					pbGrid.justAvailableFlag = true;
					stepPB.grids.Add(pbGrid);
				}
				
				mapStatusPB.steps.Add(stepPB);
			}

			//保存Map PB
			string statusPath = string.Format("{0}/{1}/{2}.{3}.status", GameDefines.DIRECTORY_SAVEDATA_QUEST, mapId, mapId,questId);
			// One file per quest, named {mapId}.{questId}.status in the map's quest folder;
			// DeserializeMapStatusData finds the files by that pattern.
			SavePBToFile(mapStatusPB, statusPath);
		}
	}
	
	// 根据开发数据生成地图文件
	public static PBMap DeserializeMapData(string mapId)
	{
		// Reads {DIRECTORY_SAVEDATA_MAP}/{mapId}.map in the format selected by MAP_XML_FILE.
		string path = GameDefines.DIRECTORY_SAVEDATA_MAP + "/" + mapId + ".map";
		var map = LoadPBFromFile<PBMap>(path);	
		return map;
	}

	public static MapDataWithQuest DeserializeMapStatusData(string mapId)
	{
		// Returns null when the map directory is missing, but an empty MapDataWithQuest when only
		// the map's quest folder is missing.
		if (!Directory.Exists(GameDefines.DIRECTORY_SAVEDATA_MAP))
		{
			return null;
		}

		MapDataWithQuest mapData = new MapDataWithQuest();
		if (!Directory.Exists(GameDefines.DIRECTORY_SAVEDATA_QUEST + "/" + mapId))
		{
			return mapData;
		}
		string file = string.Format("{0}.*.status", mapId);
		string[] hashFiles = Directory.GetFiles(GameDefines.DIRECTORY_SAVEDATA_QUEST + "/" + mapId, file);
		for (int i = 0; i < hashFiles.Length; i++)
		{
			var mapStatus = LoadPBFromFile<PBMapStatus>(hashFiles[i]);
			mapData.questIDList.Add(mapStatus.status_id);
			// The tag is the quest id up to the first underscore, so "Q1_2" and "Q1_5" share the
			// tag "Q1"; an id without an underscore is its own tag.
			string tag = mapStatus.status_id.Split('_')[0];
			if (!mapData.questIDTag.Contains(tag))
			{
				mapData.questIDTag.Add(tag);
			}
			QuestMapArea area = new QuestMapArea(mapStatus.status_id);
			mapData.questAreaList.Add(area);
			area.gridsIndex.AddRange(mapStatus.grid_idxes);
			area.questID = mapStatus.status_id;
			for(int j = 0;j < mapStatus.steps.Count;j++)
			{
				PBMapStatusStep stepPB = mapStatus.steps[j];
				QuestMapStep step = new QuestMapStep(stepPB.step_idx);
				// Every step receives the area's full grid list as its gridIndexList.
				step.gridIndexList.AddRange(mapStatus.grid_idxes);
				foreach (var pbGridData in stepPB.grids)
				{
					// A layerless grid with justAvailableFlag only records an availability change;
					// any other grid is restored as data, and is also counted as a change when it
					// was saved unavailable.
					if (pbGridData.layers.Count == 0 && pbGridData.justAvailableFlag)
						step.changeAvailableGridIdx.Add(pbGridData.grid_idx);
					else
					{
						if(!pbGridData.available)
							step.changeAvailableGridIdx.Add(pbGridData.grid_idx);
						step.gridDataList.Add(TransPBToGird(pbGridData));
					}
				}
				
				area.steps.Add(step);
			}
		}
		return mapData;
	}

	/// <summary>
	/// Copies a loaded layer onto an existing MapElement; the renderer's sorting order is set only
	/// when inGame is false.
	/// </summary>
	public static void DeserializeMapGridLayer(MapElement mapElement, PBMapGridLayer layer, bool inGame)
	{
		mapElement.id = layer.id;
		mapElement.assetsPath = layer.asset_path;
		if (!inGame)
		{
			mapElement.renderer.sortingOrder = layer.sorting_layer;
		}
		mapElement.groupIndex = layer.group_index;
		mapElement.layer = layer.layer;
		mapElement.type = layer.type;
		mapElement.interactionPoint = layer.interaction_point;
	}

	/// <summary>
	/// A linear search that returns the first layer of the grid with the given layer enum, or null
	/// if there is none.
	/// </summary>
	public static PBMapGridLayer GetGridLayer(PBMapGrid grid, EMapGridLayer layer)
	{
		for (int i = 0; i < grid.layers.Count; i++)
		{
			if (grid.layers[i].layer == layer)
			{
				return grid.layers[i];
			}
		}
		return null;
	}

	//计算建筑和装饰物的Z轴
	public static float CalculateZWithLayer(PBMapGridLayer layer)
	{
		// Z is 32767 minus the sorting layer, doubled for the building and both decorate layers:
		// sorting layer 100 gives 32667, or 65334 for a building.
		switch (layer.layer)
		{
			case EMapGridLayer.ML_Building:
			case EMapGridLayer.ML_FirstDecorate:
			case EMapGridLayer.ML_SecondDecorate:
				var yIndex = 32767 - layer.sorting_layer;
				return yIndex * 2;
			default:
				return 32767 - layer.sorting_layer;
		}
	}

	//根据Order值计算Z轴
	public static float CalculateZWithOrder(int order)
	{
		//基础图块的Z值由Order决定
		return -(order * 20f * 0.1f);
	}
	
}
