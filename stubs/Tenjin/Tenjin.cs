// Stand-in for the Tenjin SDK: keeps and prints the events it is sent.
using System;
using System.Collections.Generic;
using UnityEngine;

public class BaseTenjin
{
    public void SendEvent(string name, string value)
    {
        Tenjin.events.Add((name, value));
        Console.WriteLine("Tenjin: " + name + " " + value);
    }
}

public static class Tenjin
{
    public static List<(string name, string value)> events = new();

    static Tenjin()
    {
        Host.Resetting += () => events.Clear();
    }

    public static BaseTenjin getInstance(string apiKey) => new BaseTenjin();
}
