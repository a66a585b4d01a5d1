/*
 * Base class of scene objects, with empty hooks. LevelManager calls OnPlayerDead and
 * OnLevelRestarted on every instance it finds.
 */
using UnityEngine;

public class LevelElement : MonoBehaviour
{
    virtual public void OnPlayerInteractionStarted(Player p, Character character) {}
	virtual public void OnPlayerInteractionEnded (Player p, Character character){}
	virtual public void OnPlayerInteractionStay (Player p, Character character){}
	virtual public void OnLevelRestarted () {}
	virtual public void OnPlayerDead () {}
}
