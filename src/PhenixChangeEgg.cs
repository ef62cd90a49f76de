/*
 * Run as a coroutine, ChongSheng destroys phenixPet after 4.5 seconds, then this object half a
 * second later.
 */
using UnityEngine;
using System.Collections;

public class PhenixChangeEgg : MonoBehaviour
{
    public GameObject phenixPet;
    public IEnumerator ChongSheng()
    {
        yield return new WaitForSeconds(4.5f); 
        Destroy(phenixPet);
        yield return new WaitForSeconds(0.5f);
        Destroy(gameObject);
    }
}
