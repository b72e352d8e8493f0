namespace SelbeRix.Common
{
    /// <summary>
    /// What an effect is for; the manager keeps it on the instance it hands out.
    /// </summary>
    public enum EParticleType
    {
        Other,
        UI,
        BombEffect,
        HRocketEffect,
        VRocketEffect,
        RocketEffect,
        KiteEffect,
        KiteTrailEffect,
        DestroyChipEffect,
        RainbowEffect,
        RainbowLightningEffect,
        RainbowLightPathEffect,
        RainbowEndEffect,
        HitChipEffect,
        ChipDestroy,
        ChipIdleEffect,
        ChipBirthEffect,
    }
}
