/*
 * Assigns the player one option in each configured split test, keeps it in PlayerPrefs under "AB
 * Test " plus the test name so it lasts across sessions, and adds every test's group to the
 * Mixpanel Game Started and Game Finished events.
 */
using Alrenix.Framework.Utility;
using UnityEngine;

public class SplitTestManager : Singleton<SplitTestManager>
{
    public SplitTestSettings settings = new SplitTestSettings();

    // Gives the player a group in each running test, kept in PlayerPrefs.
    void Awake()
    {
        foreach (SplitTestSettings.SplitTest test in settings.splitTests)
        {
            string key = "AB Test " + test.name;
            // setGroup is one-based and forces its option on every launch, so setGroup 2 stores
            // options[1]; at zero or below a saved group is kept and a random one drawn only when
            // none is stored.
            if (test.setGroup > 0)
            {
                PlayerPrefs.SetString(key, test.options[test.setGroup - 1]);
            }
            else if (PlayerPrefs.GetString(key, "") == "")
            {
                PlayerPrefs.SetString(key, test.options[Random.Range(0, test.options.Count)]);
            }
        }
        PlayerPrefs.Save();
    }

    public string GetPlayerTestGroup(string name)
    {
        // A test no longer in splitTests gives an empty string even if a group is still stored for
        // it.
        return settings.splitTests.Exists(t => t.name == name) ? PlayerPrefs.GetString("AB Test " + name, "") : "";
    }

    public bool PlayerIsInACohort()
    {
        return settings.splitTests.Exists(t => GetPlayerTestGroup(t.name) != "");
    }

    public void OnGameStarted()
    {
        mixpanel.Mixpanel.Track("Game Started", Groups());
    }

    public void OnGameFinished(bool cleared, float score)
    {
        mixpanel.Value data = Groups();
        data["Cleared"] = cleared;
        data["Score"] = score;
        mixpanel.Mixpanel.Track("Game Finished", data);
    }

    mixpanel.Value Groups()
    {
        mixpanel.Value data = new mixpanel.Value();
        foreach (SplitTestSettings.SplitTest test in settings.splitTests)
        {
            data["AB Test " + test.name] = GetPlayerTestGroup(test.name);
        }
        return data;
    }
}
