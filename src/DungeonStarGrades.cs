/*
 * Shows at most one star-grade object for a ScoreGradeType. UpdateDisplay hides every object and
 * then shows the one whose index equals the grade's byte value, so the array must be ordered like
 * the enum.
 */
using UnityEngine;

public class DungeonStarGrades : MonoBehaviour
{
    // -----------------------------------------------------
    // Member Variable
    // -----------------------------------------------------       
    [SerializeField]
    private GameObject[] uiStarGrades = new GameObject[5];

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
    public void UpdateDisplay(ScoreGradeType grade)
    {
		for( int i = 0; i < uiStarGrades.Length; ++i )
        {
            uiStarGrades[i].gameObject.SetActive(false);
        }
        // A grade whose byte value is not below the array length leaves every star hidden. For
        // example, with five objects, a value of 5 shows nothing.
        if( (byte)grade >= uiStarGrades.Length )
            return;
        uiStarGrades[(byte)grade].gameObject.SetActive(true);
    }
    // -----------------------------------------------------
    // Local Function
    // -----------------------------------------------------    

}
