/*
 * Fills a uGUI dialog with a title, body text, and a label and click action for each button.
 * InitMessage hides any button whose label is null or empty. InitAction replaces each button's
 * listeners. Close destroys the dialog object.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CommonDialog : MonoBehaviour
{
    public Text titleText;

    public Text mainText;

    public List<Text> buttonText;

    public List<Button> button;

    public void InitMessage(string title, string main, string mes1 = null, string mes2 = null, string mes3 = null)
    {
        InitMessage(title, main, new string[] { mes1, mes2, mes3 });
    }
    public void InitMessage(string title, string main, string[] buttonMes)
    {
        this.titleText.text = title;
        this.mainText.text = main;

       
        // The loop runs over button.Count and indexes buttonText and buttonMes with the same
        // index. Both must hold at least as many entries as there are buttons; the three-string
        // overload always supplies exactly three.
        for (int i = 0; i < this.button.Count; i++) {
            SetButtonMessage(this.button[i], this.buttonText[i], buttonMes[i]);
        }
    }

    private void SetButtonMessage(Button button, Text text, string mes = null)
    {
        if (string.IsNullOrEmpty(mes))
        {
            button.gameObject.SetActive(false);
            return;
        }
        button.gameObject.SetActive(true);
        text.text = mes;
    }

    public void InitAction(System.Action button1Action = null, System.Action button2Action = null, System.Action button3Action = null)
    {
        InitAction(new System.Action[] { button1Action, button2Action, button3Action });
    }
    public void InitAction(System.Action[] actions) {
        for (int i = 0; i < this.button.Count; i++) {
            SetButtonAction(this.button[i], actions[i]);
        }
    }

    private void SetButtonAction(Button button, System.Action action)
    {
        // Clearing first means a repeated InitAction does not stack handlers. A null action leaves
        // a button that does nothing when clicked.
        button.onClick.RemoveAllListeners();
        button.onClick.AddListener(() => {
            if (action != null)
            {
                action.Invoke();
            }
        });
    }
    public void Close()
    {
        Destroy(this.gameObject);
    }
}
