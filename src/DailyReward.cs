using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The reward panel of five days.
/// </summary>
public class DailyReward : MonoBehaviour
{
    // One mark for each day, shown once that day is collected.
    public List<GameObject> collectedMarks;

    public void setDailyCount(int count)
    {
        for (int i = 0; i < collectedMarks.Count; i++)
        {
            collectedMarks[i].SetActive(i < count);
        }
    }
}
