/*
 * Holds game-wide constants such as the reborn limit, ball scale and costs, and the bullet and
 * reward config assets, and loads every Material in the ConfigMaterial resources folder on Awake.
 */
using AFramework;
using UnityEngine;

public class GlobalInfo : SingletonMono<GlobalInfo>
{
    public const float RotateSpeed = 1f;
    /// <summary>
    /// GameManager.CanReborn allows one reborn per level load with this value.
    /// </summary>
    public const int MaxReborn = 1;
    public const int RestartMoneyCost = 10;
    public const float AdsWaitTime = 5f;

    public const float BallDefaultScale = 0.38f;
    public const float BallMaxComboScale = 1.9f;

    public static readonly Color DeadColor = new Color32(189, 61, 60, 255);

    public BulletConfigData _BulletConfigData;
    public RewardConfigData _RewardConfigData;
    [SerializeField] private Mesh[] CacheMeshes;
    private Material[] CacheMaterial;

    private void Awake()
    {
        CacheMaterial = Resources.LoadAll<Material>("ConfigMaterial");
    }
}
