using UnityEngine;
using Alrenix.Framework.Analytics;
using Alrenix.Framework.Events;
using Alrenix.Framework.Utility;

public class AnalyticsTracker : MonoBehaviour {

    /// <summary>
    /// Currency total for the current run only.
    /// </summary>
    int currencyCollectedInRun;

    // Use this for initialization
    void Start ()
    {
        //subscribe to game events that we are interested in gathering
        //analytics on
        SingletonClass<GameEventManager>.Instance.Subscribe("OnCurrencyPickup", AddCurrencyEndpoint);
        SingletonClass<GameEventManager>.Instance.Subscribe("OnDeath", OnDeathEndpoint);
	}
	
    /// <summary>
    /// Accumulates the coins collected by the player during the run
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void AddCurrencyEndpoint(object sender, GameEventArgs args)
    {
        // Argument 0 must be a boxed int, or this unboxing cast throws.
        currencyCollectedInRun += (int)args.GetArg(0);
    }

    /// <summary>
    /// Sends the data tobe tracked by analytics
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="args"></param>
    private void OnDeathEndpoint(object sender, GameEventArgs args)
    {
        AnalyticsManager.RunFinished(currencyCollectedInRun);
        // Reset only after reporting, so the finished run's total is sent and the next run starts
        // from zero.
        currencyCollectedInRun = 0;
    }
}
