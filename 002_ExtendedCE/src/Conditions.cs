namespace Extended_CE
{
    /// <summary>
    /// The current battle's conditions, held in Core. Off, the default, is daylight.
    /// </summary>
    public enum LightValue
    {
        Off,
        DawnDusk,
        Night,
    }

    public enum WindValue
    {
    }

    public enum HumidityValue
    {
    }

    public enum FogValue
    {
    }

    public enum DustyValue
    {
    }

    public enum RainValue
    {
    }
}
