using UnityEngine;

/// <summary> Particle effect for break effect </summary>
public class BreakParticleEffect : PooledParticleObject
{
    public void StartEffect(Color _startColor)
    {
        var main = mParticleSystem.main;
        main.startColor = _startColor;

        StartEffect();
    }
}
