/*
 * ScriptableObject asset, created from the asset menu, that holds per-level path data: a starting
 * center, an ordered list of SphereParameter entries and a starting time offset.
 */
using UnityEngine;
using Test;

[CreateAssetMenu(menuName = "Level Configurations")]
public class LevelConfigurations : ScriptableObject {
    [SerializeField]
    public LevelStruct[] levelConfs;
    [System.Serializable]
    public struct LevelStruct
    {
        [SerializeField]
        public Vector3 initialCenter;
        [SerializeField]
        public SphereParameter[] sphereParameters;
        [SerializeField]
        public float offsetTime;
    }
}
