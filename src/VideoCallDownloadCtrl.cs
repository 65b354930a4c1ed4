using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Gets the Babi call lessons (type 4) of the map ready ahead of the "VideoCall" scene.
/// </summary>
public class VideoCallDownloadCtrl
{
    public static VideoCallDownloadCtrl Instance = new VideoCallDownloadCtrl();

    private readonly List<int> callLessons = new List<int>();

    public void Init()
    {
        callLessons.Clear();
    }

    /// <summary>
    /// Notes the call lessons of the level just shown. The unit list names no call files, so
    /// nothing is fetched here; the VideoCall scene gets them for its lesson.
    /// </summary>
    public void TriggerPreDownloadData()
    {
        callLessons.Clear();
        if (APIRequest.instance.dataUnit?.data == null)
        {
            return;
        }
        foreach (Unit unit in APIRequest.instance.dataUnit.data)
        {
            if (unit.lessons == null)
            {
                continue;
            }
            foreach (Lesson lesson in unit.lessons)
            {
                if (lesson.type == 4)
                {
                    callLessons.Add(lesson.id);
                }
            }
        }
        Debug.Log("[VideoCall] call lessons: " + string.Join(",", callLessons));
    }
}
