using UnityEngine;

/// <summary>
/// Watches the phone's silent switch (iOS); the scene wires its change to
/// HomeManager.OnMuteSwitchChanged. A desktop has no such switch.
/// </summary>
public class MuteSwitchDetector : MonoBehaviour
{
}
