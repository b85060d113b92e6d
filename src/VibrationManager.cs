using UnityEngine;

using UnityEngine.UI;
using Alrenix.Framework.Utility;

public class VibrationManager : Singleton<VibrationManager>
{
    public GameObject vibrationButton;
    public Toggle vibrationToggle;

    const string vibrationActivatedSaveKey = "vibrationActivatedSaveKey";

    bool vibrationsActive = true;

    // Use this for initialization
    void Start()
    {
        // enable vibration button for testing only
        vibrationButton.SetActive(false);
        // Vibration starts as it was saved (0 is on), and off when nothing was saved.
        vibrationsActive = PlayerPrefs.GetInt(vibrationActivatedSaveKey, 1) == 0;
    }

    // used for testing
    public void ToggleActive()
    {
        vibrationsActive = !vibrationsActive;

        vibrationToggle.graphic.gameObject.SetActive(vibrationsActive);

        if (vibrationsActive)
            Vibrate(1);
    }

    void OnDestroy()
    {
        // Stores 0 when vibration is on and 1 when it is off.
        PlayerPrefs.SetInt(vibrationActivatedSaveKey, vibrationsActive ? 0 : 1);
    }

    public void Vibrate(int intensity)
    {
        if (!vibrationsActive)
            return;

        Handheld.Vibrate();
    }
}
