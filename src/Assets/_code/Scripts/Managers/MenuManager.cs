/*
 * Holds the menu's pages and, when it wakes, clones one button per ButtonInfo into that page's
 * container. It shows at most one page at a time and marks as showcasing the buttons whose event
 * matches a given one.
 */
using System.Collections.Generic;
using StaticData;
using UnityEngine;

[System.Serializable]
public class MenuPage
{
    public MenuPageType PageType;
    public Transform Container;
    public List<ButtonInfo> Buttons;
}

public class MenuManager : MonoBehaviour
{
    public List<MenuPage> Pages;
    public FBUIButton ButtonPrefab;

    private Dictionary<ButtonInfo, FBUIButton> _buttons = new Dictionary<ButtonInfo, FBUIButton>();

    // =Properties=
    public MenuPage ActivePage { get; private set; }

    // =Methods=
    private void Awake()
    {
        foreach (MenuPage page in Pages)
        {
            foreach (ButtonInfo info in page.Buttons)
            {
                FBUIButton button = Instantiate(ButtonPrefab);
                button.Setup(info, page.Container);
                // Keyed by the ButtonInfo itself, so Add throws if the same ButtonInfo appears
                // twice across the pages.
                _buttons.Add(info, button);
            }
        }
    }

    public void OpenPage(MenuPageType pageType)
    {
        // Hides every page first, so only the requested one is left showing.
        ReturnToGame();
        // Find gives null for a type with no page, and the next line then throws
        // NullReferenceException.
        ActivePage = Pages.Find(page => page.PageType == pageType);
        ActivePage.Container.gameObject.SetActive(true);
    }

    public void ReturnToGame()
    {
        Pages.ForEach(page => page.Container.gameObject.SetActive(false));
        ActivePage = null;
    }

    public void ShowcaseButtons(string eventName)
    {
        foreach (KeyValuePair<ButtonInfo, FBUIButton> button in _buttons)
        {
            // Every button is rewritten, so a button showcased earlier is cleared when another
            // event is showcased.
            button.Key.Showcasing = button.Key.EventName == eventName;
            button.Value.HandleInfo(button.Key);
        }
    }
}
