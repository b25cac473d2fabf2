/*
 * Editor-made asset data listing bullet variants, each entry tying a bullet type to its prefab,
 * its sprite and an unlock requirement whose value is read as a level or a days-played count
 * according to LockType. The asset and every entry expose their fields only through read-only
 * getters, so all values come from the inspector.
 */
using UnityEngine;
using System;

public enum BulletType
{
    Normal,
    Rotate
}

/// <summary>
/// What RequirementValue counts: the level reached, or the days played.
/// </summary>
public enum LockType
{
    Level,
    PlayDate
}

[Serializable]
[CreateAssetMenu(menuName = "ScriptableObject/BulletConfigData")]
public class BulletConfigData : ScriptableObject {

    /// <summary>
    /// Null or empty until filled in the inspector; Data hands out this same array, not a copy.
    /// </summary>
    [SerializeField] private BulletConfig[] _Data;

    public BulletConfig[] Data{
        get{
            return _Data;
        }
    }
}

[Serializable]
public class BulletConfig
{
    [SerializeField] private BulletType _BulletId;
    [SerializeField] private BulletObject _Prefab;
    [SerializeField] private Sprite _BulletSprite;
    [SerializeField] private LockType _RequirementType;
    [SerializeField] private int _RequirementValue;

    public BulletType BulletId
    {
        get
        {
            return _BulletId;
        }
    }

    public BulletObject Prefab
    {
        get
        {
            return _Prefab;
        }
    }

    public Sprite BulletSprite
    {
        get
        {
            return _BulletSprite;
        }
    }

    public LockType RequirementType
    {
        get
        {
            return _RequirementType;
        }
    }

    public int RequirementValue
    {
        get
        {
            return _RequirementValue;
        }
    }
}
