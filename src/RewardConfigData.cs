/*
 * Editor-made asset listing rewards, each a sprite plus an unlock requirement, exposed through
 * read-only getters.
 */
using UnityEngine;
using System;

[Serializable]
[CreateAssetMenu(menuName = "ScriptableObject/RewardConfigData")]
public class RewardConfigData : ScriptableObject {

    [SerializeField] private RewardConfig[] _Data;

    /// <summary>
    /// Returns the stored array itself, so changes made through it alter the asset's data.
    /// </summary>
    public RewardConfig[] Data{
        get{
            return _Data;
        }
    }
}

[Serializable]
public class RewardConfig
{
    [SerializeField] private Sprite _RewardSprite;
    [SerializeField] private LockType _RequirementType;
    [SerializeField] private int _RequirementValue;

    public Sprite RewardSprite
    {
        get
        {
            return _RewardSprite;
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
