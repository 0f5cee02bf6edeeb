using UnityEngine;

/// <summary>
/// A hero's grade as a row of stars: the first grade stars show, the others hide (a grade of -1,
/// e.g. an NPC with no inventory data, shows none).
/// </summary>
public class GradesGroupGUI : MonoBehaviour
{
    [SerializeField] private GameObject[] uiGradeStars;

    public void UpdateDisplay(int grade)
    {
        if (uiGradeStars == null)
            return;

        for (int i = 0; i < uiGradeStars.Length; i++)
        {
            if (uiGradeStars[i] != null)
                uiGradeStars[i].SetActive(i < grade);
        }
    }
}
