using UnityEngine;

public class LevelLock : MonoBehaviour
{
    public UILabel textToChange;

    public void Configure(int starsNeeded)
    {
        if (textToChange == null)
        {
            Debug.LogError("No text attached to lock");
        }

        // Shows the number of crystals needed to open the level.
        textToChange.text = string.Format("{0}", starsNeeded);
    }
}
