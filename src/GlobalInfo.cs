/*
 * Holds game-wide constants and config assets on a scene singleton that gameplay code reads, such
 * as MaxReborn, BallDefaultScale and the bullet config.
 */
using UnityEngine;
using AFramework;

public class GlobalInfo : SingletonMono<GlobalInfo>
{
    public static readonly Color DeadColor = new Color32(189, 61, 60, 255);
    public const float RotateSpeed = 1f;
    public const int MaxReborn = 1;
    public const int RestartMoneyCost = 10;
    public const float AdsWaitTime = 5f;
    public const float BallDefaultScale = 0.38f;
    public const float BallMaxComboScale = 1.5f;
    public BulletConfigData _BulletConfigData;
    public RewardConfigData _RewardConfigData;

    [SerializeField]
    Mesh[] CacheMeshes;
    Material[] CacheMaterial;

    void Awake()
    {
        // Loads every Material under the ConfigMaterial Resources folder.
        CacheMaterial = Resources.LoadAll<Material>("ConfigMaterial");
    }
}
