using UnityEngine;

/// <summary>
/// Where the town's map, quest-status and road files live; the editor writes them there too.
/// </summary>
public static class GameDefines
{
    public static string DIRECTORY_SAVEDATA_MAP { get { return Application.streamingAssetsPath + "/MapData"; } }
    public static string DIRECTORY_SAVEDATA_QUEST { get { return Application.streamingAssetsPath + "/QuestData"; } }
    public static string DIRECTORY_SAVEDATA_ROAD { get { return Application.streamingAssetsPath + "/RoadData"; } }

    /// <summary>
    /// Map files as XML instead of protobuf bytes; the shipped files are protobuf.
    /// </summary>
    public static bool MAP_XML_FILE = false;
}
