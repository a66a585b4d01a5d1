/*
 * Runs LocalScoreHandlerTest once at scene start, calling TearUp, Execute and TearDown in that
 * order.
 */
using UnityEngine;

public class TestManager : MonoBehaviour 
{
	void Start () 
	{
		LocalScoreHandlerTest localScoreTest = new LocalScoreHandlerTest();
		localScoreTest.TearUp ();
		localScoreTest.Execute();
		localScoreTest.TearDown();
	}
}
