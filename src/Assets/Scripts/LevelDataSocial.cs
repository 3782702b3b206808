/*
 * LevelData with an added hearts limit field.
 */
using UnityEngine;

[System.Serializable]
public class LevelDataSocial : LevelData {
    public int m_heartsLimit;


}
