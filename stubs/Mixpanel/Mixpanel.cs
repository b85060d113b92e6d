// Stand-in for the Mixpanel SDK: keeps and prints the events it is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace mixpanel
{
    public class Value : Dictionary<string, object>
    {
        public override string ToString() => string.Join(", ", this);
    }

    public static class Mixpanel
    {
        public static List<(string name, Value props)> tracked = new();

        static Mixpanel()
        {
            Host.Resetting += () => tracked.Clear();
        }

        public static void Track(string name, Value props)
        {
            tracked.Add((name, props));
            Console.WriteLine("Mixpanel: " + name + " " + props);
        }
    }
}
