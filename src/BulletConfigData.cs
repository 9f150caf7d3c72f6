/*
 * Asset data for bullets: each BulletConfig pairs a bullet id with its prefab, its sprite and an
 * unlock requirement made of a LockType and an integer value, all read-only through properties.
 */
using UnityEngine;


[System.Serializable]
public class BulletConfig
{
    [SerializeField] private BulletType       _BulletId;
    [SerializeField] private BulletObject     _Prefab;
    [SerializeField] private Sprite           _BulletSprite;
    [SerializeField] private LockType         _RequirementType;
    [SerializeField] private int              _RequirementValue;

    public BulletType BulletId { get { return _BulletId; } }
    public BulletObject Prefab { get { return _Prefab; } }
    public Sprite BulletSprite { get { return _BulletSprite; } }
    public LockType RequirementType { get { return _RequirementType; } }
    public int RequirementValue { get { return _RequirementValue; } }
}

[System.Serializable]
[CreateAssetMenu(menuName = ("ScriptableObject/BulletConfigData"))]
public class BulletConfigData : ScriptableObject {
    /// <summary>
    /// Entries stay in asset order, and nothing here checks for duplicate ids.
    /// </summary>
    [SerializeField] private BulletConfig[] _Data;

    public BulletConfig[] Data { get { return _Data; } }
}
