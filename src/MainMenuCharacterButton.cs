/*
 * Shows a "new characters" indicator whenever the button becomes active, but only after Start has
 * run.
 */
using Alrenix.Framework.Utility;
using UnityEngine;

public class MainMenuCharacterButton : MonoBehaviour
{
    private bool hasStarted;
    public GameObject indicator;

    void OnEnable()
    {
        // only use OnEnable once the script has been initialised the first time
        if (!hasStarted)
        {
            return;
        }

        if (Singleton<Alrenix.Module.Character.CharacterManager>.Instance.HasNewCharacters())
        {
            indicator.SetActive(true);
        }
        else
        {
            indicator.SetActive(false);
        }
    }

    void Start ()
    {
        hasStarted = true;
        // Runs the first check here, because the OnEnable that Unity calls before Start returns
        // early.
        OnEnable();
	}

	void Update () {
		
	}
}
