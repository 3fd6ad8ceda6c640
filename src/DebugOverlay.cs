/*
 * Shows a debug text panel whose writes are ignored while disabled. Start disables it, so AddText
 * and SetText do nothing until Enable is called.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class DebugOverlay : SingletonBehaviour<DebugOverlay>
{
	public TextMeshProUGUI Text;
	public GameObject Display;
	public bool Enabled;

	public void Enable()
	{
		Enabled = true;
		Display.SetActive (true);
	}
	public void Disable()
	{
		Enabled = false;
		Display.SetActive (false);
	}

	void Start()
	{
		Disable ();
	}


	public void AddText(string t)
	{
		if (Enabled)
        {
            Text.text = Text.text + "\n" + t;
        }
       
	}

	public void SetText(string t)
	{
		if (Enabled)
        {
            Text.text = t;
        }
		
	}
}
