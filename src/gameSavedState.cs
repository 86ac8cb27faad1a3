/*
 * Holds the player's reserves of Gold Certificates; a finished race deposits its prize.
 */
using UnityEngine;

public class gameSavedState : MonoBehaviour
{
    public int demandDepositAccount;

    public void deposit(int amount)
    {
        demandDepositAccount += amount;
    }
}
