/*
 * Drives the UI from the keyboard each frame: Tab moves the EventSystem selection to the next
 * entry of m_SelectableObj, and Enter or keypad Enter clicks m_EnterBtn.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class KeyboardNavigator : MonoBehaviour
{
    public GameObject[] m_SelectableObj;
    public Button m_EnterBtn;

    void Update()
    {
        this.TabUpdate();
        this.EnterUpdate();
    }

    private void TabUpdate()
    {
        if (!Input.GetKeyUp(KeyCode.Tab))
            return;

        int currentIndex = -1;

        for (int i = 0; i < this.m_SelectableObj.Length; i++)
        {
            if (EventSystem.current.currentSelectedGameObject != this.m_SelectableObj[i])
                continue;
            currentIndex = i;
        }

        // Prevents a modulo by zero on the next line.
        if (this.m_SelectableObj.Length == 0)
            return;

        // If nothing from the array is selected, -1 becomes 0. If the last of 3 is selected,
        // (2+1)%3 wraps back to 0.
        currentIndex = (currentIndex + 1) % this.m_SelectableObj.Length;
        EventSystem.current.SetSelectedGameObject(this.m_SelectableObj[currentIndex]);
    }

    private void EnterUpdate()
    {
        if (!Input.GetKeyUp(KeyCode.KeypadEnter) && !Input.GetKeyUp(KeyCode.Return))
            return;

        this.m_EnterBtn.onClick.Invoke();
    }

}
