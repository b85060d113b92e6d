/*
 * Runs one of several UnityEvents as the variant of a named A/B test. eventNames and events are
 * parallel lists, and events[0] is the control variant. The choice is made in this order: the
 * "Finished" name runs finalEvent, then a group forced in settings, then the group name saved in
 * PlayerPrefs matched against eventNames, and otherwise the control.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.Events;


[System.Serializable]
public class SplitTestComponent : MonoBehaviour
{

    public bool invokeOnStart=false;
    public SplitTestSettings settings;
    public List<string> eventNames = new List<string>();
    public List<UnityEvent> events = new List<UnityEvent>();
    public string testName;
    public UnityEvent finalEvent;

    const string AbTestPropertyName = "AB Test";

    void Start()
    {
        if (invokeOnStart)
        {
            InvokeSplitTestEvents();
        }
    }


    /// <summary>
    /// With the name "Finished", InvokeSplitTestEvents runs only this event and never looks the
    /// test up in settings.
    /// </summary>
    public void SetFinalEvent(UnityEvent finalEvent)
    {
        testName = "Finished";
        this.finalEvent = finalEvent;
        Debug.Log("Setting final event " + testName);
    }

    public string[] GetTestNames()
    {
        // The array is two entries longer than the list of tests because the first two entries are
        // the names "Disabled" and "Finished". With 3 tests it holds 5 names. Finished tests are
        // not included.
        string[] testNames = new string[settings.splitTests.Count + 2];
        testNames[0] = "Disabled";
        testNames[1] = "Finished";
        int counter = 2;
        foreach (SplitTestSettings.SplitTest st in settings.splitTests)
        {
            testNames[counter] = st.name;
            counter += 1;
        }
        return testNames;

    }

    public string[] GetTestOptions(string testName)
    {

        // The two special names have no options. A name found in neither the active list nor the
        // finished list also returns null.
        if (testName.Equals("Disabled") || testName.Equals("Finished"))
        {
            return null;
        }

        foreach (SplitTestSettings.SplitTest st in settings.splitTests)
        {
            if (st.name.Equals(testName))
            {
                return st.options.ToArray();
            }
        }

        //Loop through the finished tests
        foreach (SplitTestSettings.SplitTest st in settings.finishedSplitTests)
        {
            if (st.name.Equals(testName))
            {
                return st.options.ToArray();
            }
        }

        return null;
    }

    public void InvokeSplitTestEvents()
    {

        //In the situation where all the tests are finished and we simply want to run the final function
        if (testName.Equals("Finished"))
        {
            finalEvent.Invoke();
            return;
        }

        Debug.Log("SplitTest: Starting CallFunction, for test:" + testName + " settings:" + settings);
        // setGroup counts from 1, and 0 means no group is forced. For example, a setGroup of 2
        // runs events[1].
        int setGroup = settings.GetSplitTestByName(testName).setGroup;
        if (setGroup > 0)
        {
            Debug.Log("SplitTest: Calling function, option set in settings, group:" + (setGroup - 1));

            events[setGroup - 1].Invoke();
            return;
        }

        // For a test named "Colors" the key is "AB Test Colors". A missing key gives an empty
        // string, which sends the player to the control.
        string group = PlayerPrefs.GetString(AbTestPropertyName + " " + testName);
        if (group == null || group == string.Empty)
        {
            Debug.Log("SplitTest: Calling function, Player not in test group, calling control function: 0");
            events[0].Invoke();
        }
        else
        {
            Debug.Log("SplitTest: Calling function, Player in test group, calling function of group:" + group);
            if (eventNames.Contains(group))
            {
                // The name's index in eventNames selects the event at the same position in events,
                // so the two lists must stay aligned.
                events[eventNames.IndexOf(group)].Invoke();
            }
            else
            {
                //Case for when we have removed and element of the SplitTest but we already have a saved value
                events[0].Invoke();
                Debug.Log("SplitTest: Saved group:" + group + " no longer in SplitTestSettings, using control function: 0");
                return;
            }

        }
    }
}
