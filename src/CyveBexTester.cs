/*
 * Exercises CyveBex calls from a MonoBehaviour: Awake registers a TestPurchaseDelegate before
 * Start shows the player cohort in a label, and each public method forwards one call, some with
 * random or fixed sample data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;

public class CyveBexTester : MonoBehaviour
{
    [SerializeField] private Text _cohortText;
    
    private void Awake()
    {
        // Register the test purchase delegate
        CyveBex.RegisterPurchaseDelegate( new TestPurchaseDelegate() );
    }

    private void Start()
    {
        // A null cohort is shown as "None / Control"; otherwise GetPlayerCohort is called a second
        // time to get the text.
        _cohortText.text = "Cohort : " + ( CyveBex.GetPlayerCohort() == null ? "None / Control" : CyveBex.GetPlayerCohort() );
    }

    #region Test Methods
    
    public void StartGame()
    {
        CyveBex.OnGameStarted();
    }
    
    public void FinishGame()
    {
        // Random.value lies in [0,1], so the first argument is true about half the time and the
        // second is a float from 0 to 100.
        CyveBex.OnGameFinished( UnityEngine.Random.value > 0.5f, UnityEngine.Random.value * 100 );
    }
    
    public void CustomEvent()
    {
        var data = new Dictionary<string, object>();
        data[ "Test Int" ] = 123;
        data[ "Test String" ] = "A string value";
        data[ "Test Float" ] = 123.456f;
        CyveBex.TrackCustomEvent( "My custom event", data );
    }
    
    public void Purchase()
    {
        CyveBex.Purchase( "io.voodoo.iap.nonconsumable" );
    }

    public void RestorePurchases()
    {
        CyveBex.RestorePurchases();
    }

    public void EnablePremium()
    {
        CyveBex.EnablePremium();
    }
    #endregion
}
