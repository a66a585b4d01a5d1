/*
 * Writes how many manas a locked level needs into the lock's label.
 */
using UnityEngine;

public class LevelLock : MonoBehaviour
{
    public UILabel textToChange;

    public void Configure(int manasNeeded)
    {
        if (textToChange == null)
        {
            Debug.LogError("No text attached to lock");
        }

        textToChange.text = string.Format("{0}", manasNeeded);
    }
}
