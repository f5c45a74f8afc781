/*
 * Shows the turn banner for the current battle phase: all markers start hidden, and SetMode turns
 * on the move or target label plus the bar and one phase marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeDisplayer : MonoBehaviour {

	public GameObject txtModeMove;
	public GameObject txtModeTarget;
	public GameObject objBar;
	public GameObject objStart;
	public GameObject objMove;
	public GameObject objTarget;
	public GameObject objLastChance;

	public Text txtTurnNumber;

	// Use this for initialization
	void Start () {
		this.txtModeMove.active = this.txtModeTarget.active =  this.objBar.active= this.objStart.active  = this.objMove.active = this.objTarget.active = this.objLastChance.active = false;
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void SetMode(GameStatus gameMode,int turnNumber)
	{
		if (gameMode == GameStatus.Move)
		{
			txtModeMove.active = true;
			txtModeTarget.active = false;
			objBar.active = true;
			// Turn 1 of the move phase shows the start marker, and turn 12 of the target phase
			// shows the last-chance marker. Markers are never turned back off here, and any other
			// status changes nothing.
			if (turnNumber == 1)
				objStart.active = true;
			else
				objMove.active = true;
		}
		else if(gameMode == GameStatus.Target)
		{
			txtModeMove.active = false;
			txtModeTarget.active = true;
			objBar.active = true;
			if(turnNumber == 12)
				objLastChance.active = true;
			else
				objTarget.active = true;
		}
	}
}
