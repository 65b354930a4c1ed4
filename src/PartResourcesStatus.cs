using System.Collections.Generic;

/// <summary>
/// Download state of one part of the open lesson.
/// </summary>
public class PartResourcesStatus
{
    /// <summary>The part's id.</summary>
    public int partIdentity;

    /// <summary>The ids of the part's game steps.</summary>
    public List<int> listStepsId = new List<int>();

    /// <summary>True once the steps' data is downloaded.</summary>
    public bool statusDoneDataPart;

    /// <summary>True once the steps' audio, video and packs are downloaded.</summary>
    public bool statusDoneResources;

    /// <summary>True when the part is played in a live class (its scores are not uploaded).</summary>
    public bool isLiveClass;
}
