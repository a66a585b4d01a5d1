/*
 * Holds one inspector-set level index on its GameObject; it has no behaviour.
 */
using UnityEngine;

public class LevelDataInMenu : MonoBehaviour {

    public int levelIdx;
}
