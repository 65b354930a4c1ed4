using System.Collections.Generic;

/// <summary>
/// The parts of the open lesson whose games are being or have been downloaded, in part order.
/// </summary>
public class LessonAndPartIdentity
{
    public static List<PartResourcesStatus> partIdentity = new List<PartResourcesStatus>();

    /// <summary>
    /// The parts of the next lesson, fetched in the background while the last part of this one is
    /// played.
    /// </summary>
    public static List<PartResourcesStatus> partIdentityNgam = new List<PartResourcesStatus>();
}
