/*
 * Reward asset data: each entry has a sprite and an unlock requirement given as a LockType and an
 * integer value, read-only through properties.
 */
using UnityEngine;


[System.Serializable]
public class RewardConfig
{
    [SerializeField] private Sprite _RewardSprite;
    [SerializeField] private LockType _RequirementType;
    [SerializeField] private int _RequirementValue;

    public Sprite RewardSprite { get { return _RewardSprite; } }
    public LockType RequirementType { get { return _RequirementType; } }
    public int RequirementValue { get { return _RequirementValue; } }
}

[System.Serializable]
[CreateAssetMenu(menuName = ("ScriptableObject/RewardConfigData"))]
public class RewardConfigData : ScriptableObject {
    [SerializeField] private RewardConfig[] _Data;

    public RewardConfig[] Data { get { return _Data; } }
}
