/*
 * Loads book data for the current course and chosen book into the shared Data store whenever the
 * panel is enabled, then gives each ClassListItem child its index. The button handlers save the
 * student's choices. A unit click records the unit index, sets the Book entry mode and loads the
 * Prepare scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class CoursePanel : MonoBehaviour
{
    public ClassListItem[] classListItems;

    void Start()
    {

    }

    void Update()
    {

    }

    private void OnEnable()
    {
        var courseID = Data.courseObj.courseid;

        Data.LoadBookData(Data.courseObj.courseid, Data.courseObj.chosenbook, 0);

        // Children are searched only when no items were assigned, so an array filled in the
        // inspector takes precedence.
        if (classListItems.Length == 0)
        {
            classListItems = gameObject.GetComponentsInChildren<ClassListItem>();
        }

        for (int i = 0; i < classListItems.Length; i++)
        {
            // Deactivating before SetItemData and reactivating after makes each item's OnDisable
            // and OnEnable run again around the new data for index i.
            classListItems[i].gameObject.SetActive(false);
            classListItems[i].SetItemData(i);
            classListItems[i].gameObject.SetActive(true);
        }
    }

    public void SetChosenVersion(string pVersion)
    {
        Data.RefreshCourseObj();
        Data.courseObj.chosenbook = pVersion;
        Data.SaveStudentData();
    }

    public void onVersionButtonClicked()
    {
    }

    public void onGradeButtonClicked(int pIndex)
    {
        Data.SaveStudentData();
    }

    public void onButtonClicked(int pInx)
    {
        Data.currentUnit = pInx;

        Director.inType = Director.InType.Book;
        SceneManager.LoadScene("Prepare");
    }
}
