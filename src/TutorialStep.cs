/*
 * Holds tutorial data. A step, tagged by stepId, owns sub-steps keyed by int id, and each sub-step
 * carries dialog, panel, character, finger and placement settings.
 */
using System.Collections.Generic;

using UnityEngine;

public class TutorialStep
{
    public int stepId;
	
	private Dictionary<int, TutorialSubStep> subSteps = new Dictionary<int, TutorialSubStep>();
	
	public TutorialSubStep GetSubStep(int substepId)
	{
		// Throws KeyNotFoundException for an id that was never added.
		return subSteps[substepId];
	}
	public void AddSubStep(int subStepId, TutorialSubStep subStep)
	{
		// Throws ArgumentException if the id is already present.
		subSteps.Add(subStepId,subStep);
	}
}
public class TutorialSubStep
{
    public int dialogId = -1;
    public AnchorType anchorType = AnchorType.Bottom;

    public bool TransparentPanel;
    public enum DarPanelType
    {
        none,
        ClickableFull,
        Circle,
        Square,
        BulletBar,
        HealthBar,
        Timer
    }
    public DarPanelType darkPanelType = DarPanelType.none;

    public enum TutorialCharacterType
    {
		None,
        Left,
        /// <summary>
        /// Right is pinned to 3, so DepLeft, Enemy and EnemyDep become 4, 5 and 6, and 2 has no
        /// name.
        /// </summary>
        Right = 3,
		DepLeft,
		Enemy,
		EnemyDep
    }
    public TutorialCharacterType characterType = TutorialCharacterType.None;
    public enum TutorialFingerType
    {
        None,
        Tap,
		ChangeTank,
		Target,
		TapUp,
		HoldLeft,
		HoldRight
    }
    public TutorialFingerType fingerType = TutorialFingerType.None;
    public Vector2 position = new Vector2(0,0);
    public Vector2 Size = new Vector2(0,0);
	
	public string DialogName = "";

	public bool translateDialog;
}
