/*
 * Loads every bank in the serialized list when the component starts, then waits frame by frame
 * until FMOD reports that all banks have loaded and no sample data is still loading, and finally
 * raises loaded.
 */
using System.Collections;
using System.Collections.Generic;
using FMODUnity;
using UnityEngine;


/// <summary>
/// Loads FMOD audio banks at game start
/// </summary>
public class AudioBanksAsyncLoader : MonoBehaviour
{
    public event System.Action loaded;
    
    [BankRef]
    [SerializeField] private List<string> banks = new List<string>();

    private void Start()
    {
        StartCoroutine(LoadBanks());
    }

    private IEnumerator LoadBanks()
    {
        foreach (var bank in banks)
        {
            // The true argument also loads each bank's sample data, which is why the second wait
            // loop exists.
            RuntimeManager.LoadBank(bank, true);
        }

        while (!RuntimeManager.HaveAllBanksLoaded)
        {
            yield return null;
        }

        while (RuntimeManager.AnySampleDataLoading())
        {
            yield return null;
        }
        
        loaded?.Invoke();
    }
}
