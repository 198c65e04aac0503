namespace REPOChaosDirector.Core
{
    /// <summary>
    /// Declared from best to worst, so the numeric values 0 to 5 follow the same order as the lists
    /// in EventTable.
    /// </summary>
    public enum EventTier
    {
        VeryGood,
        Good,
        Neutral,
        Bad,
        ReallyBad,
        TooMuchBad,
    }
}
