/*
 * Shows a title and Yes and No labels set by Setup, and reports which of three buttons was pressed
 * through a Result callback; Cancel gets no label from Setup. Every click goes through Close,
 * which destroys the popup's GameObject before calling back. Without Setup the popup still closes
 * but calls nothing.
 */
using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A two-choice popup. Each button calls back once with its result and closes the popup.
/// </summary>
public class YesNoPopup : MonoBehaviour
{
    public enum Result
    {
        Yes,
        No,
        Cancel
    }

    public TextMeshProUGUI TitleText;
    public TextMeshProUGUI YesText;
    public TextMeshProUGUI NoText;
    public Button YesButton;
    public Button NoButton;
    public Button CancelButton;

    Action<Result> m_callback;

    void Awake()
    {
        YesButton.onClick.AddListener(OnYes);
        NoButton.onClick.AddListener(OnNo);
        CancelButton.onClick.AddListener(OnCancel);
    }

    public void YesButtonState(bool state)
    {
        YesButton.interactable = state;
    }

    public void Setup(string title, string yesText, string noText, Action<Result> callback)
    {
        TitleText.text = title;
        YesText.text = yesText;
        NoText.text = noText;
        m_callback = callback;
    }

    public void OnYes()
    {
        Close(Result.Yes);
    }

    public void OnNo()
    {
        Close(Result.No);
    }

    public void OnCancel()
    {
        Close(Result.Cancel);
    }

    void Close(Result result)
    {
        // The callback is taken and cleared before Destroy, so a second click before the object
        // goes away finds no callback.
        Action<Result> callback = m_callback;
        m_callback = null;
        Destroy(gameObject);

        if (callback != null)
        {
            callback(result);
        }
    }
}
