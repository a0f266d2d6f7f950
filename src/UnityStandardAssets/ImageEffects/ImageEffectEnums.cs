namespace UnityStandardAssets.ImageEffects
{
    /// <summary>
    /// Anti-aliasing methods; the numbers are explicit so serialized settings stay valid.
    /// </summary>
    public enum AAMode
    {
        FXAA2 = 0,
        FXAA3Console = 1,
        FXAA1PresetA = 2,
        FXAA1PresetB = 3,
        NFAA = 4,
        SSAA = 5,
        DLAA = 6,
    }

    /// <summary>
    /// How the bloom result is blended onto the image.
    /// </summary>
    public enum BloomScreenBlendMode
    {
        Screen = 0,
        Add = 1,
    }

    /// <summary>
    /// Whether bloom uses HDR; Auto leaves the choice to the camera.
    /// </summary>
    public enum HDRBloomMode
    {
        Auto = 0,
        On = 1,
        Off = 2,
    }

    /// <summary>
    /// Lens flare styles; Combined is both styles together.
    /// </summary>
    public enum LensflareStyle34
    {
        Ghosting = 0,
        Anamorphic = 1,
        Combined = 2,
    }

    /// <summary>
    /// Whether the simple or the full set of settings is shown.
    /// </summary>
    public enum TweakMode34
    {
        Basic = 0,
        Complex = 1,
    }
}
