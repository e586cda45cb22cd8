/*
 * Holds static state shared across scenes; isHardcoreGame selects GameManager's game mode.
 */
using UnityEngine;
using UnityEngine.UI;

public class GlobalDataScript : MonoBehaviour {

	public static bool isHardcoreGame = false;
	public static Button soundButtonReference;
	public static Button musicButtonReference;	
}
