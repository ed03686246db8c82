/*
 * One selectable age entry in the confirm-age picker; the age setter keeps the label text in step.
 */
using UnityEngine;

public class AgeView : MonoBehaviour
{
    public ConfirmAgeWindowView confirmAgeWindowView;
    public TextMesh ageText;
    public GameObject currentSelection;

    int _age;
    public int age
    {
        set
        {
            _age = value;
            ageText.text = _age.ToString();
        }
        get
        {
            return _age;
        }
    }
    
    /// <summary>
    /// Highlights this entry before passing it to the window.
    /// </summary>
    public void SelectAge()
    {
        SetCurrent();
        confirmAgeWindowView.UpdateAgeView(this);
    }

    public void SetCurrent(bool isCurrent = true)
    {
        currentSelection.SetActive(isCurrent);
    }
}
