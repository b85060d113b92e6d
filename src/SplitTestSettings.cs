/*
 * ScriptableObject listing running and finished split tests; each test has a name, its options and
 * setGroup, a one-based forced choice where 0 or less means none.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SplitTestSettings : ScriptableObject
{
    [Serializable]
    public class SplitTest
    {
        public string name;
        public List<string> options = new List<string>();
        public int setGroup;
    }

    public List<SplitTest> splitTests = new List<SplitTest>
    {
        new SplitTest { name = "ThemeSelection", options = new List<string> { "Control", "ThemeSelectionEnabled" } }
    };
    public List<SplitTest> finishedSplitTests = new List<SplitTest>();

    public SplitTest GetSplitTestByName(string name)
    {
        // Running tests are searched first, so a name found in both lists resolves to the running
        // one.
        return splitTests.Find(t => t.name == name) ?? finishedSplitTests.Find(t => t.name == name);
    }
}
