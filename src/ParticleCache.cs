/*
 * Stores the ParticleSystem and its configured start color at Awake, so the original color stays
 * available after other code changes it at runtime.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class ParticleCache : MonoBehaviour
{
    /// <summary>
    /// 粒子系统中设置的启动颜色
    /// </summary>
    public Color startColor { get; private set; }

    /// <summary>
    /// 粒子系统的组件
    /// </summary>
    public ParticleSystem particle { get; private set; }

    private void Awake()
    {
        particle = GetComponent<ParticleSystem>();

        // .color reads the single constant color from the start color setting.
        startColor = particle.main.startColor.color;
    }
}
