/*
 * Serializable description of one level: id, world, number, costume, publish state and timestamp.
 */
using UnityEngine;

[System.Serializable]
public class LevelData {

    public int id;
    public int worldId;
    public int levelNumber;
    public string costume;
    public PublishState state;
    public int timestamp;

    public enum PublishState {
        Production = 1,
        Development = 2
    }
}
