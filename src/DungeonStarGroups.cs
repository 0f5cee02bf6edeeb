/*
 * Groups four DungeonStarGrades slots and shows a grade in one of them. UpdateDisplay forwards the
 * grade to the slot at questType and switches that slot on, leaving the other slots as they were.
 */
using UnityEngine;

public class DungeonStarGroups : MonoBehaviour
{
    // -----------------------------------------------------
    // Member Variable
    // -----------------------------------------------------
    [SerializeField]
    private DungeonStarGrades[] uiQuestStartGroups = new DungeonStarGrades[4];       // big maxPlayTime, small maxPlayTime, big maxDamage, small maxDamage
    // -----------------------------------------------------
    // Unity Function
    // -----------------------------------------------------    
    private void Awake()
    {
    }

    private void OnEnable()
    {
    }

    private void OnDisable()
    {
    }

	private void Start()
    {
    }

    private void OnDestroy()
    {
    }

    // -----------------------------------------------------
    // Base Function
    // -----------------------------------------------------
    public void UpdateDisplay(int questType, ScoreGradeType grade )
    {
        // questType is used directly as an array index, so it must lie within the four slots the
        // existing comment lists. Showing one slot does not hide the others.
        uiQuestStartGroups[questType].UpdateDisplay(grade);
        uiQuestStartGroups[questType].gameObject.SetActive(true);
    }
    // -----------------------------------------------------
    // Local Function
    // -----------------------------------------------------    
}
