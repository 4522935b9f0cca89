using UnityEngine;
using Store;

/// <summary>
/// Buys the full game from the store. Lives on the kept object with AudioMaster.
/// </summary>
public class
    IAPControl : MonoBehaviour
{
    private const string
        sFullGame = "full_game";

    // MONOBEHAVIOUR METHODS

    private void
        Awake()
    {
        ControlCenter.iapCTRL = this;
    }

    // STORE

    public void
        BuyFullGame()
    {
        AppStore.Purchase(sFullGame, OnPurchase);
    }
    private void
        OnPurchase(bool
            bBought)
    {
        if (bBought)
        {
            ControlCenter.BuyFullGame(true);
        }
        else
        {
            Debug.Log("Purchase of the full game failed.");
        }
    }
}
