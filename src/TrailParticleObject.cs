/*
 * Pooled particle trail that can follow a given GameObject while it plays.
 */
using UnityEngine;

public class TrailParticleObject : PooledParticleObject
{
    private FollowTarget mFollowComp;

    protected override void Awake()
    {
        base.Awake();
        mFollowComp = GetComponent<FollowTarget>();
    }

    void OnEnable()
    {
        // Clears any target left from an earlier use so a reused trail does not jump to it.
        if(mFollowComp != null)
        {
            mFollowComp.SetTarget(null);
        }
    }

    public void StartEffect(object input)
    {
        if (mFollowComp != null && input is GameObject)
        {
            mFollowComp.SetTarget(input as GameObject);
        }
        StartEffect();
    }
}
