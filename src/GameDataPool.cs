using System.Collections.Generic;

/// <summary>
/// The downloaded files of the game steps, by step id.
/// </summary>
public class GameDataPool
{
    public static Dictionary<string, ResourceGame> resources = new Dictionary<string, ResourceGame>();
}
