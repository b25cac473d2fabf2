/*
 * Pooled particle effect that tints its particles' start colour before playing.
 */
using UnityEngine;

public class BreakParticleEffect : PooledParticleObject
{
    public void StartEffect(Color _startColor)
    {
      ParticleSystem.MainModule particleMain = mParticleSystem.main;
      particleMain.startColor = _startColor;
      StartEffect();
    }
}
