using System;

/// <summary>
/// Times how long a part takes to load.
/// </summary>
public class AgeCalculator
{
    /// <summary>When the part was tapped.</summary>
    public static DateTime begin;

    /// <summary>When the part's games were built.</summary>
    public static DateTime end;
}
