/*
 * Holds the ids of completed items in a static list, which every CategoryItem checks when it
 * starts.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class CategoryPointData
{
    public static List<int> idStepCompleted = new List<int>();
}
